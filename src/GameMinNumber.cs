/*
 * Runs a timed subtraction round in which the player subtracts a fixed step again and again,
 * starting from a given number, by typing digits and confirming each answer. Start loads stored
 * settings and session values, then either reuses the first entry of stored opponent data or draws
 * a new step and start, and either shows the tutorial or starts the one-second countdown.
 * writenumber and cancelvalue edit the typed answer, and checkvalue scores it against oldnum minus
 * the step shown in minusnum. decreaseTime ends the round, posts the result and may show a
 * rewarded video ad, reading the score, multiplier and counts that checkvalue updates.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GooglePlayGames;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using System;

public class GameMinNumber : MonoBehaviour
{
	public GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo;
	public int k;
	public Text timer;
	public Text punti;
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
	private int training;
	private int adscount;
	public Text minusnum;
	public Text currentnum;
	public Text oldnum;
	/// <summary>
	/// The round's starting number; a wrong answer resets oldnum to it, so the chain restarts from
	/// the top.
	/// </summary>
	public int startnum;
	public AudioSource pop;
	public AudioSource backmusic;
	public AudioSource success;
	AudioSource audio;
	public int nomusicint;
	public int nosoundint;

	//Numbers
	List<string> calculationtxt = new List<string>();
	/// <summary>
	/// Puzzles drawn by addcalc, stored as "step!start" strings and sent to the server by
	/// aggiornapartita, each followed by ";".
	/// </summary>
	List<string> dati = new List<string>();

	//TUTORIAL
	public GameObject tutorialpanel;
	public Text traintxt;
	public Text infotxt;
	public Text tutorialtxt;
	public Text tutorialtxt2;

	public float timeLeft = 60.0f;

	/// <summary>
	/// Points per right answer are 100 times this.
	/// </summary>
	int moltiplier = 1;

	/// <summary>
	/// Number of right answers needed for the next multiplier step; it moves up by 5 each time.
	/// </summary>
	int prevgiusto = 5;
    
	// Use this for initialization
	void Start()
	{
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

		// With stored opponent data, the puzzle comes from that data's first entry through
		// addcalc2 and nothing is added to dati; otherwise addcalc draws a new puzzle.
		if (PlayerPrefs.HasKey ("dati")) {
			datiuser = PlayerPrefs.GetString ("dati");
			punteggiouser = PlayerPrefs.GetString ("punteggio1");
			user1 = PlayerPrefs.GetString ("user1");
			addcalc2 (datiuser);
		} else {
			addcalc ();
		}

		if (lang == "Italian") {
			traintxt.text = "ALLENAMENTO";
			infotxt.text = "Sottrai sempre il numero seguente";
			tutorialtxt.text = "GUIDA";
			tutorialtxt2.text = "In questo gioco devi sempre sottrarre il primo numero (-2), partendo dal secondo numero (107). Quindi, il risultato dell'esempio sara 105, poi 103, poi 101...";
		} else if (lang == "French") {
			traintxt.text = "FORMATION";
			infotxt.text = "Soustraire ce nombre";
			tutorialtxt.text = "TUTORIEL";
			tutorialtxt2.text = "Dans ce jeu, vous avez toujours à soustraire le premier numéro (-2), à partir du deuxième numéro (107). Par conséquent, le résultat de l'exemple sera 105, puis 103, puis 101...";
		} else if (lang == "Spanish") {
			traintxt.text = "FORMACION";
			infotxt.text = "Siempre reste este número";
			tutorialtxt.text = "TUTORIAL";
			tutorialtxt2.text = "En este juego siempre hay que restar el primer número (-2), a partir del segundo número (107). Por lo tanto, el resultado del ejemplo será 105, luego 103, luego 101...";
		} else if (lang == "German") {
			traintxt.text = "AUSBILDUNG";
			infotxt.text = "Immer subtrahieren diese Nummer";
			tutorialtxt.text = "TUTORIAL";
			tutorialtxt2.text = "In diesem Spiel müssen Sie immer die erste Zahl (-2) subtrahieren, von der zweiten Startnummer (107). Daher wird das Ergebnis des Beispiels 105, dann 103, dann 101...";
		} else {
			traintxt.text = "TRAINING";
			infotxt.text = "Always subtract following number";
			tutorialtxt.text = "TUTORIAL";
			tutorialtxt2.text = "In this game you have always to decrease first number (-2), starting from second number (107). So result will be 105, then 103, then 101...";
		}

		// adscount advances only when the "ads" key already exists.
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

        // The countdown starts here once the tutorial has been seen, or in closetutorialpanel on
        // the first run.
        if (!PlayerPrefs.HasKey("gameminnumtutorial"))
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
    /// Records the tutorial as seen and starts the countdown that Start skipped.
    /// </summary>
    public void closetutorialpanel()
    {
        PlayerPrefs.SetInt("gameminnumtutorial", 1);
        tutorialpanel.SetActive(false);
        timer.text = "60 s";
        InvokeRepeating("decreaseTime", 1f, 1f);
    }
	
	// Update is called once per frame
	void Update ()
	{
		



	}

	/// <summary>
	/// Random.Range with ints excludes its upper bound, so the step is 2 to 9 and the start is 100
	/// to 120. Example: step 2 and start 107 record "2!107" and show "- 2" above "107".
	/// </summary>
	private void addcalc()
	{
		int dec = UnityEngine.Random.Range (2, 10);
		int num = UnityEngine.Random.Range (100, 121);
		dati.Add (dec.ToString () + "!" + num.ToString ());

		minusnum.text = "- " + dec.ToString ();
		oldnum.text = num.ToString ();
		startnum = num;
	}

	/// <summary>
	/// Reads only the first ";"-separated entry of the "step!start" data; a part that is not an
	/// integer makes int.Parse throw FormatException.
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
	/// Ticks once a second and matches 10 once, because timeLeft falls in whole steps unless
	/// checkvalue has already set it to 0. The tick after timeLeft reaches 0 cancels all invokes,
	/// shows the totals, and may post the result and show an ad.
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
			// Training rounds with more than 10 right answers are not posted.
			if (training == 1 && int.Parse (giuste.text) > 10) {

			} else {
				aggiornapartita ();
			}
			if (adscount >= 5 && rewardBasedVideo.IsLoaded ()) {
				rewardBasedVideo.Show ();
				adscount = 0;
				PlayerPrefs.SetInt ("ads", 0);
			}

		}
	}

	void musicpitch()
	{
		// Steps the pitch up by 0.1 per call until it reaches 1.2, then cancels only this invoke.
		if (audio.pitch < 1.2f) {
			audio.pitch = audio.pitch + 0.1f;
		} else {
			CancelInvoke ("musicpitch");
		}
	}
		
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
		// Posts the score and the joined dati, for example "2!107;". When server is "0", the
		// winner comes from comparing punteggiouser with the final score, so punteggiouser must
		// then hold an integer.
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

		WWW www = new WWW (link, form);
		StartCoroutine(aggiornapartita2(www));
	}

	IEnumerator aggiornapartita2(WWW www)
	{
		yield return www;
		Debug.Log (www.text);
		// Only an exact "OK" reply is treated as success; any other reply is only logged.
		if (www.text == "OK") {
			Debug.Log (www.text);

		} else {
			Debug.Log("WWW Error: " + www.error);
		}

	}

	/////
	public void writenumber(int num)
	{
		if (nosoundint != 1) {
			pop.Play ();
		}
		// Digits are appended as text, so pressing 1, then 0, then 5 builds "105".
		currentnum.text = currentnum.text + num.ToString ();
	}
	public void cancelvalue()
	{
		if (nosoundint != 1) {
			pop.Play ();
		}
		// Clears the typed answer; checkvalue does nothing with an empty entry.
		currentnum.text = string.Empty;
	}

	//Funzionalità ADS
	public void confirmgameover()
	{
		if (nosoundint != 1) {
			pop.Play ();
		}
		SceneManager.LoadScene ("Home");
	}

	private void RequestRewardBasedVideo()
	{
		// GOOGLE ADMOB DI PROVA
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		// Starts loading a rewarded video on the shared instance; decreaseTime shows it only if it
		// has loaded by game over.
		rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;

		// Create an empty ad request.
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		// Load the rewarded video ad with the request.
		rewardBasedVideo.LoadAd(request, adUnitId);
	}

	//ALTRE FUNZIONALITA--------
	public void checkvalue() //Bottone verde di colore per verificare il numero scritto
	{
		if (nosoundint != 1) {
			pop.Play ();
		}
		// The expected answer is oldnum minus the step read from minusnum after its "- " prefix;
		// for example, oldnum 107 with "- 2" expects 105.
		if (currentnum.text != string.Empty) {

			if (int.Parse(currentnum.text) == int.Parse(oldnum.text) - int.Parse(minusnum.text.Substring(2))) {
				// A right answer becomes the new oldnum, so after 105 the next expected value is
				// 103.
				oldnum.text = currentnum.text;
				currentnum.text = string.Empty;
				oldnum.color = Color.green;
				// Example: the fifth right answer still earns 100 at moltiplier 1, and giusto
				// reaching prevgiusto 5 then raises moltiplier to 2 and the threshold to 10.
				punti.text = (int.Parse (punti.text) + 100*moltiplier).ToString ();
				giusto = giusto + 1;
				//DEBUG PER AGGIUNGERE MOLTIPLICATORE
				if (giusto == prevgiusto) {
					moltiplier = moltiplier + 1;
					prevgiusto = prevgiusto + 5;
					multip.text = moltiplier + "x";
					pointg.text = (100 * moltiplier).ToString ();
				}
				// If the next subtraction would drop below zero, the chain is complete and the
				// remaining seconds become a bonus of 100 × moltiplier × timeLeft, for example 100
				// × 2 × 20 = 2000 with 20 s left. Setting timeLeft to 0 makes the next tick end
				// the round.
				if (int.Parse(oldnum.text) - int.Parse(minusnum.text.Substring(2)) < 0)
				{
					punti.text = (int.Parse (punti.text) + (100*moltiplier*timeLeft)).ToString ();
					timeLeft = 0;
				}

			} else {
				oldnum.text = currentnum.text;
				currentnum.text = string.Empty;
				oldnum.color = Color.red;
                // A wrong answer restarts the chain from startnum, shown in red.
                oldnum.text = startnum.ToString ();
				// If the score minus 100 is not positive, the score becomes 0; otherwise 100 times
				// the current multiplier is taken off, and then the multiplier drops back to 1.
				if (int.Parse (punti.text) - 100 > 0) {
					punti.text = (int.Parse (punti.text) - (100 * moltiplier)).ToString ();
				} else {
					punti.text = "0";
				}

				moltiplier = 1;
				multip.text = moltiplier + "x";
				sbagliato = sbagliato + 1;
				pointg.text = (100 * moltiplier).ToString ();
			}

		}
	}
}
