using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Login : MonoBehaviour {

	public Text nickname;
	public Text email;
	public GameObject load2;

	public Text nicknamerec;
	public Text passrec;
	public Text emailrec;
	public Text info;

	public GameObject sendcodeb;
	public GameObject infover;
	public GameObject panelnew;
	public GameObject panelrecover;

	//TRADUZIONI
	public Text nuovoutentetxt;
	public Text recuperautentetxt;
	public Text nickname2txt;
	public Text loadingtxt;
	public Text vertxt;

	public Text recemailtxt;
	private string recinfotxt;
	private string recinfo2txt;

	public Text recnickname1txt;
	public Text recnickname2txt;
	public Text reccode1txt;
	public Text reccode2txt;

	private string lang;

	// Use this for initialization
	void Start ()
	{

		Debug.Log (Application.systemLanguage);

		lang = Application.systemLanguage.ToString ();
		PlayerPrefs.SetString ("Lang", lang);


		if (lang == "Italian") 
		{
			nuovoutentetxt.text = "Nuovo Utente";
			recuperautentetxt.text = "Recupera Utente";
			nickname2txt.text = "Username...";
			loadingtxt.text = "Caricamento...";
			vertxt.text = "Aggiornamento Disponibile!\n\nScarica l'ultima versione dallo Store.";
			recemailtxt.text = "Inserisci l'email con cui ti sei registrato:";
			recinfotxt = "Invio in corso...";
			recinfo2txt = "Email inviata! Controlla la tua posta!";
			recnickname1txt.text = "Inserisci il nome utente da recuperare:";
			recnickname2txt.text = "Username...";
			reccode1txt.text = "Inserisci il codice recupero:";
			reccode2txt.text = "Code...";

		} 
		else if (lang == "French") 
		{
			nuovoutentetxt.text = "Nouveau Usager";
			recuperautentetxt.text = "Recupere Usager";
			nickname2txt.text = "Username...";
			loadingtxt.text = "Chargement...";
			vertxt.text = "Mise a jour disponible!\n\nTelechargement la derniere version.";
			recemailtxt.text = "Entrez l'email avec laquelle vous vous etes inscrit:";
			recinfotxt = "Envoi...";
			recinfo2txt = "Email sent! Verifiez votre email!";
			recnickname1txt.text = "Entrez le nom usager pour recuperer:";
			recnickname2txt.text = "Username...";
			reccode1txt.text = "Entrez votre code de recuperation:";
			reccode2txt.text = "Code de recuperation...";
		} 
		else if(lang == "Spanish")
		{
			nuovoutentetxt.text = "Nuevo usuario";
			recuperautentetxt.text = "Recupera usuario";
			nickname2txt.text = "Nombre de usuario...";
			loadingtxt.text = "Cargando...";
			vertxt.text = "Actualizacion disponible! Descarga la ultima version.";
			recemailtxt.text = "Introduzca su direccion de correo electronico que registro con";
			recinfotxt = "Envio en curso...";
			recinfo2txt = "Correo electronico enviado! Consultar su correo electronico!";
			recnickname1txt.text = "Introduzca el nombre de usuario para recuperar:";
			recnickname2txt.text = "Nombre de usuario...";
			reccode1txt.text = "Introduce el codigo de la recuperacion:";
			reccode2txt.text = "codigo de recuperacion...";
		}
		else if(lang == "German")
		{
			nuovoutentetxt.text = "Neuer Nutzer";
			recuperautentetxt.text = "Ruft Benutzer";
			nickname2txt.text = "Benutzernamen...";
			loadingtxt.text = "Laden...";
			vertxt.text = "Verfugbar Update!\n\nDownload die neueste version aus dem Store.";
			recemailtxt.text = "Geben Sie einfach lhre email-adresse registriert mit:";
			recinfotxt = "Senden...";
			recinfo2txt = "Email gesendet! Uberprufen Sie lhre email!";
			recnickname1txt.text = "Geben Sie den Benutzernamen abzurufen:";
			recnickname2txt.text = "Benurzername...";
			reccode1txt.text = "Geben Sie Wiederherstellungscode:";
			reccode2txt.text = "Wiederherstellungscode...";
		}
		else
		{
			nuovoutentetxt.text = "New User";
			recuperautentetxt.text = "Recover User";
			nickname2txt.text = "Nickname...";
			loadingtxt.text = "Loading...";
			vertxt.text = "Update available!\n\nDownload latest version for the Store.";
			recemailtxt.text = "Insert email used during sign up:";
			recinfotxt = "Sending email...";
			recinfo2txt = "Email sent! Check your inbox!";
			recnickname1txt.text = "Insert Nickname to recover:";
			recnickname2txt.text = "Nickname...";
			reccode1txt.text = "Insert recovery code:";
			reccode2txt.text = "Recovery code...";
		}

		addload ();
		checkversion ();
	}

	void checkversion()
	{
		string url = "https://game-server.example/BRAINNESS/checkversion.php";
		WWWForm form = new WWWForm();
		form.AddField("version", "2.0");
		WWW www = new WWW (url, form);
		StartCoroutine(checkversion2(www));
	}

	IEnumerator checkversion2(WWW www)
	{
		yield return www;

		// check for errors
		Debug.Log("VER " + www.text);
		if (www.text == "OK")
		{
			waitlogin ();
		}
		else
		{
			// Show error message
			Debug.Log("WWW Error: "+ www.error);
			if (www.text == "ERRVER")
			{
				Debug.Log ("Versione non corretta!");
				infover.SetActive (true);
			} 
			else 
			{
				Start ();
			}
		}
	}

	void waitlogin()
	{
		if (PlayerPrefs.HasKey ("id") && PlayerPrefs.HasKey ("user") && PlayerPrefs.HasKey ("pass")) 
		{
			string url = "https://game-server.example/BRAINNESS/checkuser.php";
			Debug.Log ("ID " + PlayerPrefs.GetString ("id"));

			WWWForm form = new WWWForm();
			form.AddField("id", PlayerPrefs.GetString("id"));
			form.AddField("pass", PlayerPrefs.GetString("pass"));
			WWW www = new WWW(url, form);
			StartCoroutine(checkuser(www));
		}
		else
		{
			removeload ();
		}
	}

	// Update is called once per frame
	void Update () {

	}

	public void operrecover()
	{
		panelrecover.SetActive (true);
		sendcodeb.GetComponentInChildren<Button> ().enabled = true;
		emailrec.enabled=true;
		emailrec.text = string.Empty;
		nicknamerec.text = string.Empty;
		passrec.text = string.Empty;
	}

	public void recoveruser()
	{
		string url = "https://game-server.example/BRAINNESS/recoveruser.php";
		load2.SetActive (true);
		Debug.Log (nicknamerec.text.ToUpper ());
		if (nicknamerec.text != string.Empty && passrec.text != string.Empty) {
			WWWForm form = new WWWForm ();
			form.AddField ("user", nicknamerec.text.ToUpper ());
			form.AddField ("pass", passrec.text);
			WWW www = new WWW (url, form);

			panelrecover.SetActive (false);

			StartCoroutine (recoveruser1 (www));
		} 
		else 
		{
			load2.SetActive (false);
		}
	}

	public void recuperautente()
	{
		panelrecover.SetActive (true);
	}

	public void nuovoutente()
	{
		panelnew.SetActive (true);
	}

	public void closenew()
	{
		panelnew.SetActive (false);
	}
	
	public void adduser()
	{
		string addUserURL = "https://game-server.example/BRAINNESS/adduser.php";
		Debug.Log (nickname.text);
		if (nickname.text != string.Empty && email.text != string.Empty) 
		{
			WWWForm form = new WWWForm();
			form.AddField("username", nickname.text.ToUpper());
			form.AddField("email", email.text);
			WWW www = new WWW(addUserURL, form);
			addload ();

			StartCoroutine(adduser(www));
		}
	}

	IEnumerator recoveruser1(WWW www)
	{
		yield return www;

		// check for errors
		Debug.Log("recover " + www.text.Split(',')[0]);
		string[] splitted = www.text.Split(',');

		if (splitted[0] == "OK") 
		{
			PlayerPrefs.SetString("id", splitted[1]);
			PlayerPrefs.SetString("user", splitted[2]);
			PlayerPrefs.SetString("pass", splitted[3]);

			SceneManager.LoadScene("Login");
		}
		else
		{
			// Show error message
			Debug.Log("WWW Error: " + www.error);
			SceneManager.LoadScene("Login");
		}

		load2.SetActive (false);

		removeload();
	}

	IEnumerator adduser(WWW www)
	{
		yield return www;

		// check for errors
		Debug.Log (www.text.Split(',')[0]);
		string[] splitted = www.text.Split(',');

		if (splitted[0] == "OK") 
		{
			PlayerPrefs.SetString("id", splitted[1]);
			PlayerPrefs.SetString("user", nickname.text.ToUpper());
			PlayerPrefs.SetString("pass", splitted[2]);

			//passa nuova scena
			SceneManager.LoadScene("Home");

		}
		else
		{
			// Show error message
			Debug.Log("WWW Error: "+ www.error);

			SceneManager.LoadScene("Login");
		}
	}

	IEnumerator checkuser(WWW www)
	{
		yield return www;

		// check for errors
		Debug.Log("USER " + www.text);
		if (www.text == "OK")
		{
			SceneManager.LoadScene("Home");

		}
		else
		{
			// Show error message
			Debug.Log("WWW Error: "+ www.error);
			if (www.text == "ERRPASS")
			{
				PlayerPrefs.DeleteAll ();
				SceneManager.LoadScene("Login");
			}
			else if (www.text == "ERRUSER")
			{
				PlayerPrefs.DeleteAll ();
				SceneManager.LoadScene("Login");
			}
			else 
			{
				Start ();
			}
		}
	}

	public void addload()
	{
		load2.SetActive (true);
	}

	public void removeload()
	{
		load2.SetActive (false);
	}

	public void sendcode()
	{
		sendcodeb.GetComponentInChildren<Button> ().enabled = false;
		passrec.text = string.Empty;
		info.text = recinfotxt;
		string url = "https://game-server.example/BRAINNESS/sendcode.php";
		Debug.Log (emailrec.text);
		if (emailrec.text != string.Empty) 
		{
			WWWForm form = new WWWForm();

			form.AddField("email", emailrec.text);

			WWW www = new WWW(url, form);

			StartCoroutine(sendcode1(www));
		}
		else 
		{
			sendcodeb.GetComponentInChildren<Button> ().enabled = true;
		}
	}

	IEnumerator sendcode1(WWW www)
	{
		yield return www;

		// check for errors
		Debug.Log(www.text);
		if (www.text == "OK")
		{
			info.text = recinfo2txt;
		}
		else
		{
			// Show error message
			info.text = "Error";
			sendcodeb.GetComponentInChildren<Button> ().enabled = true;
		}
	}

	public void downloadnew()
	{
		infover.SetActive (false);
		#if UNITY_EDITOR
		Application.Quit();
		#elif UNITY_STANDALONE_WIN
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.galrivex.brainness");
		Application.Quit();
		#elif UNITY_STANDALONE_OSX
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.galrivex.brainness");
		Application.Quit();
		#elif UNITY_WEBPLAYER
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.galrivex.brainness");
		Application.Quit();
		#elif UNITY_ANDROID
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.galrivex.brainness");
		Application.Quit();
		#elif UNITY_IPHONE
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.galrivex.brainness");
		Application.Quit();
		#else
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.galrivex.brainness");
		Application.Quit();
		#endif
	}

	public void closesendcode()
	{
		info.text = string.Empty;
		load2.SetActive (false);
		panelrecover.SetActive (false);
	}

}
