/*
 * Runs a 60-second mental-arithmetic round in which the player repeatedly adds a fixed step to a
 * running number, typing each result on an on-screen keypad. Start loads settings and picks the
 * step and starting number, either from the stored "dati" string through addcalc2 or at random
 * through addcalc, which also records the pair in dati. It then sets the language labels, music
 * and ad counter, and either shows the tutorial or starts the countdown. The writenumber methods
 * append digits to currentnum, cancelvalue clears it, and checkvalue compares it with oldnum plus
 * the step, then scores and advances the chain or resets it. decreaseTime ends the round, shows
 * the totals, posts the score and dati, and may show a rewarded ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Text;
using System.Security.Cryptography;

public class GameSumNumber : MonoBehaviour
{

    public int k;
    public Text timer;
    public Text punti;
    /// <summary>
    /// Total correct answers; it is never reset and sets when the multiplier rises through
    /// prevgiusto.
    /// </summary>
    private int giusto;
    private int sbagliato;
    public Text multip;
    public Text pointg;
    public GameObject gameoverpanel;
    public Text giuste, sbagliate, totale, puntitot;

    /// <summary>
    /// punteggiouser and user1 are only loaded when "dati" exists; aggiornapartita compares them
    /// when server is "0".
    /// </summary>
    private string idpartita, server, id, user, pass, lang, avat, cuori, datiuser, punteggiouser, user1;
    public GameObject nice, good, great, wow, awesome, backbutton, trainingtxt, cuoretraining;
    int training, adscount;
    List<String> calculationtxt = new List<String>();
    /// <summary>
    /// plusnum holds "+ n" and checkvalue strips the first two characters to read n; oldnum is the
    /// running total and currentnum the typed answer.
    /// </summary>
    public Text plusnum,currentnum,oldnum;
    /// <summary>
    /// The start of the chain; a wrong answer puts oldnum back to this value.
    /// </summary>
    public int startnum;
    public AudioSource pop;
    public AudioSource backmusic;
    public AudioSource success;
    private AudioSource audio;
    public int nomusicint, nosoundint;

    /// <summary>
    /// "step!start" pairs written by addcalc, joined with ';' by aggiornapartita.
    /// </summary>
    List<String> dati = new List<String>();

    public GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo;
    public GameObject tutorialpanel;
    public Text traintxt, infotxt, tutorialtxt, tutorialtxt2;

    public float timeLeft = 60f;
    private int moltiplier = 1;
    private int prevgiusto = 5;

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
        // When a stored pair exists, the first one is reused instead of drawing new numbers; it is
        // not added to dati.
        if (PlayerPrefs.HasKey("dati"))
        {
            datiuser = PlayerPrefs.GetString("dati");
            punteggiouser = PlayerPrefs.GetString("punteggio1");
            user1 = PlayerPrefs.GetString("user1");
            addcalc2(datiuser);
        }
        else
        {
            addcalc();
        }

        //Language
        if (lang == "Italian")
        {
            traintxt.text = "ALLENAMENTO";
            infotxt.text = "Somma sempre il numero seguente";
            tutorialtxt.text = "GUIDA";
            tutorialtxt2.text = "In questo gioco devi sommare sempre il primo numero (+6), partendo dal secondo numero (4). Quindi il risultato dell'esempio sara 10, poi 16, poi 22...";
        }
        else if (lang == "French")
        {
            traintxt.text = "FORMATION";
            infotxt.text = "Somme le numéro suivant";
            tutorialtxt.text = "TUTORIEL";
            tutorialtxt2.text = "Dans ce jeu, vous devez toujours ajouter le premier numéro (6), à partir du deuxième numéro (4). Ainsi, le résultat de l'exemple sera de 10, puis 16, puis 22...";
        }
        else if (lang == "Spanish")
        {
            traintxt.text = "FORMACION";
            infotxt.text = "Suma siempre el número siguiente";
            tutorialtxt.text = "TUTORIAL";
            tutorialtxt2.text = "En este juego siempre hay que añadir el primer número (6), a partir del segundo número (4). Así, el resultado del ejemplo será 10, luego 16, luego 22...";
        }
        else if (lang == "German")
        {
            traintxt.text = "AUSBILDUNG";
            infotxt.text = "Summe immer die folgende nummer";
            tutorialtxt.text = "TUTORIAL";
            tutorialtxt2.text = "In diesem Spiel müssen Sie immer die erste Nummer (6) an, aus der zweiten Reihe starten (4). So das Ergebnis des Beispiels wird 10 sein, dann 16, dann 22...";
        }
        else
        {
            traintxt.text = "TRAINING";
            infotxt.text = "Always sum following number";
            tutorialtxt.text = "TUTORIAL";
            tutorialtxt2.text = "In this game you have always to sum first number (+6), starting from second number (4). So result will be 10, then 16, then 22...";
        }

        //ads
        if (PlayerPrefs.HasKey("ads"))
        {
            // The counter only advances if the key already exists, otherwise adscount stays 0 and
            // no ad is shown.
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
            // Missing keys are stored as 0, which matches the fields' default 0, so music and
            // sounds start on.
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

        // The tutorial shows until closetutorialpanel stores the key, and the countdown only
        // starts then.
        if (!PlayerPrefs.HasKey("gamesumnumbertutorial"))
        {
            tutorialpanel.SetActive(true);
        }
        else
        {
            timer.text = "60 s";
            InvokeRepeating("decreaseTime", 1f, 1f);
        }

    }

    public void closetutorialpanel()
    {
        PlayerPrefs.SetInt("gamesumnumbertutorial", 1);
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
        // The step is 2 to 9 and the start is 1 to 9, because the int Range excludes its upper
        // bound.
        int randomnumberplus = UnityEngine.Random.Range(2, 10);
        int randomnumberold = UnityEngine.Random.Range(1, 10);

        // Uses the same "a!b" format that addcalc2 parses.
        dati.Add(randomnumberplus.ToString() + "!" + randomnumberold.ToString());

        plusnum.text = "+ " + randomnumberplus.ToString();
        oldnum.text = randomnumberold.ToString();
        startnum = randomnumberold;
    }

    void addcalc2(string data)
    {
        Debug.Log(data);

        // Only the first entry is used, e.g. "6!4;..." gives a step of 6 and a start of 4; a
        // malformed entry makes int.Parse throw.
        string[] separeted = data.Split(';');

        string[] nums = separeted[0].Split('!');
        int primo = int.Parse(nums[0]);
        int secondo = int.Parse(nums[1]);

        plusnum.text = "+ " + primo.ToString();
        oldnum.text = secondo.ToString();
        startnum = secondo;
    }

    void decreaseTime()
    {
        if (timeLeft > 0)
        {
            timeLeft = timeLeft - 1f;
            timer.text = timeLeft.ToString("0") + " s";
            // timeLeft drops by exactly 1 per tick, so this fires once, ten seconds before the
            // end, and starts the pitch ramp.
            if (timeLeft == 10)
            {
                InvokeRepeating("musicpitch", 0f, 0.1f);
                timer.color = Color.red;
            }
        }
        else
        {
            timer.text = "0 s";
            // Stops both decreaseTime and musicpitch before the pitch is reset.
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
            // A training round with more than 10 correct answers is not posted; every other round
            // is.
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
                // The counter is kept if no ad is loaded, so another game over can show it.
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
        // Steps the pitch up by 0.1 until it reaches 1.2, then cancels only this invoke.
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
        // Builds "step!start;" for each recorded pair, e.g. "6!4;".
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
        // Only server "0" sends a winner: the opponent's user1 if their score is higher, our id if
        // lower, otherwise "PAREGGIO".
        if (server == "0")
        {
            if (int.Parse(punteggiouser) > int.Parse(puntitot.text))
            {
                form.AddField("vincitore", user1);
            }
            else if (int.Parse(punteggiouser) < int.Parse(puntitot.text))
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
    /// Waits for the upload, then only logs the response or the error.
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

    /// <summary>
    /// Each digit button appends its digit as text with no length limit; leading zeros parse away,
    /// so "016" is read as 16.
    /// </summary>
    public void writenumber1()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        currentnum.text = currentnum.text + "1";
    }
    public void writenumber2()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
            currentnum.text = currentnum.text + "2";
    }
    public void writenumber3()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        currentnum.text = currentnum.text + "3";
    }
    public void writenumber4()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        currentnum.text = currentnum.text + "4";
    }
    public void writenumber5()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        currentnum.text = currentnum.text + "5";
    }
    public void writenumber6()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        currentnum.text = currentnum.text + "6";
    }
    public void writenumber7()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        currentnum.text = currentnum.text + "7";
    }
    public void writenumber8()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        currentnum.text = currentnum.text + "8";
    }
    public void writenumber9()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        currentnum.text = currentnum.text + "9";
    }
    public void writenumber0()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        currentnum.text = currentnum.text + "0";
    }
    /// <summary>
    /// Clears the typed answer without touching the score or the chain.
    /// </summary>
    public void cancelvalue()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        currentnum.text = string.Empty;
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
    /// Requested in Start so the ad has the round's length to load before IsLoaded is checked.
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

    public void checkvalue()
    {
        if (nosoundint != 1)
        {
            pop.Play();
        }
        // An empty answer only plays the click and is neither right nor wrong.
        if (currentnum.text != string.Empty)
        {
            // Target is oldnum plus the step, e.g. oldnum 4 and "+ 6" expects 10; on success
            // oldnum becomes 10, so the next answer must be 16.
            if (int.Parse(currentnum.text) == int.Parse(oldnum.text) + int.Parse(plusnum.text.Substring(2)))
            {
                //text green
                
                oldnum.text = currentnum.text;
                currentnum.text = string.Empty;
                oldnum.color = Color.green;
                // Awards 100 times the multiplier in effect before this answer is counted.
                punti.text = (int.Parse(punti.text) + 100 * moltiplier).ToString();
                giusto = giusto + 1;
                // The multiplier rises on the 5th, 10th, 15th... total correct answer, and a miss
                // drops it back to 1 without moving these thresholds.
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
                //text red
                oldnum.text = currentnum.text;
                // After a miss the chain restarts from startnum, shown in red until the next
                // correct answer turns it green.
                currentnum.text = string.Empty;
                oldnum.color = Color.red;
                oldnum.text = startnum.ToString();
                if ((int.Parse(punti.text) - 100) > 0)
                {
                    punti.text = (int.Parse(punti.text) - (100 * moltiplier)).ToString();
                }
                else
                {
                    punti.text = "0";
                }
                // The penalty above uses the old multiplier; the multiplier is reset only after
                // it.
                moltiplier = 1;
                multip.text = moltiplier + "x";
                sbagliato = sbagliato + 1;
                pointg.text = (100 * moltiplier).ToString();
            }
        }
    }
}
