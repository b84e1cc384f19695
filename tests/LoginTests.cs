/*
 * Drives the Login scene through Play: the version check against the server, registration and its
 * rejected cases, the stored login and its failure path, mail recovery of an account on a cleared
 * device, and the language picked from the UI culture. Each test starts from an empty server and
 * empty prefs, and clearprefs stands in for a new device while the server keeps its accounts.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests
{
    [Fact]
    public void VersionCheckOpensLoginOrTheUpdateNoticeThatQuits()
    {
        Play p = new Play();
        p.Do("load Login");
        Assert.False(Play.O("load2").activeSelf);
        Assert.False(Play.O("infover").activeSelf);
        // A server version above the player's 2.0 opens the update notice, whose button opens an
        // https link and quits.
        GameServer.version = "3.0";
        p.Do("load Login");
        Assert.True(Play.O("infover").activeSelf);
        p.Do("press downloadnew");
        Assert.Contains("OpenURL https://", p.log.ToString());
        Assert.True(p.console.quit);
    }

    [Fact]
    public void RegisteringSavesTheUserAndOpensHomeButNotWithAnEmptyFieldOrATakenName()
    {
        Play p = new Play();
        // Without an email the add fails and the server has no user 1.
        p.Do("load Login", "press nuovoutente", "type nickname anna", "press adduser", "wait 0.5");
        Assert.Equal("Login", Engine.scene);
        Assert.Equal("ERRUSER", Play.Server("checkuser", "id", "1", "pass", ""));
        p.Do("type email anna@mail.example", "press adduser", "wait 0.5");
        Assert.Equal("Home", Engine.scene);
        Assert.Equal("ANNA", Play.T("username").text);
        Assert.Equal("ANNA", PlayerPrefs.GetString("user"));
        Assert.Equal("OK", Play.Server("checkuser", "id", PlayerPrefs.GetString("id"), "pass", PlayerPrefs.GetString("pass")));
        // A nickname that differs only in case is refused, and no id is saved.
        p.Do("clearprefs", "load Login", "type nickname Anna", "type email other@mail.example", "press adduser", "wait 0.5");
        Assert.Equal("Login", Engine.scene);
        Assert.False(PlayerPrefs.HasKey("id"));
    }

    [Fact]
    public void SavedLoginOpensHomeAndAWrongPassClearsIt()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Do("load Login", "wait 0.5");
        Assert.Equal("Home", Engine.scene);
        // A wrong saved password makes the automatic login fail, return to Login and clear the
        // stored id.
        PlayerPrefs.SetString("pass", "WRONG");
        p.Do("load Login", "wait 0.5");
        Assert.Equal("Login", Engine.scene);
        Assert.False(PlayerPrefs.HasKey("id"));
    }

    [Fact]
    public void RecoveryMailsACodeThatLogsTheUserInOnANewDevice()
    {
        Play p = new Play();
        p.Register("ANNA");
        string id = PlayerPrefs.GetString("id");
        p.Do("clearprefs", "load Login", "press operrecover", "press closesendcode");
        Assert.False(Play.O("panelrecover").activeSelf);
        // An unknown email reports Error and keeps the send button usable; a known one disables
        // the button once the mail is sent.
        p.Do("press operrecover", "type emailrec nobody@mail.example", "press sendcode");
        Assert.Equal("Error", Play.T("info").text);
        Assert.True(Play.O("sendcodeb").GetComponent<Button>().enabled);
        p.Do("type emailrec ANNA@mail.example", "press sendcode");
        Assert.Equal("Email sent! Check your inbox!", Play.T("info").text);
        Assert.False(Play.O("sendcodeb").GetComponent<Button>().enabled);
        // The mailed code appears only in the captured error log, so it is read back with a regex.
        string code = Regex.Match(p.log.ToString(), "code is (\\w+)").Groups[1].Value;
        // A wrong code stays on Login without an id; the right code later restores the original
        // account id.
        p.Do("type nicknamerec anna", "type passrec WRONG", "press recoveruser", "wait 0.5");
        Assert.Equal("Login", Engine.scene);
        Assert.False(PlayerPrefs.HasKey("id"));
        p.Do("press operrecover", "type nicknamerec anna", "type passrec " + code, "press recoveruser", "wait 0.5");
        Assert.Equal("Home", Engine.scene);
        Assert.Equal(id, PlayerPrefs.GetString("id"));
    }

    [Fact]
    public void TheSystemLanguagePicksTheTexts()
    {
        Play p = new Play();
        // Texts follow CurrentUICulture when a scene loads, so the culture is set before loading
        // and changed between loads.
        CultureInfo.CurrentUICulture = new CultureInfo("it-IT");
        p.Register("ANNA");
        Assert.Equal("GIOCA", Play.T("playtxt").text);
        p.Do("load GameSum");
        Assert.Equal("ALLENAMENTO", Play.T("traintxt").text);
        p.Do("clearprefs", "load Login");
        Assert.Equal("Nuovo Utente", Play.T("nuovoutentetxt").text);
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        p.Do("load Login");
        Assert.Equal("Neuer Nutzer", Play.T("nuovoutentetxt").text);
    }
}
