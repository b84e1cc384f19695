/*
 * Runs a 60-second round in which the player taps the smallest of several randomly sized numbers
 * spawned on a panel. Start reads settings from PlayerPrefs, sets the language labels, music and
 * ad counter, then either shows the tutorial or starts the once-per-second countdown;
 * closetutorialpanel starts the countdown after the tutorial. addcalc clears the panel and spawns
 * turn buttons, recording their values in numlist and their value-and-size pairs in dati, and each
 * button routes its click to numberclick, which scores against numlist and rebuilds the panel.
 * When the countdown reaches zero, decreaseTime shows the totals, posts the score and dati through
 * aggiornapartita unless a training round had more than 10 correct taps, and may show a rewarded
 * video ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Text;
using System.Security.Cryptography;

public class GameMinNumber2 : MonoBehaviour
{

    public int k;
    public Text timer;
    public Text punti;
    /// <summary>
    /// Total correct taps in the round; it is never reset, so it also drives the multiplier
    /// thresholds held in prevgiusto.
    /// </summary>
    private int giusto;
    private int sbagliato;
    public Text multip;
    public Text pointg;
    public GameObject gameoverpanel;
    public Text giuste, sbagliate, totale, puntitot;

    /// <summary>
    /// Loaded from PlayerPrefs in Start; punteggiouser and user1 are only loaded when the "dati"
    /// key exists, and aggiornapartita reads them when server is "0".
    /// </summary>
    private string idpartita, server, id, user, pass, lang, avat, cuori, datiuser, punteggiouser, user1;
    public GameObject nice, good, great, wow, awesome, backbutton, trainingtxt, cuoretraining;
    /// <summary>
    /// training is 1 for a practice round; adscount counts scene starts toward the ad shown at game
    /// over.
    /// </summary>
    int training, adscount;
    /// <summary>
    /// Values currently on the panel; it is cleared before each refill because addcalc only
    /// appends.
    /// </summary>
    List<int> numlist = new List<int>();
    public Text minusnum,currentnum,oldnum;
    public int startnum;
    public AudioSource pop;
    public AudioSource backmusic;
    public AudioSource success;
    private AudioSource audio;
    public int nomusicint, nosoundint;

    /// <summary>
    /// One "value!fontsize" entry per spawned number for the whole round, joined with ';' and
    /// posted by aggiornapartita.
    /// </summary>
    List<String> dati = new List<String>();

    public GameObject minnum;
    public GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo;
    public GameObject panel;
    /// <summary>
    /// Correct taps since the panel last grew; see numberclick.
    /// </summary>
    public int cont;
    public GameObject tutorialpanel;
    public Text traintxt, infotxt, tutorialtxt, tutorialtxt2;

    public float timeLeft = 60f;
    private int moltiplier = 1;
    /// <summary>
    /// Correct-tap count at which the multiplier next rises; it moves up by 5 each time it is
    /// reached.
    /// </summary>
    private int prevgiusto = 5;
    /// <summary>
    /// How many numbers addcalc spawns; it starts at 2, grows up to 9 and resets to 2 on a wrong
    /// tap.
    /// </summary>
    public int turn = 2;

    // Use this for initialization
    void Start()
    {
        id = PlayerPrefs.GetString("id");
        user = PlayerPrefs.GetString("user");
        avat = PlayerPrefs.GetString("avat");
        pass = PlayerPrefs.GetString("pass");
        lang = PlayerPrefs.GetString("Lang");
        cuori = PlayerPrefs.GetString("cuori");
        audio = GetComponent<AudioSource>();
        audio.volume = 0.5f;

        //Allenamento
        if (PlayerPrefs.HasKey("training"))
        {
            training = PlayerPrefs.GetInt("training");
        }
        else
        {
            training = 0;
        }
        if (training == 1)//sblocca ui allenamento
        {
            backbutton.SetActive(true);
            trainingtxt.SetActive(true);
        }
        else//sblocca ui partita
        {
            backbutton.SetActive(false);
            trainingtxt.SetActive(false);
        }
        // Both branches build the first panel; the key only decides whether the opponent score and
        // user are loaded for aggiornapartita.
        if (PlayerPrefs.HasKey("dati"))
        {
            datiuser = PlayerPrefs.GetString("dati");
            punteggiouser = PlayerPrefs.GetString("punteggio1");
            user1 = PlayerPrefs.GetString("user1");
            addcalc();
        }
        else
        {
            addcalc();
        }

        //Language
        if (lang == "Italian")
        {
            traintxt.text = "ALLENAMENTO";
            infotxt.text = "Premi il numero piu piccolo";
            tutorialtxt.text = "GUIDA";
            tutorialtxt2.text = "In questo gioco devi premere sempre il numero piu piccolo";
        }
        else if (lang == "French")
        {
            traintxt.text = "FORMATION";
            infotxt.text = "Appuyez sur le plus petit nombre";
            tutorialtxt.text = "TUTORIEL";
            tutorialtxt2.text = "Dans ce jeu, vous devez toujours appuyer sur le plus petit nombre";
        }
        else if (lang == "Spanish")
        {
            traintxt.text = "FORMACION";
            infotxt.text = "Golpear el número más pequeño";
            tutorialtxt.text = "TUTORIAL";
            tutorialtxt2.text = "En este juego siempre hay que pulsar el número más pequeño";
        }
        else if (lang == "German")
        {
            traintxt.text = "AUSBILDUNG";
            infotxt.text = "Hit die kleinste Zahl";
            tutorialtxt.text = "TUTORIAL";
            tutorialtxt2.text = "In diesem Spiel müssen Sie immer die kleinste Zahl drücken";
        }
        else
        {
            traintxt.text = "TRAINING";
            infotxt.text = "Tap the smallest number";
            tutorialtxt.text = "TUTORIAL";
            tutorialtxt2.text = "In this game you tap always the smallest number.";
        }

        //ads
        if (PlayerPrefs.HasKey("ads"))
        {
            // The counter only advances when the key already exists; without it adscount stays 0
            // and the ad check at game over never passes.
            adscount = PlayerPrefs.GetInt("ads");
            adscount = adscount + 1;
            PlayerPrefs.SetInt("ads", adscount);
        }

        //volume
        if (PlayerPrefs.HasKey("nomusic"))
        {
            nomusicint = PlayerPrefs.GetInt("nomusic");
        }
        else
        {
            // Missing sound keys are stored as 0 and the int fields keep their default 0, so music
            // and sounds start enabled.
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
        if (nomusicint == 1)
        {
            backmusic.Stop();
        }
        else
        {
            backmusic.Play();
        }

        RequestRewardBasedVideo();

        idpartita = PlayerPrefs.GetString("idpartita");
        server = PlayerPrefs.GetString("server");

        // The tutorial shows until closetutorialpanel stores the key, and the countdown waits for
        // it.
        if (!PlayerPrefs.HasKey("gameminnum2tutorial"))
        {
            tutorialpanel.SetActive(true);
        }
        else
        {
            timer.text = "60 s";
            // The first tick comes after one second, then one tick every second, each removing one
            // second from timeLeft.
            InvokeRepeating("decreaseTime", 1f, 1f);
        }

    }

    public void closetutorialpanel()
    {
        PlayerPrefs.SetInt("gameminnum2tutorial", 1);
        tutorialpanel.SetActive(false);
        timer.text = "60 s";
        InvokeRepeating("decreaseTime", 1f, 1f);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void addcalc()
    {
        // GetComponentsInChildren also returns the panel's own RectTransform, so the name check
        // keeps the panel itself; Destroy only takes effect at the end of the frame.
        foreach (RectTransform child in panel.GetComponentsInChildren<RectTransform>())
        {
            Debug.Log("DESTROY " + child.name);
            if (child.name != "Panel")
            {
                Destroy(child.gameObject);
            }
        }
        for (int i = 0; i < turn; i++)
        {
            // The int Range excludes its upper bound, so values are 1 to 30 and font sizes 60 to
            // 159; duplicate values can appear.
            int randomnumber = UnityEngine.Random.Range(1, 31);
            int randomfontsize = UnityEngine.Random.Range(60, 160);
            Debug.Log(randomnumber.ToString());
            dati.Add(randomnumber.ToString() + "!" + randomfontsize.ToString());
            numlist.Add(randomnumber);
            GameObject number = Instantiate(minnum);
            number.transform.SetParent(panel.transform, false);
            number.GetComponentInChildren<Text>().text = randomnumber.ToString();
            number.GetComponentInChildren<Text>().fontSize = randomfontsize;
            Button btn = number.GetComponentInChildren<Button>();//button prefab
            // The lambda captures this iteration's own number variable, so each button passes
            // itself to numberclick.
            btn.onClick.AddListener(() => { numberclick(number); });//assegna button              
        }
    }

    public void numberclick(GameObject b)//controllo funzione button numero
    {
        Debug.Log("Button click " + b.GetComponentInChildren<Text>().fontSize.ToString());
        if (nosoundint != 1)
        {
            pop.Play();
        }
        Debug.Log(numlist.ToString());
        bool valid = false;
        // valid ends true only if the tapped value is <= every shown value, and the loop stops at
        // the first smaller one. With {7,3,12}, tapping 7 passes 7 but fails on 3; tapping 3
        // passes all. With duplicates, either copy of the minimum counts.
        for (int i = 0; i < numlist.Count; i++)
        {
            if (int.Parse(b.GetComponentInChildren<Text>().text) <= numlist[i])
            {
                Debug.Log(b.GetComponentInChildren<Text>().text + " < " + numlist[i]);
                valid = true;
            }
            else
            {
                Debug.Log(b.GetComponentInChildren<Text>().text + " > " + numlist[i]);
                valid = false;
                break;
            }
        }
        if (valid)
        {
            // cont runs 0,1,2 and the third consecutive correct tap adds a number. Starting at
            // turn 2, taps four, seven and so on grow the panel to 3, 4 and so on, capped at 9.
            if (cont < 2)
            {
                cont = cont + 1;//aggiungi numeri dopo tot
            }
            else
            {
                if (turn+1 < 9)
                {
                    turn = turn + 1;//aggiungi numeri dopo tot
                }
                else
                {
                    turn = 9;
                }
                
                cont = 0;//aggiungi numeri dopo tot
            }
            numlist.Clear();
            addcalc();
            // The award uses the multiplier in effect before this tap, so the fifth correct tap
            // still earns 100 and the sixth earns 200.
            punti.text = (int.Parse(punti.text) + (100 * moltiplier)).ToString();
            giusto = giusto + 1;
            // Because giusto is never reset, the thresholds keep moving: 2x at 5 correct, and
            // after a miss back to 1x, the next rise comes at 10 total correct.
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
            // The penalty uses the current multiplier and is floored at 0, e.g. 150 points at 2x
            // gives 0 rather than -50.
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

    /// <summary>
    /// Reads only the first ';'-separated entry as "a!b", shows a as the subtrahend and b as the
    /// start number; int.Parse throws if either part is not an integer.
    /// </summary>
    void addcalc2(string data)
    {
        Debug.Log(data);

        string[] separeted = data.Split(';');

        string[] nums = separeted[0].Split('!');
        int primo = int.Parse(nums[0]);
        int secondo = int.Parse(nums[1]);

        minusnum.text = "- " + primo.ToString();
        oldnum.text = secondo.ToString();
        startnum = secondo;
    }

    void decreaseTime()
    {
        // timeLeft only changes in whole steps of 1, so the exact comparison with 10 is reached
        // once.
        if (timeLeft > 0)
        {
            timeLeft = timeLeft - 1f;
            timer.text = timeLeft.ToString("0") + " s";
            if (timeLeft == 10)
            {
                // Starts raising the music pitch every 0.1 s during the last ten seconds.
                InvokeRepeating("musicpitch", 0f, 0.1f);
                timer.color = Color.red;
            }
        }
        else
        {
            timer.text = "0 s";
            // Cancelling with no argument stops both decreaseTime and musicpitch.
            CancelInvoke();
            audio.pitch = 1f;
            backmusic.Stop();
            if (nomusicint != 1)
            {
                success.Play();
            }
            gameoverpanel.SetActive(true);
            giuste.text = giusto.ToString();
            sbagliate.text = sbagliato.ToString();
            totale.text = (giusto + sbagliato).ToString();
            puntitot.text = punti.text;
            if (training == 1 && int.Parse(giuste.text) > 10)
            {
                
            }
            else
            {
                aggiornapartita();
            }
            //ads
            if (adscount >= 5)
            {
                // The counter is only reset when an ad was actually loaded, so an unloaded ad is
                // retried at a later game over.
                if (rewardBasedVideo.IsLoaded())
                {
                    rewardBasedVideo.Show();
                    adscount = 0;
                    PlayerPrefs.SetInt("ads", 0);
                }
            }
        }

    }

    void musicpitch()
    {
        // Raises the pitch by 0.1 per call until it reaches 1.2, then cancels only itself.
        if (audio.pitch < 1.2f)
        {
            audio.pitch = audio.pitch + 0.1f;
        }
        else
        {
            CancelInvoke("musicpitch");
        }

    }

    public void exit()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        SceneManager.LoadScene("Home");
    }

    void aggiornapartita()
    {
        string url = "https://game-server.example/BRAINNESS/aggiornapartita.php";
        string datisend = string.Empty;
        // Each entry is followed by ';', e.g. "7!120;3!95;".
        for (int i = 0; i < dati.Count; i++)
        {
            datisend = datisend + dati[i] + ";";
        }
        Debug.Log(datisend);
        WWWForm form = new WWWForm();
        form.AddField("idpartita", idpartita);
        form.AddField("server", server);
        form.AddField("punteggio", puntitot.text);
        form.AddField("dati", datisend);
        form.AddField("id", id);
        form.AddField("user", user);
        form.AddField("avatar", avat);
        // For server "0" the winner is decided here by comparing the stored opponent score with
        // ours; this needs punteggiouser to parse as an integer.
        if(server == "0")
        {
            if(int.Parse(punteggiouser) > int.Parse(puntitot.text))
            {
                form.AddField("vincitore", user1);
            }
            else if(int.Parse(punteggiouser) < int.Parse(puntitot.text))
            {
                form.AddField("vincitore", id);
            }
            else
            {
                form.AddField("vincitore", "PAREGGIO");
            }
        }
        WWW www = new WWW(url, form);
        StartCoroutine(aggiornapartita2(www));

    }

    /// <summary>
    /// Waits for the request to finish, then only logs the response or the error; nothing is
    /// retried and the game state is not changed.
    /// </summary>
    IEnumerator aggiornapartita2(WWW www)
    {
        yield return www;
        // check for errors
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

    public void confirmgameover()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        SceneManager.LoadScene("Home");
    }

    /// <summary>
    /// Loads the ad at Start so that it may be ready by game over; decreaseTime checks IsLoaded
    /// before showing it.
    /// </summary>
    private void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_AD_UNIT_ID";
        // Get singleton reward based video ad reference.

        rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;

        // Create an empty ad request.
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();

        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, adUnitId);
    }
}
