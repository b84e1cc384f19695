using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class GameMaxNumber : MonoBehaviour {
	
	public int k;

	public Text timer;
	public Text punti;
	
	private List<int> numlist = new List<int>();
	
	private int giusto;
	private int sbagliato;
	public float timeLeft = 60.0f;
	private int moltiplier = 1;
	public Text multip;
	public Text pointg;
	private int prevgiusto = 5;
	public GameObject gameoverpanel;
	public Text giuste;
	public Text sbagliate;
	public Text totale;
	public Text puntitot;
	private string idpartita;
	private string server;
	private List<string> dati = new List<string>();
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
	private int training;
	
	private int adscount;
	
	public Text minusnum;
	public Text currentnum;
	public Text oldnum;
	public int startnum;
	
	public AudioSource pop;
	public AudioSource backmusic;
	public AudioSource success;
	private AudioSource audio;
	public int nomusicint;
	public int nosoundint;
	
	public GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo;

    public GameObject maxnum;
    public GameObject panel;

    public int cont;

    public GameObject tutorialpanel;

    public Text traintxt;
    public Text infotxt;

    public Text tutorialtxt;
    public Text tutorialtxt2;


    public int turn = 2;
	
	// Use this for initialization
	void Start () {
		
		
		id = PlayerPrefs.GetString ("id");
		user = PlayerPrefs.GetString ("user");
		avat = PlayerPrefs.GetString ("avat");
		pass = PlayerPrefs.GetString ("pass");
		lang = PlayerPrefs.GetString ("Lang");
		cuori = PlayerPrefs.GetString ("cuori");
		
		
		audio = GetComponent<AudioSource>();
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
			infotxt.text = "Premi il numero piu grande";
			tutorialtxt.text = "GUIDA";
			tutorialtxt2.text = "In questo gioco devi premere sempre sul numero piu grande";
		} else if (lang == "French"){
			traintxt.text = "FORMATION";
			infotxt.text = "Appuyez sur le plus grand nombre";
			tutorialtxt.text = "TUTORIEL";
			tutorialtxt2.text = "Dans ce jeu, vous devez appuyer sur le plus grand nombre";
		} else if (lang == "Spanish"){
			traintxt.text = "FORMACION";
			infotxt.text = "Pulsar el numero mas grande";
			tutorialtxt.text = "TUTORIAL";
			tutorialtxt2.text = "En este juego tienes que pulsar siempre el numero mas grande";
		} else if (lang == "German"){
			traintxt.text = "AUSBILDUNG";
			infotxt.text = "Hit die größte Zahl";
			tutorialtxt.text = "TUTORIAL";
			tutorialtxt2.text = "In diesem spiel mussen Sie immer auf der grobten zahl drucken";
		} else {
			traintxt.text = "TRAINING";
			infotxt.text = "Tap the greatest number";
			tutorialtxt.text = "TUTORIAL";
			tutorialtxt2.text = "In this game you have to always tap the greatest number";
		}
		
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
		
		RequestRewardBasedVideo ();
		
		idpartita = PlayerPrefs.GetString ("idpartita");
		server = PlayerPrefs.GetString ("server");

        if (PlayerPrefs.HasKey("gamemaxnumtutorial") == false)
        {
            tutorialpanel.SetActive(true);
        }
        else
        {
            timer.text = "60 s";
            InvokeRepeating("decreaseTime", 1, 1);
        }
    }

    public void closetutorialpanel()
    {
        PlayerPrefs.SetInt("gamemaxnumtutorial", 1);
        tutorialpanel.SetActive(false);
        timer.text = "60 s";
        InvokeRepeating("decreaseTime", 1, 1);
    }
    // Update is called once per frame
    void Update () {
		
	}
	
	private void addcalc(){

        foreach (RectTransform obj in panel.GetComponentsInChildren<RectTransform>())
        {
            Debug.Log("DESTROY " + obj.name);
            if (obj.name != "Panel")
            {
                Destroy(obj.gameObject);
            }
        }

        for (int i = 0; i < turn; i++)
        {
            int num1 = Random.Range(1, 31);
            int fontsize = Random.Range(60, 160);

            Debug.Log(num1.ToString());
            dati.Add(num1.ToString() + "!" + fontsize.ToString());

            numlist.Add(num1);

            GameObject number = Instantiate(maxnum);
            number.transform.SetParent(panel.transform, false);

            number.GetComponentInChildren<Text>().text = num1.ToString();

            number.GetComponentInChildren<Text>().fontSize = fontsize;

            Button b = number.GetComponentInChildren<Button>();
            b.onClick.AddListener(() => { numberclick(number); });
        }
    }

    public void numberclick(GameObject b)
    {

        Debug.Log("Button click " + b.GetComponentInChildren<Text>().fontSize.ToString());

        if (nosoundint != 1)
        {
            pop.Play();
        }
        Debug.Log(numlist);
        bool corretto = false;
        for (int i = 0; i < numlist.Count; i++)
        {
            if (int.Parse(b.GetComponentInChildren<Text>().text) >= numlist[i])
            {
                Debug.Log(b.GetComponentInChildren<Text>().text + " > " + numlist[i]);
                corretto = true;
            }
            else
            {
                Debug.Log(b.GetComponentInChildren<Text>().text + " < " + numlist[i]);
                corretto = false;
                break;
            }
        }

        if (corretto)
        {
            if (cont < 3)
            {
                cont = cont + 1;
            }
            else
            {
                if (turn + 1 < 9)
                {
                    turn = turn + 1;
                }
                else
                {
                    turn = 9;
                }
                cont = 0;
            }
            numlist.Clear();
            addcalc();

            punti.text = (int.Parse(punti.text) + (100 * moltiplier)).ToString();
            giusto = giusto + 1;
            if (giusto == prevgiusto)
            {
                moltiplier = moltiplier + 1;
                prevgiusto = prevgiusto + 5;
                multip.text = moltiplier + "x";
                pointg.text = (100 * moltiplier).ToString();
            }
        }
        else
        {
            cont = 0;
            turn = 2;
            numlist.Clear();
            if ((int.Parse(punti.text) - (100 * moltiplier)) > 0)
            {
                punti.text = (int.Parse(punti.text) - (100 * moltiplier)).ToString();
            }
            else
            {
                punti.text = "0";
            }
            moltiplier = 1;
            multip.text = moltiplier + "x";
            sbagliato = sbagliato + 1;

            pointg.text = (100 * moltiplier).ToString();

            addcalc();
        }
    }


    private void addcalc2(string data){
		
		Debug.Log (data);
		
		string[] fullstring = data.Split (';');
		string[] nums = fullstring[0].Split('!');

		int num1 = int.Parse(nums[0]);
		int num2 = int.Parse(nums[1]);
		
		minusnum.text = "- " + num1.ToString();
		oldnum.text = num2.ToString();
		startnum = num2;
	}
	
	private void decreaseTime(){
		if (timeLeft > 0) {
			timeLeft = timeLeft - 1;
			timer.text = timeLeft.ToString ("0") + " s";
			if(timeLeft == 10){
				InvokeRepeating("musicpitch", 0, 0.1f);
				timer.color = Color.red;
			}
		} else {
			timer.text = "0 s";
			CancelInvoke ();
			audio.pitch = 1;
			backmusic.Stop();
			if(nomusicint != 1){
				success.Play();
			}
			gameoverpanel.SetActive (true);
			giuste.text = giusto.ToString();
			sbagliate.text = sbagliato.ToString();
			totale.text = (giusto + sbagliato).ToString();
			puntitot.text = punti.text;
			
			if(training == 1 && int.Parse(giuste.text)>10){

			} else {
				aggiornapartita();
			}
			
			if(adscount >= 5){
				if (rewardBasedVideo.IsLoaded ()) {
					rewardBasedVideo.Show ();
					adscount = 0;
					PlayerPrefs.SetInt ("ads", 0);
				} 
			}
		}
	}
	
	private void musicpitch(){
		if(audio.pitch < 1.2f){
			audio.pitch = audio.pitch + 0.1f;
		} else {
			CancelInvoke("musicpitch");
		}
	}
	
	public void exit(){
		if(nosoundint != 1){
			pop.Play();
		}
		SceneManager.LoadScene("Home");
	}

	private void aggiornapartita() {
		string url = "https://game-server.example/BRAINNESS/aggiornapartita.php";
		string datifull = string.Empty;
		for (int i = 0; i < dati.Count; i++) {
			datifull = datifull + dati [i] + ";";
		}
		Debug.Log(datifull);
		WWWForm form = new WWWForm();
		form.AddField("idpartita", idpartita);
		form.AddField("server", server);
		form.AddField("punteggio", puntitot.text);
		form.AddField("dati", datifull);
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

		WWW www = new WWW(url, form);
		StartCoroutine(aggiornapartita2(www));

	}

	IEnumerator aggiornapartita2(WWW www) {
		yield return www;
		Debug.Log(www.text);
		if (www.text == "OK") {
			Debug.Log(www.text);
		} else {
			Debug.Log("WWW Error: " + www.error);
		}
	}
	
	public void confirmgameover(){
		if(nosoundint != 1){
			pop.Play();
		}
		SceneManager.LoadScene("Home");
	}
	
	private void RequestRewardBasedVideo()
	{
		#if UNITY_ANDROID
		string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
		#elif UNITY_IPHONE
		string adUnitId = "INSERT_REWARD_BASED_VIDEO_AD_UNIT_ID_HERE";
		#else
		string adUnitId = "unexpected_platform";
		#endif
		
		this.rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
		
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		this.rewardBasedVideo.LoadAd(request, adUnitId);
	}
}
