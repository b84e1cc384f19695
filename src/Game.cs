/*
 * Runs a timed mental-arithmetic round. Start reads the stored player and match values, then fills
 * a queue with five random calculations, or with a stored sequence when one exists. It translates
 * the labels, counts rounds toward an ad, and starts the countdown unless the tutorial still has
 * to be dismissed. The digit buttons build an answer in res, and checkvalue scores it against the
 * calculation at index k. Each answer adds one new calculation, so the number still waiting stays
 * the same. When time runs out, decreaseTime shows the totals, posts the result and the generated
 * operands to the server, and may show the rewarded ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

public class Game : MonoBehaviour {

	public GameObject calc;
	public GameObject scrolllist;
	public Text oldcalc;
	public Text oldres;
	public Text res;
	/// <summary>
	/// Index of the current calculation in the three parallel lists; the rows before k have already
	/// been destroyed.
	/// </summary>
	public int k = 0;
	public Text timer;
	public Text punti;
	public float timeLeft = 60.0f;
	private int giusto = 0;
	private int sbagliato = 0;
	/// <summary>
	/// Each correct answer scores 100 * moltiplier points; a wrong answer resets it to 1.
	/// </summary>
	private int moltiplier = 1; 
	public Text multip;
	public Text pointg;
	/// <summary>
	/// Total number of correct answers at which the multiplier next rises: 5, then 10, 15 and so
	/// on. A wrong answer does not reset it.
	/// </summary>
	private int prevgiusto = 5;

	/// <summary>
	/// calculation, calculationtxt and calculationgo are filled together, so the same index refers
	/// to one calculation's result, text and row.
	/// </summary>
	private List<int> calculation = new List<int>();
	private List<string> calculationtxt = new List<string>();
	private List<GameObject> calculationgo =new List<GameObject>();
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

	/// <summary>
	/// One "a!b!op" entry for each calculation made by addcalc; aggiornapartita joins them with ';'
	/// into the format that addcalc2 reads.
	/// </summary>
	private List<string> dati = new List<string> ();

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

	public AudioSource pop;
	public AudioSource backmusic;
	public AudioSource success;	
	private AudioSource audio;
	public int nomusicint;
	public int nosoundint;

	public RewardBasedVideoAd rewardBasedVideo;

	//Tutorial
	public GameObject tutorialpanel;
	public Text traintxt;
	public Text infotxt;
	public Text tutorialtxt;
	public Text tutorialtxt2;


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

		if(PlayerPrefs.HasKey("training")){
			training = PlayerPrefs.GetInt("training");
		} else {
			training = 0;
		}
		if (training == 1) {
			backbutton.SetActive(true);
			trainingtxt.SetActive(true);
		} else {
			backbutton.SetActive(false);
			trainingtxt.SetActive(false);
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

		// If a stored sequence exists, the round replays it and loads the opponent's score and
		// name for picking the winner. Otherwise it starts with five random calculations.
		if (PlayerPrefs.HasKey("dati")) {
			datiuser = PlayerPrefs.GetString ("dati");
			punteggiouser = PlayerPrefs.GetString ("punteggio1");
			user1 = PlayerPrefs.GetString ("user1");
			addcalc2 (datiuser);
		} else {
		addcalc (5);
		}

		//TRANSLATE

		if (lang == "Italian"){
			traintxt.text = "ALLENAMENTO";
			infotxt.text = "Calcola il risultato";
			tutorialtxt.text = "GUIDA";
			tutorialtxt2.text = "In questo gioco devi calcolare il risultato delle espressioni matematiche";
		} else if (lang == "French"){
			traintxt.text = "FORMATION";
			infotxt.text = "Calcule le resultat";
			tutorialtxt.text = "TUTORIEL";
			tutorialtxt2.text = "Dans ce jeu, vous devez calculer le resultat des expressions mathematiques";
		} else if (lang == "Spanish"){
			traintxt.text = "FORMACION";
			infotxt.text = "Calcula el resultado";
			tutorialtxt.text = "TUTORIAL";
			tutorialtxt2.text = "En este juego tienes que calcular el resultado de expresiones matematicas";
		} else if (lang == "German"){
			traintxt.text = "AUSBILDUNG";
			infotxt.text = "Berechnet das ergebnis";
			tutorialtxt.text = "TUTORIAL";
			tutorialtxt2.text = "In diesem Spiel mussen Sie das ergebnis mathematischen ausdrucke berechnen";
		} else {
			traintxt.text = "TRAINING";
			infotxt.text = "Calculate the result";
			tutorialtxt.text = "TUTORIAL";
			tutorialtxt2.text = "In this game you have to calculate the result of the mathematical expressions";

		}

		//Show Ads N times

		if (PlayerPrefs.HasKey ("ads")) {
			adscount = PlayerPrefs.GetInt("ads");
			adscount = adscount+1;
			PlayerPrefs.SetInt("ads",adscount);
		} 

		RequestRewardBasedVideo ();

		idpartita = PlayerPrefs.GetString ("idpartita");
		server = PlayerPrefs.GetString ("server");
		if (nomusicint == 1) {
			backmusic.Stop();
		} else {
			backmusic.Play();
		}
		// On the first play the tutorial is shown, and the countdown waits for closetutorialpanel.
		if (!PlayerPrefs.HasKey("game")) {
			tutorialpanel.SetActive(true);
		} else {
			timer.text = 60 + " s";
			InvokeRepeating ("decreaseTime",1f,1f);
		}

	}

	public void closetutorialpanel(){
		// Saving "game" means the tutorial is skipped on later rounds.
		PlayerPrefs.SetInt ("game", 1);
		tutorialpanel.SetActive (false);
		timer.text = 60 + "s";
		InvokeRepeating ("decreaseTime",1f,1f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The nested loops draw again until the pair is usable. The innermost loop rejects division by
	/// zero. That check runs before the % test, which could otherwise divide by zero. The middle
	/// loop rejects division with a remainder, and the outer loop rejects subtraction with a
	/// negative result. For example, 7 : 2 is redrawn because 7 % 2 = 1, while 8 : 2 is kept with
	/// result 4. Operands run from 0 to 9, and op runs from 1 to 4.
	/// </summary>
	void addcalc(int num){
		for(int i = 0; i < num; i++){
			GameObject n1 = Instantiate(calc);
			n1.transform.SetParent(scrolllist.transform, false);
			int randomnum;
			int randomnum2;
			int randomnum3;
			do {
				do {
					do {
						randomnum = Random.Range(0,10);
						randomnum2 = Random.Range(0,10);
						randomnum3 = Random.Range(1,5);
				} while (randomnum3 == 4 && randomnum2 == 0);
				} while (randomnum3 == 4 && (randomnum % randomnum2) != 0);
			} while (randomnum3 == 2 && (randomnum - randomnum2) < 0);
			Debug.Log (randomnum.ToString () + ' ' + randomnum2.ToString () + ' ' + randomnum3.ToString ());
			// Records the operands and operator code so the same calculation can be rebuilt by
			// addcalc2.
			dati.Add(randomnum.ToString() + '!' + randomnum2.ToString()  + '!' + randomnum3.ToString());
			if (randomnum3 == 1){
				n1.GetComponent<Text>().text = randomnum + " + " + randomnum2 + " =";
				calculationtxt.Add(n1.GetComponent<Text>().text);
				calculation.Add(randomnum + randomnum2);
				calculationgo.Add(n1);
			} else if (randomnum3 == 2){
				n1.GetComponent<Text>().text = randomnum + " - " + randomnum2 + " =";
				calculationtxt.Add(n1.GetComponent<Text>().text);
				calculation.Add(randomnum - randomnum2);
				calculationgo.Add(n1);
			} else if (randomnum3 == 3){
				n1.GetComponent<Text>().text = randomnum + " x " + randomnum2 + " =";
				calculationtxt.Add(n1.GetComponent<Text>().text);
				calculation.Add(randomnum * randomnum2);
				calculationgo.Add(n1);
			}else if (randomnum3 == 4){
				n1.GetComponent<Text>().text = randomnum + " : " + randomnum2 + " =";
				calculationtxt.Add(n1.GetComponent<Text>().text);
				calculation.Add(randomnum / randomnum2);
				calculationgo.Add(n1);
			}
		}
	}

	/// <summary>
	/// Rebuilds calculations from a ';'-separated string. The last piece is skipped because the
	/// trailing ';' leaves it empty. For example, "3!4!1;8!2!4;" gives 3 + 4 = 7 and 8 : 2 = 4.
	/// Unlike addcalc, nothing is added to dati.
	/// </summary>
	void addcalc2(string data){
		string[] dati2 = data.Split (';');
		for(int i = 0; i < dati2.Length-1; i++){
			GameObject n1 = Instantiate(calc);
			n1.transform.SetParent(scrolllist.transform, false);
			int randomnum;
			int randomnum2;
			int randomnum3;
			string[] dati3 = dati2[i].Split ('!');
			randomnum = int.Parse(dati3[0]);
			randomnum2 = int.Parse(dati3[1]);
			randomnum3 = int.Parse(dati3[2]);
			Debug.Log (randomnum.ToString () + ' ' + randomnum2.ToString () + ' ' + randomnum3.ToString ());
			if (randomnum3 == 1){
				n1.GetComponent<Text>().text = randomnum + " + " + randomnum2 + " =";
				calculationtxt.Add(n1.GetComponent<Text>().text);
				calculation.Add(randomnum + randomnum2);
				calculationgo.Add(n1);
			} else if (randomnum3 == 2){
				n1.GetComponent<Text>().text = randomnum + " - " + randomnum2 + " =";
				calculationtxt.Add(n1.GetComponent<Text>().text);
				calculation.Add(randomnum - randomnum2);
				calculationgo.Add(n1);
			} else if (randomnum3 == 3){
				n1.GetComponent<Text>().text = randomnum + " x " + randomnum2 + " =";
				calculationtxt.Add(n1.GetComponent<Text>().text);
				calculation.Add(randomnum * randomnum2);
				calculationgo.Add(n1);
			}else if (randomnum3 == 4){
				n1.GetComponent<Text>().text = randomnum + " : " + randomnum2 + " =";
				calculationtxt.Add(n1.GetComponent<Text>().text);
				calculation.Add(randomnum / randomnum2);
				calculationgo.Add(n1);
			}
		}

	}

	/// <summary>
	/// Runs once a second. When the countdown reaches 10, the music speeds up and the timer turns
	/// red. The game-over branch runs on the tick after timeLeft reaches 0.
	/// </summary>
	void decreaseTime(){
		if (timeLeft > 0) {
			timeLeft-= 1;
			timer.text = timeLeft.ToString ("0") + " s";
			if (timeLeft == 10){
				InvokeRepeating ("musicpitch",0f,0.1f);
				timer.color = Color.red;
			}
		}
		else {
			timer.text = "0 s";
			// Cancels every Invoke on this component, including this countdown and musicpitch, so
			// the game-over steps run once.
			CancelInvoke();
			audio.pitch = 1f;
			backmusic.Stop();
			if (nomusicint != 1){
				success.Play();
			}
			gameoverpanel.SetActive(true);
			giuste.text = giusto.ToString();
			sbagliate.text = sbagliato.ToString();
			totale.text = (giusto + sbagliato).ToString();
			puntitot.text = punti.text;
			// In training, the result is posted only when there are 10 or fewer correct answers.
			if (training == 1){
				if (int.Parse(giuste.text) <= 10){
				aggiornapartita ();
				}
			} else {
				aggiornapartita ();
			}
		
			// The ad is shown only after at least five counted rounds and only once it has loaded;
			// the counter is then reset.
			if (adscount >= 5) {
				if (rewardBasedVideo.IsLoaded()) {
					rewardBasedVideo.Show();
					adscount = 0;
					PlayerPrefs.SetInt("ads",0);
				} 
			}	
		}
	}

	/// <summary>
	/// Raises the pitch by 0.1 each call, starting from 1, and cancels itself once the pitch is no
	/// longer below 1.2.
	/// </summary>
	void musicpitch(){
		if (audio.pitch < 1.2f) {
			audio.pitch += 0.1f;
		} else {
			CancelInvoke("musicpitch");
		}
	}
	
	public void exit(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		SceneManager.LoadScene ("Home");
	}
	
	/// <summary>
	/// Adds one heart, capped at 10; for example, "3" becomes "4" and "10" stays "10". cuori must
	/// hold an integer string for int.Parse to work. The new count is posted, and updatevite2 loads
	/// the Login scene on any reply other than "OK".
	/// </summary>
	public void updatevite(){
		if ((int.Parse (cuori) + 1) <= 10) {
			cuori = (int.Parse (cuori) + 1).ToString();
		} else {
			cuori = "10";
		}
		string url2 = "https://game-server.example/BRAINNESS/updatevite.php";
		WWWForm form3 = new WWWForm();
		form3.AddField("id", id);
		form3.AddField("cuori", cuori);
		WWW www2 = new WWW(url2, form3);
		StartCoroutine (updatevite2(www2));
	}

	IEnumerator updatevite2(WWW www){
		yield return www;
		Debug.Log(www.text);
		if(www.text == "OK"){
			Debug.Log(www.text);
		} else {
			Debug.Log("WWW Error: " + www.error);
			SceneManager.LoadScene ("Login");
		}
	}

	/// <summary>
	/// Posts the score and the generated operands, each entry ending in ';'. When server is "0", it
	/// also sends the winner. That is user1 if the stored opponent score is higher, this player's
	/// id if it is lower, or "PAREGGIO" on a tie. This needs punteggiouser, which is set only when
	/// a stored sequence was loaded.
	/// </summary>
	void aggiornapartita(){
		string url = "https://game-server.example/BRAINNESS/aggiornapartita.php";
		WWWForm form = new WWWForm();
		string dati2 = string.Empty;
		for(int i = 0; i < dati.Count; i++){
			dati2 += dati[i] + ';';
		}
		Debug.Log (dati2);
		form.AddField("idpartita", idpartita);
		form.AddField("server", server);
		form.AddField("punteggio", puntitot.text);
		form.AddField("dati", dati2);
		form.AddField("id",id);
		form.AddField("user",user);
		form.AddField("avatar",avat);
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
	
	
	/// <summary>
	/// Only logs the reply; the game over panel stays open whatever the outcome.
	/// </summary>
	IEnumerator aggiornapartita2(WWW www){
		yield return www;
		Debug.Log(www.text);
		if(www.text == "OK"){
			Debug.Log(www.text);
		} else {                                                     
			Debug.Log("WWW Error: "+ www.error);
		}
	}

	/// <summary>
	/// Each digit button appends to res; checkvalue later parses the whole string.
	/// </summary>
	public void writenumber1(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		res.text += "1";
	}

	public void writenumber2(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		res.text += "2";
	}

	public void writenumber3(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		res.text += "3";
	}

	public void writenumber4(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		res.text += "4";
	}

	public void writenumber5(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		res.text += "5";
	}

	public void writenumber6(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		res.text += "6";
	}

	public void writenumber7(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		res.text += "7";
	}

	public void writenumber8(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		res.text += "8";
	}

	public void writenumber9(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		res.text += "9";
	}

	public void writenumber0(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		res.text += "0";
	}

	public void cancelvalue(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		res.text = string.Empty;
	}

	public void confirmgameover(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		SceneManager.LoadScene ("Home");
	}

	private void RequestRewardBasedVideo(){
		string ad_unit_id = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		
		AdRequest request = new AdRequest.Builder().Build();
		
		this.rewardBasedVideo.LoadAd(request, ad_unit_id);
	}

	/// <summary>
	/// Empty input is ignored. The generator never produces a negative result, so digit-only input
	/// can match every answer. A correct answer adds 100 * moltiplier. When the total correct
	/// reaches prevgiusto, the multiplier rises; for example, after the fifth correct answer each
	/// later one scores 200. Both branches destroy the current row, advance k and add one new
	/// calculation.
	/// </summary>
	public void checkvalue(){
		if (nosoundint != 1) {
			pop.Play ();
		}
		if (res.text != string.Empty) {
			if (int.Parse (res.text) == calculation [k]) {
				oldcalc.text = calculationtxt [k];
				oldres.text = calculation [k].ToString ();
				oldres.color = Color.green;
				oldcalc.color = Color.green;
				Destroy (calculationgo [k]);
				k++;
				res.text = string.Empty;
				punti.text = (int.Parse (punti.text) + (100 * moltiplier)).ToString ();
				giusto = giusto + 1;
				if (giusto == prevgiusto) {
					moltiplier = moltiplier + 1;
					prevgiusto = prevgiusto + 5;
					multip.text = moltiplier + "x";
					pointg.text = (100*moltiplier).ToString();
				}
				addcalc (1);
			} else {
				oldcalc.text = calculationtxt [k];
				oldres.text = res.text;
				oldres.color = Color.red;
				oldcalc.color = Color.red;
				Destroy (calculationgo [k]);
				k++;
				res.text = string.Empty;
				// The score never drops below 0. For example, 300 points with multiplier 4 would
				// give -100, so the score is set to "0".
				if (int.Parse (punti.text) - (100 * moltiplier) > 0) {
					punti.text = (int.Parse (punti.text) - (100 * moltiplier)).ToString ();
				} else {
					punti.text = "0";
				}
				moltiplier = 1;
				multip.text = moltiplier + "x";
				sbagliato = sbagliato + 1;
				pointg.text = (100*moltiplier).ToString();
				addcalc (1);
			}
    	}
	}


}
