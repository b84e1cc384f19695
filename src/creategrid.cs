/*
 * Runs one sudoku round. Start picks a puzzle index g from 0 to 9, reads the difficulty from the
 * "sudokulvl" preference, and fills 81 cells from the matching comma-separated puzzle string,
 * where "0" marks an empty cell that gets a click handler. Clicking an empty cell stores its Text
 * in clickedtext and opens the number panel pnum, and the write methods put a digit there and
 * close it. checkall compares each cell with the solution string at the same g, colours cells, and
 * on a full match shows the win panel, an ad if loaded, and saves the level's win count.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;

public class creategrid : MonoBehaviour {

	/// <summary>
	/// The 81 cells, indexed in the same order as the values of the puzzle and solution strings.
	/// </summary>
	public GameObject[] grid;
	/// <summary>
	/// Each entry holds 81 comma-separated values with "0" for empty; each array needs at least 10
	/// entries because g reaches 9, and each solution array must line up index by index with its
	/// puzzle array.
	/// </summary>
	public string[] gameeasy;
	public string[] gamesoleasy;
	public string[] gamemedium;
	public string[] gamesolmedium;
	public string[] gamehard;
	public string[] gamesolhard;
	public GameObject pnum;
	private Text clickedtext;
	public Color blue;
	public Color green;
	public bool err;
	public Text number;
	/// <summary>
	/// Index of the current puzzle, reused by checkall to split the matching solution.
	/// </summary>
	public int g;
	public GameObject winpanel;

	public int easycount;
	public int mediumcount;
	public int hardcount;

	public RewardBasedVideoAd rewardBasedVideo;
	private bool rewardBasedEventHandlersSet;


	//sound
	public AudioSource pop;
	public AudioSource backmusic;
	public AudioSource success;
	private AudioSource audio;
	/// <summary>
	/// A value of 1 means off; the code compares only against 1, so any other value plays.
	/// </summary>
	public int nomusicint;
	public int nosoundint;

	// Use this for initialization
	void Start () {
		// The integer overload of Random.Range excludes the maximum, so g is 0 to 9 and the label
		// shows 1 to 10, e.g. g = 4 gives "E#5".
		g = Random.Range (0, 10);
		string[] game = null;

		// Any other value leaves game null, and the cell loop below then throws a
		// NullReferenceException.
		if(PlayerPrefs.GetString("sudokulvl")=="easy")
		{
			game = gameeasy[g].Split (',');
			number.text = "E#"+(g+1).ToString();

			if(PlayerPrefs.HasKey("easycount"))
			{
				easycount=PlayerPrefs.GetInt("easycount");
			}
		}
		else if(PlayerPrefs.GetString("sudokulvl")=="medium")
		{
			game = gamemedium[g].Split (',');
			number.text = "M#"+(g+1).ToString();

			if(PlayerPrefs.HasKey("mediumcount"))
			{
				mediumcount=PlayerPrefs.GetInt("mediumcount");
			}
		}
		else if(PlayerPrefs.GetString("sudokulvl")=="hard")
		{
			game = gamehard[g].Split (',');
			number.text = "H#"+(g+1).ToString();

			if(PlayerPrefs.HasKey("hardcount"))
			{
				hardcount=PlayerPrefs.GetInt("hardcount");
			}
		}


		if(PlayerPrefs.HasKey("nomusic"))
		{
			nomusicint=PlayerPrefs.GetInt("nomusic");
		}
		else
		{
			// First run: stores 0 and starts the music, while nomusicint keeps its inspector
			// value.
			PlayerPrefs.SetInt ("nomusic", 0);
			backmusic.Play ();
		}

		if(PlayerPrefs.HasKey("nosound"))
		{
			nosoundint=PlayerPrefs.GetInt("nosound");
		}
		else
		{
			PlayerPrefs.SetInt ("nosound", 0);
		}

		for (int i = 0; i < 81; i++) 
		{
			if (game [i] != "0") 
			{
				grid[i].GetComponent<Text>().text = game [i];
			} 
			else 
			{
				grid[i].GetComponent<Text>().text=string.Empty;

				// Declared inside the loop so each lambda captures this cell's own button and
				// Text, not the last iteration's.
				Button bgrid = grid [i].GetComponentInChildren<Button> ();	
				Text tgrid = grid[i].GetComponentInChildren<Text>();

				bgrid.onClick.AddListener (() => {
					clickgrid (bgrid, tgrid);
				});
			}
		}

		RequestRewardBasedVideo ();


		// Runs after the first-run branch above, which has already called Play.
		if(nomusicint==1)
		{
			backmusic.Stop ();
		}
		else
		{
			backmusic.Play ();
		}

		//audio
		audio = GetComponent<AudioSource>();
		audio.volume = .5f;


	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void clickgrid(Button bgrid, Text tgrid)
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		Debug.Log ("NOME " + bgrid.name);
		// Remembers the cell the next write call fills; clickedtext is null until a cell has been
		// clicked.
		clickedtext=tgrid;
		clickedtext.color = blue;
		pnum.SetActive (true);
	}

	public void write1()
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		clickedtext.text = "1";
		pnum.SetActive (false);
	}
	public void write2()
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		clickedtext.text = "2";
		pnum.SetActive (false);
	}
	public void write3()
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		clickedtext.text = "3";
		pnum.SetActive (false);
	}
	public void write4()
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		clickedtext.text = "4";
		pnum.SetActive (false);
	}
	public void write5()
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		clickedtext.text = "5";
		pnum.SetActive (false);
	}
	public void write6()
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		clickedtext.text = "6";
		pnum.SetActive (false);
	}
	public void write7()
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		clickedtext.text = "7";
		pnum.SetActive (false);
	}
	public void write8()
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		clickedtext.text = "8";
		pnum.SetActive (false);
	}
	public void write9()
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		clickedtext.text = "9";
		pnum.SetActive (false);
	}
	public void write0()
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		// Clears the cell instead of writing "0", so the cell reads as empty and fails its
		// comparison in checkall.
		clickedtext.text = string.Empty;
		pnum.SetActive (false);
	}

	public void closesudoku()
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		SceneManager.LoadScene ("Home");
	}

	public void closenum()
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		pnum.SetActive (false);
	}

	public void checkall()
	{
		if(nosoundint != 1)
		{
			pop.Play ();
		}
		string[] gamesol=null;
		string[] game=null;
		err = false;

		if(PlayerPrefs.GetString("sudokulvl")=="easy")
		{
			gamesol = gamesoleasy[g].Split (',');
			game = gameeasy [g].Split (',');
		}
		else if(PlayerPrefs.GetString("sudokulvl")=="medium")
		{
			gamesol = gamesolmedium[g].Split (',');
			game = gamemedium [g].Split (',');
		}
		else if(PlayerPrefs.GetString("sudokulvl")=="hard")
		{
			gamesol = gamesolhard[g].Split (',');
			game = gamehard [g].Split (',');
		}

		for (int i = 0; i < 81; i++) 
		{
			// Given cells match their solution and keep their colour; only player-filled correct
			// cells turn green, while empty or wrong ones turn red and set err.
			if (gamesol [i] == grid[i].GetComponent<Text>().text) 
			{
				if(game [i]=="0")
				{
					grid[i].GetComponent<Text>().color = green;
				}
			} 
			else 
			{
				err = true;
				grid[i].GetComponent<Text>().color = Color.red;
			}
		}

		if (!err) 
		{
			Debug.Log ("WIN");
			winpanel.SetActive (true);
			backmusic.Stop ();
			if(nomusicint != 1)
			{
				success.Play ();
			}

			// Shows the rewarded video only if it has finished loading; otherwise the win panel
			// appears alone.
			if (this.rewardBasedVideo.IsLoaded()) 
			{
				this.rewardBasedVideo.Show();
			}

			// The count loaded in Start is incremented and saved under the same key, e.g.
			// easycount 3 becomes 4.
			if(PlayerPrefs.GetString("sudokulvl")=="easy")
			{
				easycount=easycount+1;
				PlayerPrefs.SetInt("easycount", easycount);
			}
			else if(PlayerPrefs.GetString("sudokulvl")=="medium")
			{
				mediumcount=mediumcount+1;
				PlayerPrefs.SetInt("mediumcount", mediumcount);
			}
			else if(PlayerPrefs.GetString("sudokulvl")=="hard")
			{
				hardcount=hardcount+1;
				PlayerPrefs.SetInt("hardcount", hardcount);
			}

		}

	}

	/// <summary>
	/// Called once from Start so the video can load during play and be ready when checkall finds a
	/// win.
	/// </summary>
	private void RequestRewardBasedVideo()
	{
		string adUnitId = "YOUR_AD_UNIT_ID";
		// Get singleton reward based video ad reference.
		this.rewardBasedVideo = RewardBasedVideoAd.Instance;

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the rewarded video ad with the request.
		this.rewardBasedVideo.LoadAd(request, adUnitId);
	}

	public void  closewin()
	{
		SceneManager.LoadScene("Home");
	}
}
