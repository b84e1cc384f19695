// Stand-in for the game's web server (the PHP pages that the scripts post to), kept in memory and emptied by
// Reset(). A page is chosen by its file name; it answers in the plain text that the scripts split.
using System;
using System.Collections.Generic;
using System.Linq;

public static class GameServer
{
    public const string host = "game-server.example";

    // The version it wants; GAME_SERVER_VERSION stands for a newer build in the store.
    public static string version = Environment.GetEnvironmentVariable("GAME_SERVER_VERSION") ?? "2.0";

    static readonly List<User> users = new List<User>();
    static readonly List<Match> matches = new List<Match>();
    static readonly Random random = new Random();

    class User
    {
        public int id, punti, monete = 500, gemme = 100, cuori = 10, chiavi = 5;
        public string user, email, pass, code, daily, locked = "0#1#1#1#1#1#1#1", avatar = "0";
    }

    class Match
    {
        public int id;
        public User creator, joiner;
        public string gioco, dati, punteggio1, punteggio2, vincitore;
    }

    public static void Reset()
    {
        users.Clear();
        matches.Clear();
    }

    // The page's answer to a post; null when there is no such page.
    public static string Answer(string page, IDictionary<string, string> form)
    {
        Func<string, string> f = key => form.TryGetValue(key, out string v) && v != null ? v : "";
        User u = users.Find(x => x.id.ToString() == f("id"));
        switch (page)
        {
            case "checkversion":
                return f("version") == version ? "OK" : "ERRVER";
            case "adduser":
                if (users.Exists(x => x.user == f("username").ToUpper()))
                {
                    return "ERRUSER";
                }
                u = new User { id = users.Count + 1, user = f("username").ToUpper(), email = f("email"), pass = Code(8) };
                users.Add(u);
                return "OK," + u.id + "," + u.pass;
            case "checkuser":
                return u == null ? "ERRUSER" : u.pass == f("pass") ? "OK" : "ERRPASS";
            case "sendcode":
                u = users.Find(x => x.email != "" && x.email == f("email"));
                if (u == null)
                {
                    return "ERR";
                }
                u.code = Code(6);
                Console.Error.WriteLine("Mail to " + u.email + ": your recovery code is " + u.code);
                return "OK";
            case "recoveruser":
                u = users.Find(x => x.code != null && x.user == f("user") && x.code == f("pass"));
                return u == null ? "ERR" : "OK," + u.id + "," + u.user + "," + u.pass;
            case "getuserdata":
            case "updateuserdata":
            case "updateuseravatar":
            case "updateusersett":
            case "updatevite":
            case "updategems":
            case "updatedaily":
            case "getclassifica":
            case "creapartita":
            case "trovapartita":
            case "aggiornapartita":
            case "getpartiteincorso":
            case "getpartitefinite":
                if (u == null)
                {
                    return "ERR";
                }
                try
                {
                    return UserPage(page, u, f);
                }
                catch (FormatException)
                {
                    return "ERR";
                }
            default:
                return null;
        }
    }

    static string UserPage(string page, User u, Func<string, string> f)
    {
        switch (page)
        {
            case "getuserdata":
                if (u.pass != f("pass"))
                {
                    return "ERR";
                }
                return string.Join(",", "OK", u.email, u.punti, u.monete, u.gemme, u.cuori, u.chiavi, u.locked);
            case "updateuserdata":
                int punti = int.Parse(f("punti")), monete = int.Parse(f("monete")), gemme = int.Parse(f("gemme"));
                int cuori = int.Parse(f("cuori")), chiavi = int.Parse(f("chiavi"));
                u.punti = punti;
                u.monete = monete;
                u.gemme = gemme;
                u.cuori = cuori;
                u.chiavi = chiavi;
                u.locked = f("locked");
                return "OK";
            case "updateuseravatar":
                u.avatar = f("avatar");
                return "OK";
            case "updateusersett":
                if (users.Exists(x => x != u && x.user == f("user")))
                {
                    return "ERRUSER";
                }
                u.user = f("user");
                u.email = f("email");
                return "OK";
            case "updatevite":
                u.cuori = int.Parse(f("cuori"));
                return "OK";
            case "updategems":
                u.gemme = int.Parse(f("gemme"));
                return "OK";
            case "updatedaily":
                u.daily = DateTime.Today.ToString("yyyy-MM-dd");
                return "OK";
            case "getclassifica":
                return string.Concat(users.OrderByDescending(x => x.punti).Select(x => x.user + "," + x.punti + "," + x.avatar + ";"));
            case "creapartita":
                Match created = new Match { id = matches.Count + 1, creator = u, gioco = f("gioco") };
                matches.Add(created);
                return "OK," + created.id;
            case "trovapartita":
                Match m = matches.Find(x => x.creator != u && x.punteggio1 != null && x.joiner == null);
                if (m == null)
                {
                    return "OK,NESSUNAPARTITA";
                }
                m.joiner = u;
                return string.Join(",", "OK", m.id, m.creator.id, m.creator.user, m.gioco, m.dati, m.punteggio1);
            case "aggiornapartita":
                return UpdateMatch(matches.Find(x => x.id.ToString() == f("idpartita")), u, f);
            case "getpartiteincorso":
                return string.Concat(matches.Where(x => x.creator == u && x.punteggio1 != null && x.vincitore == null)
                    .Select(x => string.Join(",", u.user, u.avatar, u.id, x.punteggio1, x.gioco) + ";"));
            default:
                return string.Concat(matches.Where(x => x.vincitore != null && (x.creator == u || x.joiner == u))
                    .Select(x => string.Join(",", x.creator.user, x.creator.avatar, x.creator.id, x.punteggio1, x.gioco,
                        x.joiner.user, x.joiner.avatar, x.joiner.id, x.punteggio2, x.id, x.vincitore) + ";"));
        }
    }

    // server 1: the creator's score; server 0: the joiner's score and the winner, which ends the match.
    static string UpdateMatch(Match m, User u, Func<string, string> f)
    {
        if (m != null && f("server") == "1" && m.creator == u && m.punteggio1 == null)
        {
            int.Parse(f("punteggio"));
            m.punteggio1 = f("punteggio");
            m.dati = f("dati");
            return "OK";
        }
        if (m != null && f("server") == "0" && m.joiner == u && m.vincitore == null)
        {
            int.Parse(f("punteggio"));
            m.punteggio2 = f("punteggio");
            m.vincitore = f("vincitore");
            foreach (User player in new[] { m.creator, m.joiner })
            {
                if (player.id.ToString() == m.vincitore)
                {
                    player.punti += 30;
                    player.monete += 50;
                }
                else
                {
                    player.punti = Math.Max(0, player.punti - 10);
                }
            }
            return "OK";
        }
        return "ERR";
    }

    static string Code(int length)
    {
        const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        return new string(Enumerable.Range(0, length).Select(i => chars[random.Next(chars.Length)]).ToArray());
    }
}
