/*
 * Runs a timed card-matching round in a Unity scene. Start reads the player's stored settings and
 * session values from PlayerPrefs and localizes the labels, then either shows the tutorial or
 * starts a one-second countdown. addcalc deals a shuffled board of face-down cards in matching
 * pairs, and cardclick reveals and compares two cards at a time. When every pair on a board is
 * found, waitnext deals a new, eventually larger board. Score, multiplier and the right and wrong
 * counts are shared fields that the click handler updates and decreaseTime reads when it ends the
 * round, posts the result to the game server and may show a rewarded video ad.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GooglePlayGames;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using System;
using UnityEngine.EventSystems;

public class GameMemory : MonoBehaviour
{
    /// <summary>
    /// Rewarded video ad handle, filled by RequestRewardBasedVideo in Start and shown by
    /// decreaseTime at game over.
    /// </summary>
    public GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo;
	public int k;
	public Text timer;
	public Text punti;
	/// <summary>
	/// Count of matched pairs in the round; it drives the multiplier and is shown on the results
	/// panel, while sbagliato counts mismatched pairs.
	/// </summary>
	private int giusto;
	private int sbagliato;
	public Text multip;
	public Text pointg;
	public GameObject gameoverpanel;
	public Text giuste;
	public Text sbagliate;
	public Text totale;
	public Text puntitot;
	private string idpartita;
	private string server;
	private string id;
	private string user;
	private string pass;
	private string lang;
	private string avat;
	private string cuori;
	private string datiuser;
	private string punteggiouser;
	private string user1;
	public GameObject nice;
	public GameObject good;
	public GameObject great;
	public GameObject wow;
	public GameObject awesome;
	public GameObject backbutton;
	public GameObject trainingtxt;
	public GameObject cuoretraining;
	/// <summary>
	/// Holds the stored "training" pref; when it is 1 the back button and training label are shown,
	/// and a round with more than 10 matches is not sent to the server.
	/// </summary>
	private int training;
	/// <summary>
	/// Rounds counted through the "ads" pref; at 5 or more a loaded ad is shown on game over and
	/// the count restarts.
	/// </summary>
	private int adscount;
	public Text minusnum;
	public Text currentnum;
	public Text oldnum;
	public int startnum;
	public AudioSource pop;
	public AudioSource backmusic;
	public AudioSource success;
	AudioSource audio;
	public int nomusicint;
	public int nosoundint;

	//Numbers
	List<int> numlist = new List<int>();
	List<string> dati = new List<string>();

	public float timeLeft = 60.0f;

	/// <summary>
	/// Points per match are 100 times this; it grows by one each time giusto reaches prevgiusto,
	/// which then moves up by 5.
	/// </summary>
	int moltiplier = 1;

	int prevgiusto = 5;

    public GameObject card;

    public GameObject panel;

    /// <summary>
    /// Number of cards on the current board; the values dealt run from 0 to turn/2 - 1, two cards
    /// each, and waitnext grows it from 6 to 12 to 20.
    /// </summary>
    public int turn = 6;

    /// <summary>
    /// Values already dealt on the current board; addcalc counts entries here to allow at most two
    /// cards per value, so it must be empty before each deal.
    /// </summary>
    List<int> numarray = new List<int>();

    /// <summary>
    /// Boards already finished at the current size; waitnext grows the board only after a second
    /// board of the same size is cleared.
    /// </summary>
    public int cont = 0;

    //TUTORIAL
    public GameObject tutorialpanel;
    public Text traintxt;
    public Text infotxt;
    public Text tutorialtxt;
    public Text tutorialtxt2;
    /// <summary>
    /// Click state: 0 means no card is face up, 1 means one card is face up in prevcard, and 2
    /// means a second card was picked and input is blocked until the pair is resolved.
    /// </summary>
    int contcard;

    public List<Sprite> avatararray = new List<Sprite>();
    /// <summary>
    /// Pairs matched on the current board; addcalc resets it, and cardclick compares it with turn/2
    /// to detect a cleared board.
    /// </summary>
    int contgood;

    GameObject prevcard;
    public Sprite backcard;

    // Use this for initialization
    void Start()
	{
		// Session values written by other scenes; GetString returns an empty string for a missing
		// key.
		id = PlayerPrefs.GetString ("id");
		user = PlayerPrefs.GetString ("user");
		avat = PlayerPrefs.GetString ("avat");
		pass = PlayerPrefs.GetString ("pass");
		lang = PlayerPrefs.GetString ("Lang");
		cuori = PlayerPrefs.GetString ("cuori");

		audio = GetComponent<AudioSource> ();
		audio.volume = 0.5f;


		if (PlayerPrefs.HasKey ("training")) {
			training = PlayerPrefs.GetInt ("training");
		} else {
			training = 0;
		}
		if (training == 1) {
			backbutton.SetActive (true);
			trainingtxt.SetActive (true);
		} else {
			backbutton.SetActive (false);
			trainingtxt.SetActive (false);
		}

		// Both branches deal a fresh board; the stored opponent data only loads punteggiouser and
		// user1, which aggiornapartita needs to pick a winner when server is "0".
		if (PlayerPrefs.HasKey ("dati")) {
			datiuser = PlayerPrefs.GetString ("dati");
			punteggiouser = PlayerPrefs.GetString ("punteggio1");
			user1 = PlayerPrefs.GetString ("user1");
			addcalc ();
		} else {
			addcalc ();
		}
		if (lang == "Italian") {
			traintxt.text = "ALLENAMENTO";
			infotxt.text = "Memoria";
			tutorialtxt.text = "GUIDA";
            tutorialtxt2.text = "In questo gioco devi trovare le coppie di carte uguali";
		} else if (lang == "French") {
			traintxt.text = "FORMATION";
			infotxt.text = "Memoire";
			tutorialtxt.text = "TUTORIEL";
            tutorialtxt2.text = "Dans ce jeu vous devez trouver les paires de cartes identiques";
		} else if (lang == "Spanish") {
			traintxt.text = "FORMACION";
			infotxt.text = "Memoria";
			tutorialtxt.text = "TUTORIAL";
            tutorialtxt2.text = "En este juego usted tiene que encontrar los pares de cartas iguales";
		} else if (lang == "German") {
			traintxt.text = "AUSBILDUNG";
			infotxt.text = "Speicher";
			tutorialtxt.text = "TUTORIAL";
            tutorialtxt2.text = "In diesem Spiel müssen Sie die Paare von identischen Karten finden";
		} else {
			traintxt.text = "TRAINING";
			infotxt.text = "Memory";
			tutorialtxt.text = "TUTORIAL";
            tutorialtxt2.text = "In this game you have to find cards with same image";
		}

		// The ads counter advances only once the key exists; without it adscount stays 0 and no ad
		// is shown.
		if (PlayerPrefs.HasKey ("ads")) {
			adscount = PlayerPrefs.GetInt ("ads");
			adscount = adscount + 1;
			PlayerPrefs.SetInt ("ads", adscount);
		}
		if (PlayerPrefs.HasKey ("nomusic")) {
			nomusicint = PlayerPrefs.GetInt ("nomusic");
		} else {
			PlayerPrefs.SetInt ("nomusic", 0);
			backmusic.Play ();
		}
		if (PlayerPrefs.HasKey ("nosound")) {
			nosoundint = PlayerPrefs.GetInt ("nosound");
		} else {
			PlayerPrefs.SetInt ("nosound", 0);
		}
		if (nomusicint == 1) {
			backmusic.Stop ();
		} else {
			backmusic.Play ();
		}
		RequestRewardBasedVideo();
		idpartita = PlayerPrefs.GetString ("idpartita");
		server = PlayerPrefs.GetString ("server");

        // The countdown starts here when the tutorial was already seen, or in closetutorialpanel
        // on the first run.
        if (!PlayerPrefs.HasKey("gamememorytutorial"))
        {
            tutorialpanel.SetActive(true);
        }
        else
        {
            timer.text = "60 s";
            InvokeRepeating("decreaseTime", 1f, 1f);
        }
    }

    /// <summary>
    /// Marks the tutorial as seen so Start skips it next time, then starts the countdown that Start
    /// held back.
    /// </summary>
    public void closetutorialpanel()
    {
        PlayerPrefs.SetInt("gamememorytutorial", 1);
        tutorialpanel.SetActive(false);
        timer.text = "60 s";
        InvokeRepeating("decreaseTime", 1f, 1f);
    }
	
	// Update is called once per frame
	void Update ()
	{
		



	}

	/// <summary>
	/// Deals a new board of turn cards. It first destroys every child RectTransform of panel except
	/// one named "Panel"; GetComponentsInChildren also returns the panel itself, and the name check
	/// keeps that container alive.
	/// </summary>
	private void addcalc()
	{
        contgood = 0;
        RectTransform[] list = panel.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform r in list)
        {
            Debug.Log("DESTROY " + r.name);
            if (r.name != "Panel")
            {
                Destroy(r.gameObject);
            }
            
        }

        int num1;
        int contsame = 0;

		// Random.Range with ints excludes its upper bound, and a value already dealt twice is
		// drawn again. With turn = 6 the values are 0, 1 and 2, and six draws capped at two apiece
		// leave exactly two cards of each.
		for(int k = 0;k < turn;k ++)
        {
            do
            {
                num1 = UnityEngine.Random.Range(0, turn / 2);
                contsame = 0;
                for (int q = 0;q < numarray.Count;q ++)
                {
                    if (numarray[q] == num1)
                    {
                        contsame++;
                    }
                }
            }
            while (contsame >= 2);

            numarray.Add(num1);
            Debug.Log(num1.ToString());
            GameObject child = Instantiate(card);
            child.transform.SetParent(panel.transform, false);
            
            // On boards larger than six cards, each card's own grid cells shrink to 150 by 150.
            if(turn > 6)
            {
                child.GetComponent<GridLayoutGroup>().cellSize = new Vector2(150, 150);
            }
            Button b =  child.GetComponentInChildren<Button>();
            // The button's object name carries the card value; cardclick reads the value back from
            // the card's name to pick its sprite and to compare the two picks.
            b.name = num1.ToString();
            b.onClick.AddListener(() => { cardclick(child, num1); });
        }
		
		
		

		
	}

    /// <summary>
    /// Handles a tap on a card. Taps are ignored while contcard is 2 or when the card already face
    /// up is tapped again; otherwise the card's "img" Image is set to avatararray at the card's
    /// value.
    /// </summary>
    public void cardclick(GameObject obj, int num1)
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }

        if (contcard != 2)
        {
            if (contcard == 1 && obj == prevcard)
            {
                return;
            }

            Image[] numimg = obj.GetComponentsInChildren<Image>();
            foreach (Image t in numimg)
            {
                if (t.name == "img")
                {
                    t.GetComponentInChildren<Image>().sprite = avatararray[int.Parse(obj.name)];
                }
            }

            //PRIMA CLICK
            if (contcard == 0)
            {
                contcard = contcard + 1;
                prevcard = obj;

            }
            else if (contcard == 1) //SECONDA CLICK
            {
                // Setting 2 before the comparison blocks further taps; a match resets it to 0 at
                // once, while a mismatch leaves it at 2 until flipoutcard runs.
                contcard = 2;
                if (obj.name == prevcard.name)
                {
                    Debug.Log("GIUSTA");
                    // Disabling both buttons keeps matched cards face up and out of play.
                    obj.GetComponentInChildren<Button>().interactable = false;
                    prevcard.GetComponentInChildren<Button>().interactable = false;




                    contcard = 0;


                    contgood = contgood + 1;
                    // Example: with moltiplier 1, the fifth match adds 100 and makes giusto equal
                    // prevgiusto 5, which raises moltiplier to 2 and prevgiusto to 10, so the
                    // sixth match adds 200.
                    punti.text = (int.Parse(punti.text) + (100 * moltiplier)).ToString();
                    giusto = giusto + 1;

                    if (giusto == prevgiusto)
                    {
                        moltiplier = moltiplier + 1;
                        prevgiusto = prevgiusto + 5;
                        multip.text = moltiplier + "x";
                        pointg.text = (100 * moltiplier).ToString();
                    }
                    
                    // The board is cleared when contgood reaches turn/2, for example 3 on a
                    // six-card board.
                    if(contgood == (turn / 2))
                    {
                        StartCoroutine(waitnext());
                    }

                }
                else
                {
                    Debug.Log("SBAGLIATA");
                    sbagliato = sbagliato + 1;
                     
                    // Both cards turn back after 0.7 s, and no third card can be revealed until
                    // then because contcard stays 2.
                    StartCoroutine(flipoutcard(obj)); 
                    StartCoroutine(flipoutcard(prevcard));

                    
                }

                prevcard = null;

            }

        }

    }

    /// <summary>
    /// After the delay, shows the card back again and reopens input; both coroutines started for
    /// one mismatch set contcard to 0.
    /// </summary>
    IEnumerator flipoutcard(GameObject card)
    {
        yield return new WaitForSeconds(0.7f);
        Image[] numimg = card.GetComponentsInChildren<Image>();
        foreach (Image t in numimg)
        {
            if (t.name == "img")
            {
                t.GetComponentInChildren<Image>().sprite = backcard;
            }
        }

        contcard = 0;
    }

    /// <summary>
    /// Waits 1 s so the last match stays visible, then deals the next board. The first cleared
    /// board at a size only bumps cont; the second moves turn from 6 to 12 or from 12 to 20 and
    /// resets cont, and a 20-card board stays at 20.
    /// </summary>
    IEnumerator waitnext()
    {
        yield return new WaitForSeconds(1f);

        if (cont < 1)
        {
            cont = cont + 1;

        }
        else
        {
            if (turn == 6)
            {
                turn = 12;
                panel.GetComponent<GridLayoutGroup>().cellSize = new Vector2(150, 150);
            }
            else if (turn == 12)
            {
                turn = 20;
                panel.GetComponent<GridLayoutGroup>().cellSize = new Vector2(150, 150);
                
            }
            else
            {
                turn = 20;
                panel.GetComponent<GridLayoutGroup>().cellSize = new Vector2(150, 150);
            }

            cont = 0;
        }

       



        // Clearing is required here, or addcalc's redraw loop would find every value already used
        // twice and never finish.
        numarray.Clear();
        addcalc();
    }

    /// <summary>
    /// Parses the first ";"-separated entry of a "a!b" string: a is shown in minusnum as "- a", and
    /// b becomes oldnum and startnum. Example: "3!110;5!104;" shows "- 3" and "110".
    /// </summary>
    private void addcalc2(string data)
	{
		Debug.Log (data);
		string[] dati1 = data.Split (';');
		string[] calc = dati1[0].Split ('!');
		int num1 = int.Parse (calc [0]);
		int num2 = int.Parse (calc [1]);

		minusnum.text = "- " + num1.ToString ();
		oldnum.text = num2.ToString ();
		startnum = num2;

	}

	/// <summary>
	/// Called once a second. timeLeft falls in whole steps from 60, so the test for 10 matches
	/// exactly once; that tick starts the pitch ramp and turns the timer red.
	/// </summary>
	void decreaseTime()
	{
		if (timeLeft > 0) {
			
			timeLeft -= 1.0f;
			timer.text = timeLeft.ToString("0") + " s";
			if (timeLeft == 10) {
				InvokeRepeating ("musicpitch", 0, 0.1f);
				timer.color = Color.red;
			}

		} else {
			// Runs on the tick after timeLeft reaches 0. CancelInvoke with no argument stops both
			// decreaseTime and musicpitch, so this branch runs only once.
			timer.text = "0 s";
			CancelInvoke ();
			audio.pitch = 1;
			backmusic.Stop ();
			if (nomusicint != 1) {
				success.Play ();
			}
			gameoverpanel.SetActive (true);
			giuste.text = giusto.ToString ();
			sbagliate.text = sbagliato.ToString ();
			totale.text = (giusto + sbagliato).ToString ();
			puntitot.text = punti.text;
			// In training, a round with more than 10 matches is not posted; any other round is
			// posted.
			if (training == 1 && int.Parse (giuste.text) > 10) {

			} else {
				aggiornapartita ();
			}
			// An ad is shown only when at least 5 rounds were counted and the video has finished
			// loading; the counter then restarts at 0 in memory and in PlayerPrefs.
			if (adscount >= 5 && rewardBasedVideo.IsLoaded ()) {
				rewardBasedVideo.Show ();
				adscount = 0;
				PlayerPrefs.SetInt ("ads", 0);
			}

		}
	}

	/// <summary>
	/// Raises this object's AudioSource pitch by 0.1 per call until it reaches 1.2, then cancels
	/// only its own invoke so the countdown keeps running; game over sets the pitch back to 1.
	/// </summary>
	void musicpitch()
	{
		if (audio.pitch < 1.2f) {
			audio.pitch = audio.pitch + 0.1f;
		} else {
			CancelInvoke ("musicpitch");
		}
	}
		
	/// <summary>
	/// Returns to the Home scene, with the click sound unless sounds are turned off.
	/// </summary>
	public void exit()
	{
		if (nosoundint != 1) {
			pop.Play ();
		}
		SceneManager.LoadScene ("Home");
	}
	//STEP FINALE NUMERI CALCOLO
	void aggiornapartita()
	{
		// Each entry in dati is followed by ";", so ["2!107"] becomes "2!107;". When server is
		// "0", vincitore is user1 if the stored opponent score is higher, id if it is lower and
		// "PAREGGIO" on a tie, so punteggiouser must then parse as an integer.
		string link = "https://game-server.example/BRAINNESS/aggiornapartita.php";
		string numeri = string.Empty;
		for (int i = 0; i < dati.Count; i++) {
			numeri = numeri + dati [i] + ";";
		}
		Debug.Log (numeri);
		WWWForm form = new WWWForm ();
		form.AddField ("idpartita", idpartita);
		form.AddField ("server", server);
		form.AddField ("punteggio", puntitot.text);
		form.AddField ("dati", numeri);
		form.AddField ("id", id);
		form.AddField ("user", user);
		form.AddField ("avatar", avat);
		if (server == "0") {
			if (int.Parse (punteggiouser) > int.Parse (puntitot.text)) {
				form.AddField ("vincitore", user1);
			} else if (int.Parse (punteggiouser) < int.Parse (puntitot.text)) {
				form.AddField ("vincitore", id);
			} else {
				form.AddField ("vincitore", "PAREGGIO");
			}
		}

		// A WWW built with a form sends a POST request, and the coroutine below waits for it to
		// finish.
		WWW www = new WWW (link, form);
		StartCoroutine(aggiornapartita2(www));
	}

	IEnumerator aggiornapartita2(WWW www)
	{
		yield return www;
		Debug.Log (www.text);
		if (www.text == "OK") {
			Debug.Log (www.text);

		} else {
			Debug.Log("WWW Error: " + www.error);
		}

	}

	/////

	//Funzionalità ADS
    public void confirmgameover()
	{
        if (nosoundint != 1)
        {
            pop.Play();
        }
        SceneManager.LoadScene ("Home");
	}

	/// <summary>
	/// Takes the shared rewarded video instance and starts loading with an empty request;
	/// decreaseTime shows the ad only if IsLoaded is true by game over.
	/// </summary>
	private void RequestRewardBasedVideo()
	{
		// GOOGLE ADMOB DI PROVA
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;

		// Create an empty ad request.
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		// Load the rewarded video ad with the request.
		rewardBasedVideo.LoadAd(request, adUnitId);
	}
}
