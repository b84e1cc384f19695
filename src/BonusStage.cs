/*
 * Sets up a screen that loads a rewarded video ad, keeps the device awake, reads the stored login,
 * language and avatar values from PlayerPrefs, and plays or stops background music according to
 * the stored music setting. It also spawns a decorative cloud every two seconds on a random side
 * of a panel.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class BonusStage : MonoBehaviour {

	public string user;
	public string id;
	public string pass;
	public string avat;
	public string lang;
	public Canvas canvas;
	public Sprite[] avatararray;
	public Image avatar;

	public AudioSource pop;
	public AudioSource backmusic;
	private AudioSource audio;
	public int nomusicint;
	public int nosoundint;
	public float speed = 0.01f;
	public GameObject specialcloud;
	public GameObject specialcloud2;
	public GameObject specialcloudpanel;

	private int contads;

	public RewardBasedVideoAd rewardBasedVideo;
    
	// Use this for initialization
	public void Awake () {
	}

	void Start () {
		GetComponent<AudioSource> ().Pause ();
		RequestRewardBasedVideo ();
		UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
		id = PlayerPrefs.GetString ("id");
		user = PlayerPrefs.GetString ("user");
		pass = PlayerPrefs.GetString ("pass");
		lang = PlayerPrefs.GetString ("Lang");
		// Starts at once and repeats every 2 seconds.
		InvokeRepeating ("createspecialcloud",0f,2f);
		// A missing key is saved as 0, so nomusicint keeps its default 0 and the check below plays
		// the music.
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
		if (PlayerPrefs.HasKey ("avat")) {
			avat = PlayerPrefs.GetString ("avat");
		}
	}

	/// <summary>
	/// Integer Random.Range excludes its upper bound, so side is 0 or 1 and y runs from -500 to
	/// 499. The scale runs from 1.0 to 2.0; for example, a roll of 0.7 gives 1.2. Passing false to
	/// SetParent keeps the position local to the panel, so each cloud starts 1000 units left or
	/// right of the panel's centre.
	/// </summary>
	void createspecialcloud(){
		int side = Random.Range(0,2);
		float iniz = Random.Range (0.5f, 1.5f) + 0.5f;
		if (side == 0){
			GameObject cloud1 = Instantiate(specialcloud);
			cloud1.transform.SetParent(specialcloudpanel.transform, false);
			cloud1.transform.localPosition = new Vector3(-1000, Random.Range(-500,500), 0);
			cloud1.transform.localScale = Vector3.one * iniz;
		} else {
			GameObject cloud2 = Instantiate(specialcloud2);
			cloud2.transform.SetParent(specialcloudpanel.transform, false);
			cloud2.transform.localPosition = new Vector3(1000, Random.Range(-500,500), 0);
			cloud2.transform.localScale = Vector3.one * iniz;
		}
	}

	private void  RequestRewardBasedVideo(){
		string ad_unit_id = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

		rewardBasedVideo = RewardBasedVideoAd.Instance;

		AdRequest request = new AdRequest.Builder().Build();
		
		this.rewardBasedVideo.LoadAd(request, ad_unit_id);
	}
}
