/*
 * Runs the main menu scene of a game that offers online matches, training levels, sudoku, a shop
 * and a gamble for gemme. At start it reads the saved login and preferences and localizes the menu
 * labels. It then polls a web server for the player's balances, finished and ongoing matches and
 * the leaderboard. Balances live in Text labels: each purchase or reward parses a label, changes
 * it, and posts every balance back through updatedata. Matchmaking is a timed chain of Invoke
 * calls. It asks the server for an open match, then either joins it or creates one for a random
 * mini-game, and finally loads that game's scene. Choices that a loaded scene may need are written
 * to PlayerPrefs before SceneManager.LoadScene is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Needs an AudioSource on the same GameObject, which Start pauses and then sets to half volume.
/// Almost every other reference is a public field that Unity serializes, so it is filled from the
/// scene rather than in code.
/// </summary>
public class Home : MonoBehaviour {
    /// <summary>
    /// punti, monete, gemme, cuori and key are both the display and the only in-memory copy of the
    /// balances. Code reads them back with int.Parse before every change, so they must hold plain
    /// integers. They get their first values from getuserdata.
    /// </summary>
    public Text username, monete, level, gemme, cuori, punti, key, key2;
    public Text playtxt, playonlinetxt, trainingtxt, leadertxt, markettxt, setttxt, setuser1txt;
    public Text loadtxt;
    /// <summary>
    /// id, user and pass are read from PlayerPrefs in Start. avat holds the chosen avatar as a
    /// decimal string, and it is parsed with int.Parse into an index of avatararray.
    /// </summary>
    public string user, id, pass, avat;
    public GameObject load;
    public Canvas canvas;
    public GameObject leaderboards, userleader, panelleader, gamelist;
    public float starttime, currtime, waitTime, difftime = 1f, maxSize = 1.2f, growFactor = 0.5f, growFactor2 = 0.2f, speed = .01f;
    public Image bboximg;
	public bool resizebox, resizebox2;
    public Button playb, cancelb;
    public Text suser, semail, suser2, semail2;
    public GameObject settings;
    public string email;
    public Sprite[] avatararray, medalarray;
    public Image avatar;
    public GameObject avatarpanel;
    /// <summary>
    /// avatarcont is the index previewed in the avatar picker and is wrapped by avatarnext and
    /// avatarprev. adscount is loaded from the "ads" PlayerPrefs key, or starts at 0 when that key
    /// is missing.
    /// </summary>
    public int avatarcont, adscount;
	string lang;
    public Sprite ita, eng, spa, ger, fra;
    public GameObject gameuserlist, panelgamelistincorso, panelgamelistfinito, waitgame;
    public Text gametxt;
    public GameObject sudokulvl, trainingpanel;
    public Sprite[] traininglvlarray;
    public string[] trainingtxtarray;
    /// <summary>
    /// Holds one "0" or "1" per training level, split from the '#'-separated last field of the
    /// getuserdata reply. "1" means locked. setlevelstring and updatedata both index it, so it must
    /// be filled before the training panel is used or any balance is posted.
    /// </summary>
    private string[] traininglockarray;
    /// <summary>
    /// Price in keys to unlock each training level, indexed like traininglockarray. setlevelstring
    /// copies it into keybuyn, and unlocktraining reads it back from there.
    /// </summary>
    public int[] trainingunlockarray;
    public Text titletraining, keybuyn;
    public GameObject playtraining, lockedtraining, lockedtrainingpanel;
    public Image trainingimg, gameload;
    /// <summary>
    /// Index of the training level on display. It is clamped to 0..traininglvlarray.Length-1, and
    /// playtraininglvl maps it to a scene.
    /// </summary>
    private int lvln;
    public GameObject sudokumlock, sudokuhlock;
    public GameObject marketpanel, marketcoin, marketgem, marketkey;
    public Image marketcoinb, marketgemb, marketkeyb;
    public Color green, white, red;
    public GameObject addvite;
    /// <summary>
    /// Current frame of the search animation that waitgamefunc cycles through traininglvlarray.
    /// </summary>
    private int contchgimg;
    public Sprite btnblue, btnred, btngreen;
    //ADMOB
    public GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo;
    public GameObject playads;
    //CHIMIC
    public GameObject chimicpanel, smoke, coinchimic, gemchimic, good, skull, infochimic;
    public Sprite[] smokearray;
    /// <summary>
    /// Frame index into smokearray. smokeanim advances it from 0 to 9, then resolves the gamble.
    /// </summary>
    public int smokecont;
    public Text coinchimictxt, gemchimictxt;
    public Button chimicb;
    public Text hardc, mediumc;
    public AudioSource pop, backmusic;
    private AudioSource audio;
    public GameObject nomusic, nosound;
    public int nomusicint, nosoundint;
    public GameObject specialcloud, specialcloud2, specialcloudpanel;
    /// <summary>
    /// Loaded from the "cloudads" PlayerPrefs key, or left at 0 when that key is created.
    /// </summary>
    private int contads;
    public GameObject skipb;
    /// <summary>
    /// Game codes 1 to 8 already skipped during the current search, so skipgame does not draw them
    /// again. It is cleared when a match scene is about to load, or once all eight have been
    /// skipped.
    /// </summary>
    private List<int> skipgamearray = new List<int>();

    public void Awake()
    {
    }

    // Use this for initialization
    void Start () {
        
        // Shows the loading overlay first. Only a successful getuserdata reply calls removeload,
        // so the menu stays covered until balances are known.
        addload();
        GetComponent<AudioSource>().Pause();
        // Clears the training flag that playtraininglvl and playtraincalcoli set to 1 before
        // loading a game scene, so returning to this menu resets it.
        PlayerPrefs.SetInt("training", 0);
        RequestRewardBasedVideo();
        // Keeps the device screen on while this scene runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        id = PlayerPrefs.GetString("id");
        user = PlayerPrefs.GetString("user");
        pass = PlayerPrefs.GetString("pass");
        
		lang = PlayerPrefs.GetString("Lang");
        // Spawns a drifting cloud at once and then every 10 seconds for as long as this component
        // is active.
        InvokeRepeating("createspecialcloud", 0f, 10.0f);
		// Label language comes from the "Lang" key. Any other value, including a missing key,
		// falls through to the English labels.
		if(lang == "Italian"){
            playtxt.text = "GIOCA";
            playonlinetxt.text = "GIOCA ONLINE";
            trainingtxt.text = "ALLENAMENTO";
            markettxt.text = "SHOP";
            leadertxt.text = "Classifica";
            setuser1txt.text = "Nome utente:";
            loadtxt.text = "Caricamento...";
            setttxt.text = "IMPOSTAZIONI";
        }else if(lang == "French"){
            playtxt.text = "JOUER";
            playonlinetxt.text = "JOUER ONLINE";
            trainingtxt.text = "FORMATION";
            markettxt.text = "SHOP";
            leadertxt.text = "Classifie";
            setuser1txt.text = "Username:";
            loadtxt.text = "Chargement...";
            setttxt.text = "PARAMETRES";
        }else if(lang == "Spanish"){
            playtxt.text = "JUGAR";
            playonlinetxt.text = "JUGAR ONLINE";
            trainingtxt.text = "FORMACION";
            markettxt.text = "SHOP";
            leadertxt.text = "clasificacion";
            setuser1txt.text = "Username:";
            loadtxt.text = "Cargando...";
            setttxt.text = "CONFIGURACION";
        }else if(lang == "German"){
            playtxt.text = "PLAY";
            playonlinetxt.text = "PLAY ONLINE";
            trainingtxt.text = "AUSBILDUNG";
            markettxt.text = "SHOP";
            leadertxt.text = "Einstufung";
            setuser1txt.text = "Username:";
            loadtxt.text = "Laden...";
            setttxt.text = "EINSTELLUNGEN";
        }else{
            playtxt.text = "PLAY";
            playonlinetxt.text = "PLAY ONLINE";
            trainingtxt.text = "TRAINING";
            markettxt.text = "SHOP";
            leadertxt.text = "Leader Board";
            setuser1txt.text = "Username:";
            loadtxt.text = "Loading...";
            setttxt.text = "SETTINGS";
        }
        // On first run the key is created as 0 and music starts. nomusicint then keeps its field
        // value, and the block near the end of Start decides the final music state.
        if (PlayerPrefs.HasKey("nomusic"))
        {
            nomusicint = PlayerPrefs.GetInt("nomusic");
        }
        else
        {
            PlayerPrefs.SetInt("nomusic", 0);
            backmusic.Play();
        }
        if (PlayerPrefs.HasKey("nosound"))
        {
            nosoundint = PlayerPrefs.GetInt("nosound");
        }
        else
        {
            PlayerPrefs.SetInt("nosound", 0);
        }
        // With a saved avatar the sprite is shown and the index is re-sent to the server on every
        // start. Without one the picker opens, so the player picks an avatar before anything else.
        if (PlayerPrefs.HasKey("avat"))
        {
            avat = PlayerPrefs.GetString("avat");
            avatar.sprite = avatararray[int.Parse(avat)];
            updateavatar(avat);
        }
        else
        {
            openavatarpage();
        }
        if (PlayerPrefs.HasKey("ads"))
        {
            adscount = PlayerPrefs.GetInt("ads");
            Debug.Log(adscount.ToString());
        }
        else
        {
            PlayerPrefs.SetInt("ads", 0);
        }
        if (PlayerPrefs.HasKey("cloudads"))
        {
            contads = PlayerPrefs.GetInt("cloudads");
        }
        else
        {
            PlayerPrefs.SetInt("cloudads", 0);
        }
        // Removes the keys that trovapartita writes when joining a match, so a new search does not
        // carry over the previous match's data.
        PlayerPrefs.DeleteKey("dati");
        PlayerPrefs.DeleteKey("punteggio1");
        PlayerPrefs.DeleteKey("user1");


        username.text = user;
        // Refreshes balances and both match lists now, and again every 20 seconds.
        InvokeRepeating("loaduserdata", 0f, 20.0f);

        // The leaderboard is requested only once per scene start, and its rows are appended to
        // panelleader.
        string url = "https://game-server.example/BRAINNESS/getclassifica.php";
        WWWForm form = new WWWForm();
        form.AddField("id", PlayerPrefs.GetString("id"));
        WWW www = new WWW(url, form);
        StartCoroutine(getclassifica(www));

        audio = GetComponent<AudioSource>();
        audio.volume = 0.5f;

        // Applies the stored music preference after the AudioSource setup. nomusicint 1 stops
        // backmusic and shows the nomusic marker; any other value plays it.
        if (nomusicint == 1)
        {
            backmusic.Stop();
            nomusic.SetActive(true);
        }
        else
        {
            backmusic.Play();
            nomusic.SetActive(false);
        }
        if (nosoundint == 1)
        {
            nosound.SetActive(true);
        }
        else
        {
            nosound.SetActive(false);
        }
    }

    /// <summary>
    /// Picks a side with Random.Range(0, 2), which returns 0 or 1, and a scale between 1.0 and 2.0
    /// (0.5 to 1.5, plus 0.5). Side 0 spawns specialcloud at x -1000 and side 1 spawns
    /// specialcloud2 at x 1000. The height is an integer from -500 to 499.
    /// </summary>
    void createspecialcloud()
    {
        int side = UnityEngine.Random.Range(0, 2);
        float scale = UnityEngine.Random.Range(0.5f, 1.5f) + 0.5f;
        if (side == 0)
        {
            GameObject cloud = Instantiate(specialcloud);
            // Passing false to SetParent keeps the values set next as local coordinates inside
            // specialcloudpanel.
            cloud.transform.SetParent(specialcloudpanel.transform, false);
            cloud.transform.localPosition = new Vector3(-1000, UnityEngine.Random.Range(-500, 500), 0);
            cloud.transform.localScale = Vector3.one * scale;
        }
        else
        {
            GameObject cloud = Instantiate(specialcloud2);
            cloud.transform.SetParent(specialcloudpanel.transform, false);
            cloud.transform.localPosition = new Vector3(1000, UnityEngine.Random.Range(-500, 500), 0);
            cloud.transform.localScale = Vector3.one * scale;
        }
    }
    /// <summary>
    /// Empties the match list, then fires two requests. getuserdata refreshes the balances, and
    /// getpartitefinite fills in finished matches. The ongoing matches are requested only after the
    /// finished ones arrive, and both kinds of rows are added to panelgamelistincorso.
    /// </summary>
    void loaduserdata()
    {
        foreach (Transform child in panelgamelistincorso.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        string url = "https://game-server.example/BRAINNESS/getuserdata.php";
        Debug.Log("ID " + PlayerPrefs.GetString("id"));
        WWWForm form = new WWWForm();
        form.AddField("id", PlayerPrefs.GetString("id"));
        form.AddField("pass", PlayerPrefs.GetString("pass"));
        WWW www = new WWW(url, form);
        string url2 = "https://game-server.example/BRAINNESS/getpartitefinite.php";
        WWWForm form2 = new WWWForm();
        form2.AddField("id", PlayerPrefs.GetString("id"));
        WWW www2 = new WWW(url2, form2);
        StartCoroutine(getpartitefinite(www2));
        StartCoroutine(getuserdata(www));
    }

    /// <summary>
    /// Each record is "name,avatar,?,score", separated by ';'. Only the first player is known, so
    /// every opponent column shows "--".
    /// </summary>
    IEnumerator getpartiteincorso(WWW www)
    {
        yield return www;

        Debug.Log("GET PARTITE IN CORSO" + www.text);
        if (www.text != "ERR")
        {
            string[] splittedn = www.text.Split(';');
            // Stops one short because the reply ends with ';'. For example, "A,3,x,120;B,5,x,80;"
            // splits into three parts, the last one empty, which gives two rows.
            for (int i = 0; i < splittedn.Length - 1; i++)
            {
                string[] splitted = splittedn[i].Split(',');

                GameObject gl = Instantiate(gameuserlist);
                gl.transform.SetParent(panelgamelistincorso.transform, false);
                Component[] texts1 = gl.GetComponentsInChildren<Text>();

                foreach (Text t in texts1)
                {
                    if (t.name == "User1")
                    {
                        t.text = splitted[0];
                    }
                    else if (t.name == "User2")
                    {
                        t.text = "--";
                    }
                    else if (t.name == "Puntiuser1")
                    {
                        t.text = splitted[3];
                    }
                    else if (t.name == "Puntiuser2")
                    {
                        t.text = "--";
                    }
                    else if (t.name == "puntip")
                    {
                        t.text = "--";
                    }
                    else if (t.name == "coinp")
                    {
                        t.text = "--";
                    }
                }
                Component[] images1 = gl.GetComponentsInChildren<Image>();

                foreach (Image i2 in images1)
                {
                    if (i2.name == "avatimg1")
                    {
                        // When the row belongs to this player, the locally saved avat is shown
                        // instead of the avatar index in the record.
                        if (splitted[0] == user)
                        {
                            i2.sprite = avatararray[int.Parse(avat)];
                        }
                        else
                        {
                            i2.sprite = avatararray[int.Parse(splitted[1])];
                        }
                    }

                }
            }
        }

    }
    /// <summary>
    /// Each finished-match record uses fields 0, 1 and 3 for the first player's name, avatar index
    /// and score. Fields 5, 6 and 8 hold the same for the second player, and field 10 holds the
    /// winner's id. Rows are green when field 10 equals this player's id, and red otherwise.
    /// </summary>
    IEnumerator getpartitefinite(WWW www)
    {
        yield return www;

        Debug.Log("GET PARTITE FINITE" + www.text);
        if (www.text != "ERR")
        {
            string[] splittedn = www.text.Split(';');
            for (int i = 0; i < splittedn.Length - 1; i++)
            {
                string[] splitted = splittedn[i].Split(',');

                GameObject gl = Instantiate(gameuserlist);
                gl.transform.SetParent(panelgamelistincorso.transform, false);
                Component[] texts1 = gl.GetComponentsInChildren<Text>();
                // GetComponentInChildren checks the row object itself before its children, so this
                // colours the first Image found, normally the row background.
                if (id == splitted[10])
                {
                    gl.GetComponentInChildren<Image>().sprite = btngreen;
                }
                else
                {
                    gl.GetComponentInChildren<Image>().sprite = btnred;
                }
                foreach (Text t in texts1)
                {
                    if (t.name == "User1")
                    {
                        t.text = splitted[0];
                    }
                    else if (t.name == "User2")
                    {
                        t.text = splitted[5];
                    }
                    else if (t.name == "Puntiuser1")
                    {
                        t.text = splitted[3];
                    }
                    else if (t.name == "Puntiuser2")
                    {
                        t.text = splitted[8];
                    }
                    else if (t.name == "puntip")
                    {
                        // The point and coin labels are fixed: +30 and +50 for a win, -10 and 0
                        // for a loss. They are not read from the record.
                        if (id == splitted[10])
                        {
                            t.text = "+30";
                        }
                        else
                        {
                            t.text = "-10";
                        }
                    }
                    else if (t.name == "coinp")
                    {
                        if (id == splitted[10])
                        {
                            t.text = "+50";
                        }
                        else
                        {
                            t.text = "0";
                        }
                    }
                }
                Component[] images1 = gl.GetComponentsInChildren<Image>();

                foreach (Image i2 in images1)
                {
                    if (i2.name == "avatimg1")
                    {
                        if (splitted[0] == user)
                        {
                            i2.sprite = avatararray[int.Parse(avat)];
                        }
                        else
                        {
                            i2.sprite = avatararray[int.Parse(splitted[1])];
                        }
                    }
                    else if (i2.name == "avatimg2")
                    {
                        if (splitted[5] == user)
                        {
                            i2.sprite = avatararray[int.Parse(avat)];
                        }
                        else
                        {
                            i2.sprite = avatararray[int.Parse(splitted[6])];
                        }
                    }

                }
            }
        }
        // Requested only after the finished matches are listed, so ongoing rows are added after
        // them. The request is made even when the finished-match reply was "ERR".
        string url2 = "https://game-server.example/BRAINNESS/getpartiteincorso.php";
        WWWForm form2 = new WWWForm();
        form2.AddField("id", PlayerPrefs.GetString("id"));
        WWW www2 = new WWW(url2, form2);
        StartCoroutine(getpartiteincorso(www2));
    }

    /// <summary>
    /// Expects "OK,email,punti,monete,gemme,cuori,keys,locks", where locks is '#'-separated. Any
    /// reply whose first field is not "OK" sends the player back to the Login scene.
    /// </summary>
    IEnumerator getuserdata(WWW www)
    {
        // Wait until the download is done
        yield return www;

        Debug.Log(www.text);
        string[] splitted = www.text.Split(',');
        if (splitted[0] == "OK")
        {
            email = splitted[1];
            punti.text = splitted[2];
            monete.text = splitted[3];
            gemme.text = splitted[4];
            cuori.text = splitted[5];
            key.text = splitted[6];
            traininglockarray = splitted[7].Split('#');
            // Level is integer division of points by 1000, plus one. For example, 2500 points
            // gives 2 + 1 = 3, and 999 gives 1.
            level.text = (int.Parse(punti.text) / 1000 + 1).ToString();
            // Copies four balances into PlayerPrefs. The key count is kept only in the key label.
            PlayerPrefs.SetString("punti", splitted[2]);
            PlayerPrefs.SetString("monete", splitted[3]);
            PlayerPrefs.SetString("gemme", splitted[4]);
            PlayerPrefs.SetString("cuori", splitted[5]);
            removeload();
            
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            SceneManager.LoadScene("Login");
        }
    }
    /// <summary>
    /// Waits 0.01 seconds per step while counting perc2 up from 0 until it passes perc. For perc 50
    /// that is 51 steps, about half a second.
    /// </summary>
    IEnumerator Filllvl(float perc)
    {
        float perc2 = 0;
        do
        {
            yield return new WaitForSeconds(0.01f);
            
            perc2++;
        }
        while (perc2 <= perc);
    }
    /// <summary>
    /// Each leaderboard record is "name,points,avatar", separated by ';'. Rows are created in reply
    /// order, so the server's order decides the ranks. The displayed rank i starts at 1.
    /// </summary>
    IEnumerator getclassifica(WWW www)
    {
        // Wait until the download is done
        yield return www;

        Debug.Log("CLASSIFICA " + www.text);
        if (www.text != "ERR")
        {
            string[] splitted1 = www.text.Split(';');
            int i = 1;
            for (int it = 0; it < splitted1.Length - 1; it++)
            {
                string[] splitted = splitted1[it].Split(',');
                Debug.Log(splitted[0] + " - " + splitted[1] + " - " + splitted[2]);
                GameObject gl = Instantiate(userleader);
                gl.transform.SetParent(panelleader.transform, false);
                Component[] texts = gl.GetComponentsInChildren<Text>();
                Image[] images = gl.GetComponentsInChildren<Image>();
                // An empty avatar field leaves both the avatar and the medal images as they are in
                // the userleader prefab.
                if (splitted[2] != string.Empty)
                {
                    foreach (Image c in images)
                    {

                        if (c.name == "img")
                        {
                            c.sprite = avatararray[int.Parse(splitted[2])];
                        }
                        if (c.name == "medal")
                        {
                            // Only the first three rows get medals 0, 1 and 2. Later rows keep the
                            // prefab's sprite.
                            if (it == 0)
                            {
                                c.sprite = medalarray[0];
                            }
                            else if (it == 1)
                            {
                                c.sprite = medalarray[1];
                            }
                            else if (it == 2)
                            {
                                c.sprite = medalarray[2];
                            }

                        }
                    }
                }
                foreach (Text c in texts)
                {
                    Debug.Log("COLOR " + c.name);
                    
                    if (c.name == "user")
                    {
                        c.text = splitted[0];
                    }
                    else if (c.name == "punti")
                    {
                        c.text = splitted[1];
                    }
                    else if (c.name == "pos")
                    {
                        c.text = "#" + i.ToString();
                    }
                    else if (c.name == "startxt")
                    {
                        // Stars use the same formula as the player's level. For example, 12345
                        // points gives 12 + 1 = 13.
                        int startw = int.Parse(splitted[1]) / 1000 + 1;
                        c.text = startw.ToString();
                    }
                }
                    
                i++;
            }
        }
        else
        {
            // An "ERR" leaderboard reply also returns to the Login scene.
            Debug.Log("WWW Error: " + www.error);
            SceneManager.LoadScene("Login");
        }
        

    }
    /// <summary>
    /// Once this callback runs, "updateuser" is invoked every 10 seconds, starting after a first
    /// 10-second delay.
    /// </summary>
    public void OnConnectedToMaster()
    {
        InvokeRepeating("updateuser", 10.0f, 10.0f);
    }

   
	
	/// <summary>
	/// Starts the preview at the saved avatar if there is one. Otherwise avatarcont keeps whatever
	/// value it already had.
	/// </summary>
	public void openavatarpage(){
		if (nosoundint!=1) {
			pop.Play ();
		}
		avatarpanel.SetActive(true);
        if (PlayerPrefs.HasKey("avat"))
        {
            avat = PlayerPrefs.GetString("avat");
            avatarcont = int.Parse(avat);
        }
        avatar.sprite = avatararray[avatarcont];
    }
	/// <summary>
	/// Wraps forward. With 10 avatars, index 9 goes to 0.
	/// </summary>
	public void avatarnext(){
        if (avatarcont + 1 < avatararray.Length)
        {
            avatarcont++;
        }
        else
        {
            avatarcont = 0;
        }
        avatar.sprite = avatararray[avatarcont];
    }
	/// <summary>
	/// Wraps backward. With 10 avatars, index 0 goes to 9.
	/// </summary>
	public void avatarprev(){
        if (avatarcont - 1 >= 0)
        {
            avatarcont--;
        }
        else
        {
            avatarcont = avatararray.Length-1;
        }
        avatar.sprite = avatararray[avatarcont];
    }
	/// <summary>
	/// Saves the previewed index locally, closes the picker and sends the index to the server.
	/// </summary>
	public void avatarsave(){
		if (nosoundint!=1) {
			pop.Play ();
		}
    PlayerPrefs.SetString("avat", avatarcont.ToString());
        
        avatarpanel.SetActive(false);
        updateavatar(avatarcont.ToString());
	}

    /// <summary>
    /// Selects an avatar directly by index, for example from a grid. Nothing is saved until
    /// avatarsave runs.
    /// </summary>
    public void setavatar(int num)
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        avatar.sprite = avatararray[num];
        avatarcont = num;
    }

    /// <summary>
    /// Posts the player id and avatar index. updateuseravatar only logs the reply, so a failure
    /// changes nothing locally.
    /// </summary>
    public void updateavatar(string avatnum)
    {
        string url2 = "https://game-server.example/BRAINNESS/updateuseravatar.php";
        WWWForm form2 = new WWWForm();
        form2.AddField("id", id);
        form2.AddField("avatar", avatnum);
        WWW www2 = new WWW(url2, form2);
        StartCoroutine(updateuseravatar(www2));
    }
    IEnumerator updateuseravatar(WWW www)
    {
        // Wait until the download is done
        yield return www;
        Debug.Log(www.text);
        if (www.text == "OK")
        {
            Debug.Log(www.text);

        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }

    /// <summary>
    /// Cancels all four pending invokes, so no server query or scene load happens after the player
    /// backs out. It then adds one to cuori, stores it and posts every balance.
    /// </summary>
    public void cancelPlay()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        waitgame.SetActive(false);
        CancelInvoke("waitstart");
        CancelInvoke("waitstart2");
        CancelInvoke("waitgamefunc");
        CancelInvoke("playgame");
        cuori.text = (int.Parse(cuori.text) + 1).ToString();
        PlayerPrefs.SetString("cuori", cuori.text);
        updatedata();
    }

	/// <summary>
	/// The skip button appears only when monete is strictly above 50, and it stays disabled until
	/// playgame runs. The search animation ticks every 0.5 seconds, and the server is asked for a
	/// match after 5 seconds.
	/// </summary>
	public void PlayClick(){
		if (nosoundint != 1) {
			pop.Play();
		}
        cancelb.interactable = true;
        if (int.Parse(monete.text) > 50)
        {
            skipb.SetActive(true);
            skipb.GetComponent<Button>().interactable = false;
        }
        else
        {
            skipb.SetActive(false);
        }
        waitgame.SetActive(true);
        gametxt.text = "Searching...";
        InvokeRepeating("waitgamefunc", 0f, 0.5f);
        Invoke("playgame", 5.0f);
    }
    /// <summary>
    /// From here on the search can no longer be cancelled, but the chosen game can be skipped. The
    /// request sends the id, name, avatar and current level label.
    /// </summary>
    public void playgame()
    {
        CancelInvoke("waitgamefunc");
        cancelb.interactable = false;
        skipb.GetComponent<Button>().interactable = true;
        string url = "https://game-server.example/BRAINNESS/trovapartita.php";
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        form.AddField("user", user);
        form.AddField("avatar", avat);
        form.AddField("level", level.text);
        WWW www = new WWW(url, form);
        StartCoroutine(trovapartita(www));
    }
    /// <summary>
    /// Shows the current frame and then advances it, wrapping to 0 after the last sprite in
    /// traininglvlarray.
    /// </summary>
    public void waitgamefunc()
    {
        gameload.sprite = traininglvlarray[contchgimg];
        if (contchgimg + 1 == traininglvlarray.Length)
        {
            contchgimg = 0;
        }
        else
        {
            contchgimg++;
        }
    }
    /// <summary>
    /// A reply of "OK,NESSUNAPARTITA" means there is no open match, so a random game is chosen and
    /// created later. Any other "OK" reply is a match to join: field 1 is its id, 2 a user, 4 the
    /// game name, 5 and 6 data for the keys "dati" and "punteggio1".
    /// </summary>
    IEnumerator trovapartita(WWW www)
    {
        yield return www;
        string[] splitted = www.text.Split(',');
        if (splitted[0] == "OK")
        {
            Debug.Log(www.text);
            if (splitted[1] == "NESSUNAPARTITA")
            {
                // Random.Range(1, 9) yields 1 to 8. Each value maps to a game name and to
                // traininglvlarray index value minus one.
                int type = UnityEngine.Random.Range(1, 9);
                Debug.Log("TYPE" + type);
                if (type == 1)
                {
                    gametxt.text = "MATH";
                    gameload.sprite = traininglvlarray[0];
                }
                else if (type == 2)
                {
                    gametxt.text = "MATH REVERSE";
                    gameload.sprite = traininglvlarray[1];
                }
                else if (type == 3)
                {
                    gametxt.text = "SUM ME UP";
                    gameload.sprite = traininglvlarray[2];
                }
                else if (type == 4)
                {
                    gametxt.text = "SUBTRACT ME DOWN";
                    gameload.sprite = traininglvlarray[3];
                }
                else if (type == 5)
                {
                    gametxt.text = "BIG PIECE";
                    gameload.sprite = traininglvlarray[4];
                }
                else if (type == 6)
                {
                    gametxt.text = "LITTLE PIECE";
                    gameload.sprite = traininglvlarray[5];
                }
                else if (type == 7)
                {
                    gametxt.text = "COLORS";
                    gameload.sprite = traininglvlarray[6];
                }
                else if (type == 8)
                {
                    gametxt.text = "MEMORY";
                    gameload.sprite = traininglvlarray[7];
                }
                // Waits 3 seconds so the player sees the chosen game and can skip it before the
                // match is created.
                Invoke("waitstart2", 3.0f);
            }
            else
            {
                // The joined game's name must equal one of the eight names exactly. Otherwise the
                // sprite stays unchanged and waitstart loads no scene.
                gametxt.text = splitted[4];
                if (gametxt.text == "MATH")
                {
                    gameload.sprite = traininglvlarray[0];
                }
                else if (gametxt.text == "MATH REVERSE")
                {
                    gameload.sprite = traininglvlarray[1];
                }
                else if (gametxt.text == "SUM ME UP")
                {
                    gameload.sprite = traininglvlarray[2];
                }
                else if (gametxt.text == "SUBTRACT ME DOWN")
                {
                    gameload.sprite = traininglvlarray[3];
                }
                else if (gametxt.text == "BIG PIECE")
                {
                    gameload.sprite = traininglvlarray[4];
                }
                else if (gametxt.text == "LITTLE PIECE")
                {
                    gameload.sprite = traininglvlarray[5];
                }
                else if (gametxt.text == "COLORS")
                {
                    gameload.sprite = traininglvlarray[6];
                }
                else if (gametxt.text == "MEMORY")
                {
                    gameload.sprite = traininglvlarray[7];
                }
                // "server" is stored as "0" when joining an existing match, while creapartita
                // stores "1" for a match this client created.
                Invoke("waitstart", 3.0f);
                PlayerPrefs.SetString("idpartita", splitted[1]);
                PlayerPrefs.SetString("user1", splitted[2]);
                PlayerPrefs.SetString("server", "0");
                PlayerPrefs.SetString("dati", splitted[5]);
                PlayerPrefs.SetString("punteggio1", splitted[6]);
            }


        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            waitgame.SetActive(false);
        }
    }
    /// <summary>
    /// Maps the game name on screen to its scene. The same eight pairs appear in creapartita and,
    /// by index, in playtraininglvl.
    /// </summary>
    public void waitstart()
    {
        skipgamearray.Clear();
        skipb.GetComponent<Button>().interactable = false;
        if (gametxt.text == "MATH")
        {
            SceneManager.LoadScene("GameSum");
        }
        else if (gametxt.text == "MATH REVERSE")
        {
            SceneManager.LoadScene("GameSum2");
        }
        else if (gametxt.text == "SUM ME UP")
        {
            SceneManager.LoadScene("GameSumNumber");
        }
        else if (gametxt.text == "SUBTRACT ME DOWN")
        {
            SceneManager.LoadScene("GameMinNumber");
        }
        else if (gametxt.text == "BIG PIECE")
        {
            SceneManager.LoadScene("GameMaxNumber");
        }
        else if (gametxt.text == "LITTLE PIECE")
        {
            SceneManager.LoadScene("GameMinNumber2");
        }
        else if (gametxt.text == "COLORS")
        {
            SceneManager.LoadScene("GameColor");
        }
        else if (gametxt.text == "MEMORY")
        {
            SceneManager.LoadScene("GameMemory");
        }
    }
    /// <summary>
    /// Creates a new match for the game on screen. If gametxt matches none of the eight names, no
    /// "gioco" field is sent.
    /// </summary>
    public void waitstart2()
    {
        skipgamearray.Clear();
        skipb.GetComponent<Button>().interactable = false;
        string url = "https://game-server.example/BRAINNESS/creapartita.php";
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        form.AddField("user", user);
        form.AddField("avatar", avat);
        form.AddField("level", level.text);
        if (gametxt.text == "MATH")
        {
            form.AddField("gioco", "MATH");
        }
        else if (gametxt.text == "MATH REVERSE")
        {
            form.AddField("gioco", "MATH REVERSE");
        }
        else if (gametxt.text == "SUM ME UP")
        {
            form.AddField("gioco", "SUM ME UP");
        }
        else if (gametxt.text == "SUBTRACT ME DOWN")
        {
            form.AddField("gioco", "SUBTRACT ME DOWN");
        }
        else if (gametxt.text == "BIG PIECE")
        {
            form.AddField("gioco", "BIG PIECE");
        }
        else if (gametxt.text == "LITTLE PIECE")
        {
            form.AddField("gioco", "LITTLE PIECE");
        }
        else if (gametxt.text == "COLORS")
        {
            form.AddField("gioco", "COLORS");
        }
        else if (gametxt.text == "MEMORY")
        {
            form.AddField("gioco", "MEMORY");
        }
        WWW www = new WWW(url, form);
        // The game name is captured now, so the scene loaded after the reply matches the game that
        // was posted.
        StartCoroutine(creapartita(www, gametxt.text));
    }
    /// <summary>
    /// Replaces the chosen game with a different one. The current game's code is recorded in
    /// skipgamearray, and a new code is drawn until it is not in that list.
    /// </summary>
    public void skipgame()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        CancelInvoke("waitstart");
        CancelInvoke("waitstart2");
        PlayerPrefs.DeleteKey("dati");
        // 50 monete are taken only when the balance allows it. The skip itself goes ahead either
        // way.
        if (int.Parse(monete.text) - 50 >= 0)
        {
            monete.text = (int.Parse(monete.text) - 50).ToString();
            updatedata();
        }
        if (gametxt.text == "MATH")
        {
            skipgamearray.Add(1);
        }
        else if (gametxt.text == "MATH REVERSE")
        {
            skipgamearray.Add(2);
        }
        else if (gametxt.text == "SUM ME UP")
        {
            skipgamearray.Add(3);
        }
        else if (gametxt.text == "SUBTRACT ME DOWN")
        {
            skipgamearray.Add(4);
        }
        else if (gametxt.text == "BIG PIECE")
        {
            skipgamearray.Add(5);
        }
        else if (gametxt.text == "LITTLE PIECE")
        {
            skipgamearray.Add(6);
        }
        else if (gametxt.text == "COLORS")
        {
            skipgamearray.Add(7);
        }
        else if (gametxt.text == "MEMORY")
        {
            skipgamearray.Add(8);
        }
        // Clearing after eight skips lets the draw below end, because with all eight codes
        // excluded no value could pass. For example, after skipping codes 1 and 7, draws repeat
        // until something else comes up.
        if (skipgamearray.Count == 8)
        {
            skipgamearray.Clear();
        }
        int type;
        do
        {
            type = UnityEngine.Random.Range(1, 9);
            Debug.Log("TYPE" + type);
        } while (skipgamearray.Contains(type));
        if (type == 1)
        {
            gametxt.text = "MATH";
            gameload.sprite = traininglvlarray[0];
        }
        else if (type == 2)
        {
            gametxt.text = "MATH REVERSE";
            gameload.sprite = traininglvlarray[1];
        }
        else if (type == 3)
        {
            gametxt.text = "SUM ME UP";
            gameload.sprite = traininglvlarray[2];
        }
        else if (type == 4)
        {
            gametxt.text = "SUBTRACT ME DOWN";
            gameload.sprite = traininglvlarray[3];
        }
        else if (type == 5)
        {
            gametxt.text = "BIG PIECE";
            gameload.sprite = traininglvlarray[4];
        }
        else if (type == 6)
        {
            gametxt.text = "LITTLE PIECE";
            gameload.sprite = traininglvlarray[5];
        }
        else if (type == 7)
        {
            gametxt.text = "COLORS";
            gameload.sprite = traininglvlarray[6];
        }
        else if (type == 8)
        {
            gametxt.text = "MEMORY";
            gameload.sprite = traininglvlarray[7];
        }
        // The earlier waitstart and waitstart2 calls were cancelled above, so only this new
        // creation is pending.
        Invoke("waitstart2", 3.0f);
        // Hides the skip button once monete can no longer pay for another skip.
        if (int.Parse(monete.text) < 50)
        {
            skipb.SetActive(false);
        }
    }

    /// <summary>
    /// On "OK" it stores the new match id and server flag "1", then loads the scene for the game
    /// name captured in waitstart2. A failed reply just closes the waiting panel.
    /// </summary>
    IEnumerator creapartita(WWW www, string type)
    {
        yield return www;
        string[] splitted = www.text.Split(',');
        if (splitted[0] == "OK")
        {
            Debug.Log(www.text);
            PlayerPrefs.SetString("idpartita", splitted[1]);
            PlayerPrefs.SetString("server", "1");
            skipgamearray.Clear();
            skipb.GetComponent<Button>().interactable = false;
            if (type == "MATH")
            {
                SceneManager.LoadScene("GameSum");
            }
            else if (type == "MATH REVERSE")
            {
                SceneManager.LoadScene("GameSum2");
            }
            else if (type == "SUM ME UP")
            {
                SceneManager.LoadScene("GameSumNumber");
            }
            else if (type == "SUBTRACT ME DOWN")
            {
                SceneManager.LoadScene("GameMinNumber");
            }
            else if (type == "BIG PIECE")
            {
                SceneManager.LoadScene("GameMaxNumber");
            }
            else if (type == "LITTLE PIECE")
            {
                SceneManager.LoadScene("GameMinNumber2");
            }
            else if (type == "COLORS")
            {
                SceneManager.LoadScene("GameColor");
            }
            else if (type == "MEMORY")
            {
                SceneManager.LoadScene("GameMemory");
            }

        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            waitgame.SetActive(false);
        }
    }

    /// <summary>
    /// Posts every balance label together with the training locks. traininglockarray must already
    /// be filled by getuserdata and hold at least one entry.
    /// </summary>
    public void updatedata()
    {
        string url2 = "https://game-server.example/BRAINNESS/updateuserdata.php";
        WWWForm form2 = new WWWForm();
        form2.AddField("id", id);
        form2.AddField("punti", punti.text);
        form2.AddField("monete", monete.text);
        form2.AddField("gemme", gemme.text);
        form2.AddField("cuori", cuori.text);
        form2.AddField("chiavi", key.text);
        string lockt = null;
        for (int it = 0; it < traininglockarray.Length; it++)
        {
            lockt = lockt + traininglockarray[it] + "#";
        }
        // Drops the trailing '#' added by the loop above. For example, ["0","1","1"] builds
        // "0#1#1#" and sends "0#1#1".
        form2.AddField("locked", lockt.Substring(0, lockt.Length - 1));
        WWW www2 = new WWW(url2, form2);
        StartCoroutine(updateuserdata(www2));
    }
    
    /// <summary>
    /// Any reply other than "OK" sends the player to the Login scene.
    /// </summary>
    IEnumerator updateuserdata(WWW www)
    {
        // Wait until the download is done
        yield return www;
        Debug.Log(www.text);
        if (www.text == "OK")
        {
            Debug.Log(www.text);

        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            SceneManager.LoadScene("Login");
        }
    }


    public void addload()
    {
        this.load.SetActive(true);
    }
    public void removeload()
    {
        this.load.SetActive(false);
    }
    /// <summary>
    /// Hides every overlay panel, leaving the bare menu.
    /// </summary>
    public void home()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        chimicpanel.SetActive(false);
        marketpanel.SetActive(false);
        marketcoin.SetActive(false);
        marketgem.SetActive(false);
        marketkey.SetActive(false);
        leaderboards.SetActive(false);
        settings.SetActive(false);
    }
    /// <summary>
    /// Shows the leaderboard and hides every other overlay, so only one panel is open.
    /// </summary>
    public void leaderboardclick()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        chimicpanel.SetActive(false);
        marketpanel.SetActive(false);
        marketcoin.SetActive(false);
        marketgem.SetActive(false);
        marketkey.SetActive(false);
        settings.SetActive(false);
        leaderboards.SetActive(true);
    }
    public void removeleaderboard()
    {
        this.leaderboards.SetActive(false);
    }

    /// <summary>
    /// Stores monete in PlayerPrefs, posts every balance, then reports the daily prize to the
    /// server. The new amount comes from whatever monete.text already holds.
    /// </summary>
    public void prizewin(string prize)
    {
        PlayerPrefs.SetString("monete", monete.text);
        updatedata();
        string url = "https://game-server.example/BRAINNESS/updatedaily.php";
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        WWW www = new WWW(url, form);
        StartCoroutine(updatedaily(www));
    }

    /// <summary>
    /// Any reply other than "OK" sends the player to the Login scene.
    /// </summary>
    IEnumerator updatedaily(WWW www2)
    {
        // Wait until the download is done
        yield return www2;
        Debug.Log(www2.text);
        if (www2.text == "OK")
        {
            Debug.Log(www2.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www2.error);
            SceneManager.LoadScene("Login");
        }
    }

    /// <summary>
    /// Medium unlocks after 5 easy games and hard after 10 medium games. The counts come from
    /// PlayerPrefs and default to 0. The locals easyc and mediumc shadow the Text field mediumc, so
    /// this.mediumc and this.hardc are the labels.
    /// </summary>
    public void Sudoku()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        sudokulvl.SetActive(true);
        int easyc = 0;
        int mediumc = 0;
        if (PlayerPrefs.HasKey("easycount"))
        {
            easyc = PlayerPrefs.GetInt("easycount");
        }
        if (PlayerPrefs.HasKey("mediumcount"))
        {
            mediumc = PlayerPrefs.GetInt("mediumcount");
        }
        if (easyc >= 5)
        {
            this.mediumc.text = string.Empty;
            sudokumlock.SetActive(false);
        }
        else
        {
            // Shows how many more easy games are needed. For example, easycount 3 gives "-2".
            this.mediumc.text = "-" + (5 - easyc).ToString();
            sudokumlock.SetActive(true);
        }
        if (mediumc >= 10)
        {
            this.hardc.text = string.Empty;
            sudokuhlock.SetActive(false);
        }
        else
        {
            // Shows how many more medium games are needed. For example, mediumcount 4 gives "-6".
            this.hardc.text = "-" + (10 - mediumc).ToString();
            sudokuhlock.SetActive(true);
        }
    }
    public void closesudokulvl()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        sudokulvl.SetActive(false);
    }
    /// <summary>
    /// Records the chosen difficulty under "sudokulvl", then loads the Sudoku scene.
    /// </summary>
    public void Sudokueasy()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        PlayerPrefs.SetString("sudokulvl", "easy");
        SceneManager.LoadScene("Sudoku");
    }
    public void Sudokumedium()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        PlayerPrefs.SetString("sudokulvl", "medium");
        SceneManager.LoadScene("Sudoku");
    }
    public void Sudokuhard()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        PlayerPrefs.SetString("sudokulvl", "hard");
        SceneManager.LoadScene("Sudoku");
    }

    /// <summary>
    /// Opens settings alone and fills the current name and email. email is set by getuserdata, so
    /// it is empty until the first successful refresh.
    /// </summary>
    public void opensetting()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        chimicpanel.SetActive(false);
        marketpanel.SetActive(false);
        marketcoin.SetActive(false);
        marketgem.SetActive(false);
        marketkey.SetActive(false);
        leaderboards.SetActive(false);
        settings.SetActive(true);
        Debug.Log(user + " " + email);
        suser.text = user;
        semail.text = email;
    }
    public void closesetting()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        settings.SetActive(false);
    }
    /// <summary>
    /// A non-empty new-value field wins over the current one. The name is always upper-cased, so
    /// "abc" is sent and later saved as "ABC".
    /// </summary>
    public void savesetting()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        string url3 = "https://game-server.example/BRAINNESS/updateusersett.php";

        WWWForm form3 = new WWWForm();
        Debug.Log(suser.text + " - " + suser2.text + " - " + semail.text + " - " + semail2.text);
        form3.AddField("id", id);
        string userresult = string.Empty;
        if (suser2.text != string.Empty)
        {
            form3.AddField("user", suser2.text.ToUpper());
            userresult = suser2.text.ToUpper();
        }
        else
        {
            form3.AddField("user", suser.text.ToUpper());
            userresult = suser.text.ToUpper();
        }
        if (semail2.text != string.Empty)
        {
            form3.AddField("email", semail2.text);
        }
        else
        {
            form3.AddField("email", semail.text);
        }
        WWW www3 = new WWW(url3, form3);
        StartCoroutine(updateuserdatainfo(www3, userresult));
    }
    /// <summary>
    /// The user parameter shadows the field. On "OK" both PlayerPrefs and the header label take the
    /// upper-cased name. Either way the settings panel closes.
    /// </summary>
    IEnumerator updateuserdatainfo(WWW www2, string user)
    {
        // Wait until the download is done
        yield return www2;
        Debug.Log(www2.text);
        if (www2.text == "OK")
        {
            PlayerPrefs.SetString("user", user);
            username.text = user;
            Debug.Log(www2.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www2.error);
        }
        settings.SetActive(false);
    }
    public void closeapp()
    {
        Application.Quit();
    }
    public void closetutorial()
    {
        // Stores "OK" under the "tutorial" PlayerPrefs key.
        PlayerPrefs.SetString("tutorial", "OK");
    }


    //ALLENAMENTO
    public void opentrainingpanel()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        // Every time the panel opens it resets to the first level and mirrors the key count into
        // key2.
        trainingpanel.SetActive(true);
        addvite.SetActive(false);
        lvln = 0;
        key2.text = key.text;
        setlevelstring();

    }
    public void closetrainingpanel()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        trainingpanel.SetActive(false);
    }
    public void nexttraining()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        // Clamps at the last level instead of wrapping, unlike the avatar picker.
        if ((lvln + 1) <= (traininglvlarray.Length - 1))
        {
            lvln = lvln + 1;
        }
        else
        {
            lvln = (traininglvlarray.Length - 1);
        }
        setlevelstring();
    }
    public void prevtraining()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        if ((lvln - 1) >= 0)
        {
            lvln = lvln - 1;
        }
        else
        {
            lvln = 0;
        }
        setlevelstring();
    }
    /// <summary>
    /// Shows the title, image and key price for level lvln, then toggles the play and locked panels
    /// from traininglockarray.
    /// </summary>
    private void setlevelstring()
    {
        titletraining.text = trainingtxtarray[lvln];
        trainingimg.sprite = traininglvlarray[lvln];
        keybuyn.text = trainingunlockarray[lvln].ToString();
        // Values other than "1" and "0" leave both panels as they were.
        if (traininglockarray[lvln] == "1")
        {
            playtraining.SetActive(false);
            lockedtrainingpanel.SetActive(true);
            lockedtraining.SetActive(true);
        }
        else if (traininglockarray[lvln] == "0")
        {
            playtraining.SetActive(true);
            lockedtrainingpanel.SetActive(false);
            lockedtraining.SetActive(false);
        }
    }
    /// <summary>
    /// Sets the training flag that Start clears, then loads the scene for lvln. Indexes 0 to 7
    /// follow the same order as the online game codes 1 to 8.
    /// </summary>
    public void playtraininglvl()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        PlayerPrefs.SetInt("training", 1); 
        if (lvln == 0)
        {
            SceneManager.LoadScene("GameSum");
        }
        else if (lvln == 1)
        {
            SceneManager.LoadScene("GameSum2");
        }
        else if (lvln == 2)
        {
            SceneManager.LoadScene("GameSumNumber");
        }
        else if (lvln == 3)
        {
            SceneManager.LoadScene("GameMinNumber");
        }
        else if (lvln == 4)
        {
            SceneManager.LoadScene("GameMaxNumber");
        }
        else if (lvln == 5)
        {
            SceneManager.LoadScene("GameMinNumber2");
        }
        else if (lvln == 6)
        {
            SceneManager.LoadScene("GameColor");
        }
        else if (lvln == 7)
        {
            SceneManager.LoadScene("GameMemory");
        }
    }
    /// <summary>
    /// The price is read back from the keybuyn label set by setlevelstring. For example, 12 keys
    /// and a price of 5 leave 7, and the level is then marked "0" and posted.
    /// </summary>
    public void unlocktraining()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        if (int.Parse(key.text) >= int.Parse(keybuyn.text))
        {
            key.text = (int.Parse(key.text) - int.Parse(keybuyn.text)).ToString();
            key2.text = key.text;
            traininglockarray[lvln] = "0";
            updatedata();
            playtraining.SetActive(true);
            lockedtrainingpanel.SetActive(false);
            lockedtraining.SetActive(false);
        }
        else
        {
            // Without enough keys the key shop opens, and that also closes the training panel.
            keymarket();
            Debug.Log("Unlock Failed!");
        }
    }
    //FINE ALLENAMENTO

    public void showgamelist()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        gamelist.SetActive(true);
    }
    public void closegamelist()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        gamelist.SetActive(false);
    }
    public void closemarket()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        marketpanel.SetActive(false);
    }
    /// <summary>
    /// Opens the shop on one tab, hides the other overlays, and highlights that tab's button in
    /// green while the other two turn white.
    /// </summary>
    public void coinmarket()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        chimicpanel.SetActive(false);
        leaderboards.SetActive(false);
        settings.SetActive(false);
        marketpanel.SetActive(true);
        marketcoin.SetActive(true);
        marketgem.SetActive(false);
        marketkey.SetActive(false);
        marketcoinb.color = green;
        marketgemb.color = white;
        marketkeyb.color = white;
    }
    public void gemmarket()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        chimicpanel.SetActive(false);
        leaderboards.SetActive(false);
        settings.SetActive(false);
        marketpanel.SetActive(true);
        marketcoin.SetActive(false);
        marketgem.SetActive(true);
        marketkey.SetActive(false);
        marketcoinb.color = white;
        marketgemb.color = green;
        marketkeyb.color = white;
    }
    public void keymarket()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        chimicpanel.SetActive(false);
        leaderboards.SetActive(false);
        settings.SetActive(false);
        trainingpanel.SetActive(false);
        marketpanel.SetActive(true);
        marketcoin.SetActive(false);
        marketgem.SetActive(false);
        marketkey.SetActive(true);
        marketcoinb.color = white;
        marketgemb.color = white;
        marketkeyb.color = green;
    }

    /// <summary>
    /// Sets the training flag and loads GameSum directly, skipping the training panel.
    /// </summary>
    public void playtraincalcoli()
    {
        PlayerPrefs.SetInt("training", 1);
        SceneManager.LoadScene("GameSum");
    }

	/// <summary>
	/// The button that plays a video is shown only if the rewarded video has finished loading.
	/// </summary>
	public void openaddvite(){
		addvite.SetActive (true);
        if (rewardBasedVideo.IsLoaded())
        {
            playads.SetActive(true);
        }
        else
        {
            playads.SetActive(false);
        }
	}
    public void playvideo()
    {
        rewardBasedVideo.Show();
    }
	public void closeaddvite(){
		addvite.SetActive (false);
	}
    public void adsvite()
    {
    }
    /// <summary>
    /// Trades 20 monete for one cuori, and only while cuori is below 10. 9 can become 10, but 10 is
    /// refused.
    /// </summary>
    public void coinvite()
    {
        if (int.Parse(monete.text) - 20 >= 0 && int.Parse(cuori.text) < 10)
        {
            monete.text = (int.Parse(monete.text) - 20).ToString();
            cuori.text = (int.Parse(cuori.text) + 1).ToString();
            updatedata();
        }
    }
    /// <summary>
    /// 100 gemme buy 500 monete. The exchange happens only when gemme would not go below zero.
    /// </summary>
    public void buy500coin()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        if (int.Parse(gemme.text) - 100 >= 0)
        {
            gemme.text = (int.Parse(gemme.text) - 100).ToString();
            monete.text = (int.Parse(monete.text) + 500).ToString();
            updatedata();
        }
    }
    /// <summary>
    /// 300 gemme buy 2000 monete, only when gemme would not go below zero.
    /// </summary>
    public void buy2000coin()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        if (int.Parse(gemme.text) - 300 >= 0)
        {
            gemme.text = (int.Parse(gemme.text) - 300).ToString();
            monete.text = (int.Parse(monete.text) + 2000).ToString();
            updatedata();
        }
    }
    /// <summary>
    /// 900 gemme buy 5000 monete, only when gemme would not go below zero.
    /// </summary>
    public void buy5000coin()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        if (int.Parse(gemme.text) - 900 >= 0)
        {
            gemme.text = (int.Parse(gemme.text) - 900).ToString();
            monete.text = (int.Parse(monete.text) + 5000).ToString();
            updatedata();
        }
    }
    /// <summary>
    /// 1700 gemme buy 10000 monete, only when gemme would not go below zero.
    /// </summary>
    public void buy10000coin()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        if (int.Parse(gemme.text) - 1700 >= 0)
        {
            gemme.text = (int.Parse(gemme.text) - 1700).ToString();
            monete.text = (int.Parse(monete.text) + 10000).ToString();
            updatedata();
        }
    }


    /// <summary>
    /// 100 gemme buy 5 keys, only when gemme would not go below zero. The other key packs give 20,
    /// 50 and 100 keys for 350, 600 and 1000 gemme.
    /// </summary>
    public void buy5key()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        if (int.Parse(gemme.text) - 100 >= 0)
        {
            gemme.text = (int.Parse(gemme.text) - 100).ToString();
            key.text = (int.Parse(key.text) + 5).ToString();
            updatedata();
        }
    }
    public void buy20key()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        if (int.Parse(gemme.text) - 350 >= 0)
        {
            gemme.text = (int.Parse(gemme.text) - 350).ToString();
            key.text = (int.Parse(key.text) + 20).ToString();
            updatedata();
        }
    }
    public void buy50key()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        if (int.Parse(gemme.text) - 600 >= 0)
        {
            gemme.text = (int.Parse(gemme.text) - 600).ToString();
            key.text = (int.Parse(key.text) + 50).ToString();
            updatedata();
        }
    }
    public void buy100key()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        if (int.Parse(gemme.text) - 1000 >= 0)
        {
            gemme.text = (int.Parse(gemme.text) - 1000).ToString();
            key.text = (int.Parse(key.text) + 100).ToString();
            updatedata();
        }
    }


    //CHIMIC
    public void openchimicpanel()
    {
        // Resets every outcome marker and shows the gamble panel alone, with the current monete
        // copied into coinchimictxt.
        if (nosoundint != 1)
        {
            pop.Play();
        }
        good.SetActive(false);
        skull.SetActive(false);
        gemchimic.SetActive(false);
        chimicb.interactable = true;
        infochimic.SetActive(true);
        chimicpanel.SetActive(true);
        marketpanel.SetActive(false);
        marketcoin.SetActive(false);
        marketgem.SetActive(false);
        marketkey.SetActive(false);
        leaderboards.SetActive(false);
        settings.SetActive(false);
        coinchimictxt.text = monete.text;
    }
    public void trychimic()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        // The button is disabled for 1.5 seconds so a second try cannot start during the
        // animation.
        chimicb.interactable = false;
        Invoke("setinteractable", 1.5f);
        infochimic.SetActive(false);
        skull.SetActive(false);
        gemchimic.SetActive(false);
        good.SetActive(false);
        // coinchimictxt mirrors monete, so a try costs 100 monete. With less, the coin shop opens
        // instead.
        if (int.Parse(coinchimictxt.text) - 100 >= 0)
        {
            monete.text = (int.Parse(monete.text) - 100).ToString();
            coinchimictxt.text = monete.text;
            // Cancelling first ensures only one smoke animation runs when tries follow quickly.
            CancelInvoke("smokeanim");
            smoke.SetActive(true);
            smokecont = 0;
            InvokeRepeating("smokeanim", 0f, 0.05f);
        }
        else
        {
            coinmarket();
        }
    }
    /// <summary>
    /// Shows smoke frames 0 to 9 at 0.05-second steps. After frame 9 it stops and draws the result.
    /// </summary>
    public void smokeanim()
    {
        smoke.GetComponent<Image>().sprite = smokearray[smokecont];
        if (smokecont + 1 <= 9)
        {
            smokecont = smokecont + 1;
        }
        else
        {
            CancelInvoke("smokeanim");
            // Random.Range(1, 10) yields 1 to 9. A 9 gives +10 gemme, 6 to 8 give +5, and 1 to 5
            // show the skull. That is a win on 4 of 9 values.
            int rand = UnityEngine.Random.Range(1, 10);
            Debug.Log("Random " + rand.ToString());
            if (rand > 5)
            {
                good.SetActive(true);
                gemchimic.SetActive(true);
                smoke.SetActive(false);
                if (rand > 8)
                {
                    gemme.text = (int.Parse(gemme.text) + 10).ToString();
                    gemchimictxt.text = "+10";
                }
                else
                {
                    gemme.text = (int.Parse(gemme.text) + 5).ToString();
                    gemchimictxt.text = "+5";
                }
            }
            else
            {
                skull.SetActive(true);
                smoke.SetActive(false);
            }
        }
        // Runs on every animation tick, so the server gets the monete already deducted by
        // trychimic and then any gemme won.
        updatedata();
    }
    void setinteractable()
    {
        chimicb.interactable = true;
    }
    //CHIMIC

    public void removemusic()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        // The visibility of the nomusic marker serves as the toggle state. PlayerPrefs and
        // nomusicint are kept in step with it, and Start reads them back.
        if (!nomusic.activeInHierarchy)
        {
            nomusic.SetActive(true);
            backmusic.Pause();
            PlayerPrefs.SetInt("nomusic", 1);
            nomusicint = 1;
        }
        else
        {
            nomusic.SetActive(false);
            backmusic.Play();
            PlayerPrefs.SetInt("nomusic", 0);
            nomusicint = 0;
        }
    }
    public void removesound()
    {
        // Muting plays no click. When unmuting, pop is played directly, before nosoundint is
        // cleared, so the click is still heard.
        if (!nosound.activeInHierarchy)
        {
            nosound.SetActive(true);
            PlayerPrefs.SetInt("nosound", 1);
            nosoundint = 1;
        }
        else
        {
            pop.Play();
            nosound.SetActive(false);
            PlayerPrefs.SetInt("nosound", 0);
            nosoundint = 0;
        }
    }

    //ADMOB
    private void RequestRewardBasedVideo()
    {
        string adId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        // Loads one rewarded video into the shared RewardBasedVideoAd instance with a default
        // request. openaddvite checks IsLoaded on it, and playvideo shows it.
        rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adId);
    }
}
