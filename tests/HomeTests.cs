/*
 * Exercises the Home scene end to end through the Play driver. Each test registers users on a
 * fresh device and an empty server, presses buttons and waits through console commands, then
 * checks texts, panels, sprites, PlayerPrefs and the server's stored profile. Server state is
 * changed directly with Play.Server between presses, and the screen shows it only after the
 * twenty-second reload or a fresh Home load, so many tests wait 20 or reload before checking.
 * Device identity lives in the PlayerPrefs keys id, user and pass, which tests rewrite to switch
 * users without registering again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// Id of the user on this device as Register leaves it in PlayerPrefs; after a second Register
    /// it is the newer user's id.
    /// </summary>
    static string Id()
    {
        return PlayerPrefs.GetString("id");
    }

    /// <summary>
    /// Overwrites the current user's profile on the server with the given counts as strings; locked
    /// is rewritten too, so any earlier training unlock is undone.
    /// </summary>
    static void SetProfile(string punti, string monete, string gemme, string cuori, string chiavi)
    {
        Play.Server("updateuserdata", "id", Id(), "punti", punti, "monete", monete, "gemme", gemme, "cuori", cuori, "chiavi", chiavi, "locked", "0#1#1#1#1#1#1#1");
    }

    /// <summary>
    /// Reads activeSelf, so an object whose own flag is set counts as active even under a hidden
    /// parent.
    /// </summary>
    static bool Active(string name)
    {
        return Play.O(name).activeSelf;
    }

    [Fact]
    public void ProfileComesFromTheServerAndReloadsEveryTwentySeconds()
    {
        Play p = new Play();
        p.Register("ANNA");
        // A fresh account shows 0 points, 500 coins, 100 gems, 10 hearts, 5 keys and level 1.
        Assert.Equal(new[] { "0", "500", "100", "10", "5", "1" }, new[] { "punti", "monete", "gemme", "cuori", "key", "level" }.Select(n => Play.T(n).text));
        SetProfile("2500", "700", "90", "9", "3");
        // The screen keeps the old values until the periodic reload, which the test reaches by
        // waiting the full 20 seconds.
        p.Do("wait 20");
        // Level follows the points: 2500 points show level 3 where 0 showed 1.
        Assert.Equal(new[] { "2500", "700", "90", "9", "3", "3" }, new[] { "punti", "monete", "gemme", "cuori", "key", "level" }.Select(n => Play.T(n).text));
        // A changed password makes the next reload fail authentication, which is expected to send
        // the player back to Login.
        PlayerPrefs.SetString("pass", "WRONG");
        p.Do("wait 20");
        Assert.Equal("Login", Engine.scene);
    }

    [Fact]
    public void LeaderboardListsUsersByPointsWithMedals()
    {
        Play p = new Play();
        p.Register("ANNA");
        // Gives the first user 1500 points before the second registers, so the two rows sort
        // apart.
        SetProfile("1500", "500", "100", "10", "5");
        p.Register("BOB");
        p.Do("press leaderboardclick");
        Assert.True(Active("leaderboards"));
        // Rows are the instantiated prefab clones in hierarchy order, which the assertions treat
        // as rank order.
        GameObject[] rows = Play.O("panelleader").GetComponentsInChildren<Transform>().Where(t => t.name == "userleader(Clone)").Select(t => t.gameObject).ToArray();
        // startxt differs with the points, 2 for 1500 and 1 for 0, and pos carries a leading #.
        Assert.Equal(new[] { "ANNA", "1500", "#1", "2" }, new[] { "user", "punti", "pos", "startxt" }.Select(n => Play.Texts(rows[0])[n]));
        Assert.Equal(new[] { "BOB", "0", "#2", "1" }, new[] { "user", "punti", "pos", "startxt" }.Select(n => Play.Texts(rows[1])[n]));
        // The medal sprite index follows the rank, so the top row gets medal0.
        Assert.Equal(new[] { "medal0", "medal1" }, rows.Select(r => r.GetComponentsInChildren<Image>().First(i => i.name == "medal").sprite.name));
    }

    [Fact]
    public void MatchListShowsEndedMatchesAndThoseWaiting()
    {
        Play p = new Play();
        p.Register("ANNA");
        string anna = Id(), pass = PlayerPrefs.GetString("pass");
        // The first user creates two matches as the creating side (server 1), posting 300 on match
        // 1 (MATH) and 700 on match 2 (COLORS); the ids are hard-coded on the expectation that
        // they count up from 1 on the empty server.
        Play.Server("creapartita", "id", anna, "gioco", "MATH");
        Play.Server("aggiornapartita", "idpartita", "1", "server", "1", "punteggio", "300", "dati", "", "id", anna);
        Play.Server("creapartita", "id", anna, "gioco", "COLORS");
        Play.Server("aggiornapartita", "idpartita", "2", "server", "1", "punteggio", "700", "dati", "", "id", anna);
        p.Register("BOB");
        // The second user searches, joins match 1 (the one it then posts to) and finishes it as
        // server 0 with 500 and itself as winner, leaving match 2 still waiting.
        Play.Server("trovapartita", "id", Id());
        Play.Server("aggiornapartita", "idpartita", "1", "server", "0", "punteggio", "500", "dati", "", "id", Id(), "vincitore", Id());
        string[] names = { "User1", "User2", "Puntiuser1", "Puntiuser2", "puntip", "coinp" };
        // Reloading Home makes the list reflect the server; for the winner, the first row found is
        // green with +30 points and +50 coins.
        p.Do("load Home", "press showgamelist");
        GameObject won = Play.O("gameuserlist(Clone)");
        Assert.Equal("btngreen", won.GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { "ANNA", "BOB", "300", "500", "+30", "+50" }, names.Select(n => Play.Texts(won)[n]));
        // Switches the device back to the first user by restoring its saved id, name and password,
        // because Register would create a new account.
        PlayerPrefs.SetString("id", anna);
        PlayerPrefs.SetString("user", "ANNA");
        PlayerPrefs.SetString("pass", pass);
        p.Do("load Home", "press showgamelist");
        GameObject[] rows = Play.O("panelgamelistincorso").GetComponentsInChildren<Transform>().Where(t => t.name == "gameuserlist(Clone)").Select(t => t.gameObject).ToArray();
        // The loser's finished match is red with -10 points and no coins; the unfinished COLORS
        // match shows -- for the missing opponent and results.
        Assert.Equal("btnred", rows[0].GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { "ANNA", "BOB", "300", "500", "-10", "0" }, names.Select(n => Play.Texts(rows[0])[n]));
        Assert.Equal(new[] { "ANNA", "--", "700", "--", "--", "--" }, names.Select(n => Play.Texts(rows[1])[n]));
        // Only this user's two matches appear, in that order.
        Assert.Equal(2, rows.Length);
    }

    [Fact]
    public void AvatarPanelOpensForANewUserAndTheChoiceIsSaved()
    {
        Play p = new Play();
        // Registering by hand, without Register's avatarsave, leaves the avatar panel open after
        // the half-second wait.
        p.Do("load Login", "press nuovoutente", "type nickname anna", "type email anna@mail.example", "press adduser", "wait 0.5");
        Assert.True(Active("avatarpanel"));
        // The picker wraps: going back from the starting avatar gives avatar9, and two steps
        // forward from there pass avatar0 and reach avatar1.
        p.Do("press avatarprev");
        Assert.Equal("avatar9", Play.O("avatar").GetComponent<Image>().sprite.name);
        p.Do("press avatarnext", "press avatarnext");
        Assert.Equal("avatar1", Play.O("avatar").GetComponent<Image>().sprite.name);
        // setavatar 4 picks directly; saving closes the panel and stores 4 both in the avat pref
        // and on the server.
        p.Do("press setavatar 4", "press avatarsave");
        Assert.False(Active("avatarpanel"));
        Assert.Equal("4", PlayerPrefs.GetString("avat"));
        // getclassifica answers name, points and avatar for each user, each entry ended by a
        // semicolon.
        Assert.Equal("ANNA,0,4;", Play.Server("getclassifica", "id", Id()));
        p.Do("load Home");
        // Once an avatar is saved, a later Home load does not reopen the panel.
        Assert.False(Active("avatarpanel"));
    }

    [Fact]
    public void PlayOnlineCreatesAMatchSkipsForCoinsAndCancelGivesAHeartBack()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Do("press PlayClick");
        // Starting a search shows Searching... until a game is drawn.
        Assert.Equal("Searching...", Play.T("gametxt").text);
        // Cancelling and waiting past the search time returns to Home with hearts at 11, one more
        // than the starting 10, both on screen and in the server profile.
        p.Do("press cancelPlay", "wait 6");
        Assert.Equal("Home", Engine.scene);
        Assert.Equal("11", Play.T("cuori").text);
        Assert.Equal("11", Play.Profile()[4]);
        p.Do("press PlayClick", "wait 5");
        string first = Play.T("gametxt").text;
        // Skipping draws a different game and costs 50 coins, so 500 becomes 450.
        p.Do("press skipgame");
        string game = Play.T("gametxt").text;
        Assert.NotEqual(first, game);
        Assert.Equal("450", Play.T("monete").text);
        p.Do("wait 3");
        // Maps the drawn title to its scene by position; for example, COLORS at index 6 loads
        // GameColor. The server pref of 1 matches the value the creating side posts in the match
        // list test.
        int lvl = System.Array.IndexOf(new[] { "MATH", "MATH REVERSE", "SUM ME UP", "SUBTRACT ME DOWN", "BIG PIECE", "LITTLE PIECE", "COLORS", "MEMORY" }, game);
        Assert.Equal(new[] { "GameSum", "GameSum2", "GameSumNumber", "GameMinNumber", "GameMaxNumber", "GameMinNumber2", "GameColor", "GameMemory" }[lvl], Engine.scene);
        Assert.Equal("1", PlayerPrefs.GetString("server"));
        Assert.Equal("450", Play.Profile()[2]);
    }

    [Fact]
    public void AFailedSearchOrMatchCreationClosesTheWaitingPanel()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Do("press PlayClick", "wait 5");
        // Wiping the server mid-search makes the pending request fail; the test expects Home with
        // the waiting panel hidden rather than a game scene.
        GameServer.Reset();
        p.Do("wait 3");
        Assert.Equal("Home", Engine.scene);
        Assert.False(Active("waitgame"));
        // After the reset, a new search also fails and closes the panel.
        p.Do("press PlayClick", "wait 5");
        Assert.False(Active("waitgame"));
    }

    [Fact]
    public void SettingsSaveTheNameUnlessTakenAndToggleMusicAndSound()
    {
        Play p = new Play();
        p.Register("BOB");
        p.Register("ANNA");
        p.Do("press opensetting");
        Assert.Equal("ANNA", Play.T("suser").text);
        Assert.Equal("ANNA@mail.example", Play.T("semail").text);
        // That name is already taken by the other user, so saving leaves the name unchanged.
        p.Do("type suser2 bob", "press savesetting");
        Assert.Equal("ANNA", Play.T("username").text);
        // A free name is saved upper-cased on screen and in prefs, the settings panel closes, and
        // the email is stored as typed.
        p.Do("press opensetting", "type suser2 annie", "type semail2 annie@mail.example", "press savesetting");
        Assert.Equal("ANNIE", Play.T("username").text);
        Assert.Equal("ANNIE", PlayerPrefs.GetString("user"));
        Assert.False(Active("settings"));
        Assert.Equal("annie@mail.example", Play.Profile()[0]);
        // Each remove button toggles: one press stops the music and sets its pref to 1, and a
        // second press restarts it and sets 0.
        p.Do("press removemusic", "press removesound");
        Assert.False(Play.O("backmusic").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("nomusic"));
        Assert.Equal(1, PlayerPrefs.GetInt("nosound"));
        p.Do("press removemusic");
        Assert.True(Play.O("backmusic").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("nomusic"));
    }

    [Fact]
    public void TrainingLevelsUnlockWithKeysAndOpenInTrainingMode()
    {
        Play p = new Play();
        p.Register("ANNA");
        // Pressing prev at the first level stays on MATH, which is playable from the start.
        p.Do("press opentrainingpanel", "press prevtraining");
        Assert.Equal("MATH", Play.T("titletraining").text);
        Assert.True(Active("playtraining"));
        p.Do("press nexttraining");
        // MATH REVERSE is locked and costs 5 keys, exactly what a new account holds.
        Assert.Equal(new[] { "MATH REVERSE", "5" }, new[] { Play.T("titletraining").text, Play.T("keybuyn").text });
        Assert.True(Active("lockedtraining"));
        p.Do("press unlocktraining");
        Assert.Equal("0", Play.T("key").text);
        Assert.True(Active("playtraining"));
        // Unlocking spends the keys and leaves the second #-separated entry of locked at 0.
        Assert.Equal(new[] { "0", "0#0#1#1#1#1#1#1" }, Play.Profile().Skip(5));
        // With no keys left, trying to unlock the next level opens the key market instead and
        // spends nothing.
        p.Do("press nexttraining", "press unlocktraining");
        Assert.True(Active("marketkey"));
        Assert.Equal("0", Play.T("key").text);
        // next stops at the last level: six presses from index 2 end on MEMORY, index 7.
        p.Do("press nexttraining", "press nexttraining", "press nexttraining", "press nexttraining", "press nexttraining", "press nexttraining");
        Assert.Equal("MEMORY", Play.T("titletraining").text);
        // Six prev presses from index 7 land on index 1, MATH REVERSE, whose scene GameSum2 opens
        // with the back button shown for training.
        p.Do("press prevtraining", "press prevtraining", "press prevtraining", "press prevtraining", "press prevtraining", "press prevtraining", "press playtraininglvl");
        Assert.Equal("GameSum2", Engine.scene);
        Assert.True(Active("backbutton"));
    }

    [Fact]
    public void MarketSpendsGemsAndCoinsOnlyWhenThereAreEnough()
    {
        Play p = new Play();
        p.Register("ANNA");
        // Only the last market tab opened stays visible, and its tab button turns green.
        p.Do("press keymarket", "press gemmarket", "press coinmarket");
        Assert.True(Active("marketcoin"));
        Assert.False(Active("marketkey"));
        Assert.Equal(Color.green, Play.O("marketcoinb").GetComponent<Image>().color);
        // After these four presses the profile holds 1000 coins, 0 gems, 10 hearts and 5 keys; the
        // gems are used up and the key purchase leaves keys unchanged.
        p.Do("press buy500coin", "press buy500coin", "press buy5key", "press coinvite");
        Assert.Equal(new[] { "1000", "0", "10", "5" }, Play.Profile().Skip(2).Take(4));
        Assert.Equal("1000", Play.T("monete").text);
        // Refills gems to 100 with 9 hearts; after the reload, the key purchase succeeds (keys 5
        // to 10, gems to 0) while hearts reach 10 and coins drop to 980.
        SetProfile("0", "1000", "100", "9", "5");
        p.Do("wait 20", "press buy5key", "press coinvite", "press coinvite");
        Assert.Equal(new[] { "980", "0", "10", "10" }, Play.Profile().Skip(2).Take(4));
    }

    [Fact]
    public void AlchemyTurnsHundredCoinsIntoGemsOrTheSkull()
    {
        Play p = new Play();
        p.Register("ANNA");
        // One try takes 100 coins at once, 500 to 400, before the result shows.
        p.Do("press openchimicpanel", "press trychimic");
        Assert.Equal("400", Play.T("monete").text);
        // After a second the smoke is gone and gems are 100, 105 or 110; the skull shows exactly
        // when nothing was won.
        p.Do("wait 1");
        Assert.False(Active("smoke"));
        int gemme = int.Parse(Play.T("gemme").text);
        Assert.Equal(gemme == 100, Active("skull"));
        Assert.Contains(gemme, new[] { 100, 105, 110 });
        Assert.Equal(new[] { "400", gemme.ToString() }, Play.Profile().Skip(2).Take(2));
        // With 99 coins, below the cost, the coin market opens and coins stay at 99.
        SetProfile("0", "99", "100", "10", "5");
        p.Do("wait 20", "press openchimicpanel", "press trychimic");
        Assert.True(Active("marketcoin"));
        Assert.Equal("99", Play.T("monete").text);
    }

    [Fact]
    public void SudokuLevelsUnlockAfterEnoughWins()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Do("press Sudoku");
        // Medium and hard show the easy and medium wins still needed as negatives, -5 and -10 for
        // a new player, and both stay locked.
        Assert.Equal(new[] { "-5", "-10" }, new[] { Play.T("mediumc").text, Play.T("hardc").text });
        Assert.True(Active("sudokumlock"));
        // The win counters live only in PlayerPrefs, so setting them to the thresholds unlocks
        // both levels on the next open.
        PlayerPrefs.SetInt("easycount", 5);
        PlayerPrefs.SetInt("mediumcount", 10);
        p.Do("press Sudoku");
        Assert.False(Active("sudokumlock"));
        Assert.False(Active("sudokuhlock"));
        p.Do("press Sudokuhard");
        Assert.Equal("Sudoku", Engine.scene);
        // A hard puzzle's number text begins with H#.
        Assert.StartsWith("H#", Play.T("number").text);
    }

    [Fact]
    public void VideoForAHeartShowsWhenAnAdIsLoaded()
    {
        Play p = new Play();
        p.Register("ANNA");
        // The video button shows while an ad is loaded; after one is played, the next open hides
        // it.
        p.Do("press openaddvite");
        Assert.True(Active("playads"));
        p.Do("press playvideo", "press closeaddvite", "press openaddvite");
        Assert.Contains("Ad shown", p.log.ToString());
        Assert.False(Active("playads"));
    }

    [Fact]
    public void DailyPrizeSavesTheCoinsAndMarksTheDay()
    {
        Play p = new Play();
        p.Register("ANNA");
        // Collecting the prize must stay on Home, store the coins as 500 in prefs and log no WWW
        // error.
        p.Do("press prizewin 100", "wait 0.5");
        Assert.Equal("Home", Engine.scene);
        Assert.Equal("500", PlayerPrefs.GetString("monete"));
        Assert.DoesNotContain("WWW Error", p.log.ToString());
    }

    [Fact]
    public void GemsBoughtInTheStoreCountOnlyWhenPaid()
    {
        Play p = new Play();
        p.Register("ANNA");
        // Without payment the gems stay at 100; once the purchase stub reports paid, gem2 brings
        // them to 500 on screen and on the server.
        p.Do("press OnPurchaseClicked gem1", "wait 0.5");
        Assert.Equal("100", Play.T("gemme").text);
        UnityPurchasing.paid = true;
        p.Do("press OnPurchaseClicked gem2", "wait 0.5");
        Assert.Equal("500", Play.T("gemme").text);
        Assert.Equal("500", Play.Profile()[3]);
    }

    [Fact]
    public void HomeClosesThePanelsAndCloseappQuits()
    {
        Play p = new Play();
        p.Register("ANNA");
        // home hides open panels such as the leaderboard, and closeapp asks the console to quit.
        p.Do("press leaderboardclick", "press home");
        Assert.False(Active("leaderboards"));
        p.Do("press closeapp");
        Assert.True(p.console.quit);
    }
}
