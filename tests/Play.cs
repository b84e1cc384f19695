// Drives the player as a user does: its scene table and its console, from a new device and an empty server.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    public readonly GameConsole console = new GameConsole();
    public readonly StringWriter log = new StringWriter();

    public Play()
    {
        GameServer.Reset();
        GameServer.version = "2.0";
        PlayerPrefs.DeleteAll();
        UnityPurchasing.paid = false;
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        System.Console.SetError(log);
        Scenes.Register();
    }

    // Runs the commands; returns what the last one printed.
    public string Do(params string[] lines)
    {
        string answer = null;
        foreach (string line in lines)
        {
            answer = console.Execute(line);
        }
        return answer;
    }

    public static Text T(string name)
    {
        return GameConsole.Find<Text>(name);
    }

    public static GameObject O(string name)
    {
        return GameConsole.Find<Transform>(name).gameObject;
    }

    public static string Server(string page, params string[] fields)
    {
        return GameServer.Answer(page, Enumerable.Range(0, fields.Length / 2).ToDictionary(i => fields[2 * i], i => fields[2 * i + 1]));
    }

    // The server's profile of the user on this device: email, punti, monete, gemme, cuori, chiavi, locked.
    public static string[] Profile()
    {
        return Server("getuserdata", "id", PlayerPrefs.GetString("id"), "pass", PlayerPrefs.GetString("pass")).Split(',').Skip(1).ToArray();
    }

    // The texts of an object's children by name.
    public static Dictionary<string, string> Texts(GameObject o)
    {
        return o.GetComponentsInChildren<Text>().ToDictionary(t => t.name, t => t.text);
    }

    // Home's online play, skipping games until that one comes up; now in its scene.
    public void Online(string game)
    {
        Do("press PlayClick", "wait 5");
        while (T("gametxt").text != game)
        {
            Do("press skipgame");
        }
        Do("wait 3");
        Assert.StartsWith("Game", Engine.scene);
    }

    // A new user registered from Login, now on Home with the avatar saved.
    public void Register(string nickname)
    {
        Do("clearprefs", "load Login", "press nuovoutente", "type nickname " + nickname, "type email " + nickname + "@mail.example",
            "press adduser", "wait 0.5", "press avatarsave", "load Home", "wait 0.5");
        Assert.True(Engine.scene == "Home", log.ToString());
    }
}
