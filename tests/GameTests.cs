/*
 * xUnit tests that play the games as a user would. Each test registers a user through Play, and
 * most then open a game with Online, send text commands such as "press", "tap", "wait" and "load",
 * and assert on the scene, texts, colours and panels that follow and on answers read back with
 * Play.Server. The right input is worked out from what the screen shows (the sum, the tile
 * numbers, the lone colour, the card names), so the tests hold whatever values a game deals. The
 * user's id is read back from PlayerPrefs after Register and passed to the server calls.
 */
using System.Data;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    static string Calculated(string calc)
    {
        // Rewrites the shown sum so that DataTable.Compute can read it: " =" is dropped, x becomes
        // * and : becomes /, so "6 x 7 =" becomes "6 * 7" and gives "42".
        return new DataTable().Compute(calc.Replace(" =", "").Replace("x", "*").Replace(":", "/"), null).ToString();
    }

    static string FirstCalc()
    {
        return Play.O("scrolllist").GetComponentInChildren<Text>().text;
    }

    /// <summary>
    /// Enters the number one digit at a time, so 42 becomes writenumber4 then writenumber2, and
    /// then presses checkvalue.
    /// </summary>
    static void Write(Play p, int number)
    {
        foreach (char d in number.ToString())
        {
            p.Do("press writenumber" + d);
        }
        p.Do("press checkvalue");
    }

    static int Punti()
    {
        return int.Parse(Play.T("punti").text);
    }

    static Transform[] Tiles()
    {
        return Play.O("Panel").transform.Cast<Transform>().ToArray();
    }

    /// <summary>
    /// Tiles are counted from 0 here and from 1 in the tap command, so tile 0 is "tap 1". The
    /// returned text can be a refusal, which the memory test checks.
    /// </summary>
    static string Tap(Play p, int tile)
    {
        return p.Do("show", "tap " + (tile + 1));
    }

    // Waits for the game over panel; its counts; the score on the server as this user's match.
    static void GameOver(Play p, string giuste, string sbagliate)
    {
        string punti = Play.T("punti").text;
        // 61 s outlasts the 60 s match that the timer starts from, so the game over panel must be
        // open after the wait.
        p.Do("wait 61");
        Assert.True(Play.O("gameoverpanel").activeSelf);
        // The final total must equal the score read before the wait, so no points may change while
        // the clock runs out.
        Assert.Equal(new[] { giuste, sbagliate, punti }, new[] { Play.T("giuste").text, Play.T("sbagliate").text, Play.T("puntitot").text });
        // The commas on both sides keep a score such as 100 from matching inside 1000 in the
        // getpartiteincorso answer.
        Assert.Contains("," + punti + ",", Play.Server("getpartiteincorso", "id", PlayerPrefs.GetString("id")));
    }

    [Fact]
    public void MathScoresRightAnswersAndEndsAfterSixtySeconds()
    {
        Play p = new Play();
        p.Register("ANNA");
        // With cuori set to 9, one press of updatevite brings profile field 4 to 10, and the
        // second press checks that it stays at 10.
        Play.Server("updatevite", "id", PlayerPrefs.GetString("id"), "cuori", "9");
        p.Do("load Home", "load GameSum", "press updatevite");
        Assert.Equal("10", Play.Profile()[4]);
        p.Do("press updatevite", "press closetutorialpanel");
        Assert.Equal("10", Play.Profile()[4]);
        Write(p, int.Parse(Calculated(FirstCalc())));
        Assert.Equal("100", Play.T("punti").text);
        // 99 is sent as the wrong answer; it must turn oldres red and take the score from 100 back
        // to 0.
        p.Do("press writenumber9", "press writenumber9", "press checkvalue");
        Assert.Equal(Color.red, Play.T("oldres").color);
        Assert.Equal("0", Play.T("punti").text);
        p.Do("wait 61");
        Assert.True(Play.O("gameoverpanel").activeSelf);
        Assert.Equal("1", Play.T("giuste").text);
        Assert.Equal("1", Play.T("sbagliate").text);
    }

    [Fact]
    public void MathReverseRunsTheMathGameOnline()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Online("MATH REVERSE");
        Assert.Equal("GameSum2", Engine.scene);
        Assert.False(Play.O("backbutton").activeSelf);
        p.Do("press closetutorialpanel");
        Write(p, int.Parse(Calculated(FirstCalc())));
        GameOver(p, "1", "0");
    }

    [Fact]
    public void SumMeUpGrowsTheMultiplierEveryFiveAndShowsTheTutorialOnce()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Online("SUM ME UP");
        Assert.True(Play.O("tutorialpanel").activeSelf);
        p.Do("press closetutorialpanel");
        string start = Play.T("oldnum").text;
        for (int i = 0; i < 5; i++)
        {
            // Substring(2) drops the two characters in front of the number in plusnum. Five right
            // sums at 1x give 500, and then the multiplier reads 2x and pointg 200.
            Write(p, int.Parse(Play.T("oldnum").text) + int.Parse(Play.T("plusnum").text.Substring(2)));
        }
        Assert.Equal(new[] { "500", "2x", "200" }, new[] { Play.T("punti").text, Play.T("multip").text, Play.T("pointg").text });
        // Writing 0 is wrong here. It takes 500 down to 300, resets the multiplier to 1x and
        // oldnum to its starting value.
        Write(p, 0);
        Assert.Equal(new[] { "300", "1x", start }, new[] { Play.T("punti").text, Play.T("multip").text, Play.T("oldnum").text });
        Assert.Equal(Color.red, Play.T("oldnum").color);
        GameOver(p, "5", "1");
        // A second visit must skip the tutorial and show a fresh 60 s timer.
        p.Do("press confirmgameover", "load GameSumNumber");
        Assert.False(Play.O("tutorialpanel").activeSelf);
        Assert.Equal("60 s", Play.T("timer").text);
    }

    [Fact]
    public void SubtractMeDownEndsWithATimeBonusBelowZero()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Online("SUBTRACT ME DOWN");
        p.Do("press closetutorialpanel");
        // The loop answers right until the next difference would fall below zero, counting the
        // answers in right.
        int minus = int.Parse(Play.T("minusnum").text.Substring(2)), right = 0;
        do
        {
            foreach (char d in (int.Parse(Play.T("oldnum").text) - minus).ToString())
            {
                p.Do("press writenumber " + d);
            }
            p.Do("press checkvalue");
            right++;
        }
        while (int.Parse(Play.T("oldnum").text) - minus >= 0);
        // Integer division gives 100 for answers 0 to 4 and 200 for answers 5 to 9, so 7 right
        // answers earn 5×100 + 2×200 = 900. A score above that shows the bonus.
        int earned = Enumerable.Range(0, right).Sum(i => 100 * (1 + i / 5));
        Assert.True(Punti() > earned);
        // The match ends long before 60 s, so 1.1 s is enough for the game over panel to appear.
        p.Do("wait 1.1");
        Assert.True(Play.O("gameoverpanel").activeSelf);
        Assert.Equal(right.ToString(), Play.T("giuste").text);
    }

    static int[] Numbers()
    {
        return Tiles().Select(t => int.Parse(t.GetComponentInChildren<Text>().text)).ToArray();
    }

    // BIG PIECE and LITTLE PIECE: right and wrong taps in turn; each right one scores on the new numbers.
    static void Pieces(Play p, bool greatest)
    {
        p.Do("press closetutorialpanel");
        int right = 0, wrong = 0;
        while (right < 5)
        {
            int[] n = Numbers();
            int before = Punti();
            // A wrong tap only ever follows a right one, and only when the numbers differ, so that
            // the opposite extreme is surely wrong. The taps alternate right, wrong, right, and so
            // on, which gives up to 4 wrong taps before the fifth right one.
            if (right > wrong && n.Distinct().Count() > 1)
            {
                Tap(p, System.Array.IndexOf(n, greatest ? n.Min() : n.Max()));
                wrong++;
                Assert.True(Punti() < before);
            }
            else
            {
                Tap(p, System.Array.IndexOf(n, greatest ? n.Max() : n.Min()));
                right++;
                Assert.True(Punti() > before);
            }
        }
        GameOver(p, "5", wrong.ToString());
    }

    [Fact]
    public void BigPieceScoresTheGreatestNumber()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Online("BIG PIECE");
        Pieces(p, true);
    }

    [Fact]
    public void LittlePieceScoresTheSmallestNumber()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Online("LITTLE PIECE");
        Pieces(p, false);
    }

    [Fact]
    public void ColorsScoresTheOtherTileAndGrowsTheGrid()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Online("COLORS");
        p.Do("press closetutorialpanel");
        Assert.Equal(9, Tiles().Length);
        for (int i = 0; i < 4; i++)
        {
            // The tile whose colour occurs exactly once is the one to tap. Four such taps must
            // grow the grid from 9 to 16 tiles and give 400 points.
            Color[] c = Tiles().Select(t => t.GetComponent<Image>().color).ToArray();
            Tap(p, System.Array.FindIndex(c, x => c.Count(y => y == x) == 1));
        }
        Assert.Equal(16, Tiles().Length);
        Assert.Equal(400, Punti());
        Color[] colors = Tiles().Select(t => t.GetComponent<Image>().color).ToArray();
        // Tapping a colour that repeats is wrong and takes 400 down to 300.
        Tap(p, System.Array.FindIndex(colors, x => colors.Count(y => y == x) > 1));
        Assert.Equal(300, Punti());
        GameOver(p, "4", "1");
    }

    [Fact]
    public void MemoryScoresPairsAndDealsANewBoard()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Online("MEMORY");
        p.Do("press closetutorialpanel");
        // The card names are read once, before any tap, and pairs are found by matching names in
        // this list.
        string[] cards = Tiles().Select(t => t.name).ToArray();
        int other = System.Array.FindIndex(cards, c => c != cards[0]);
        Tap(p, 0);
        Tap(p, other);
        // After the mismatched pair and a 1 s wait, every card must show backcard again and the
        // score must stay at 0.
        p.Do("wait 1");
        Assert.Equal(0, Punti());
        Assert.All(Tiles(), t => Assert.Equal("backcard", t.GetComponentInChildren<Image>().sprite.name));
        GameObject board = Tiles()[0].gameObject;
        foreach (string pair in cards.Distinct())
        {
            Tap(p, System.Array.IndexOf(cards, pair));
            Tap(p, System.Array.LastIndexOf(cards, pair));
        }
        // Once every pair is open, a further tap is refused. The 6 cards make 3 pairs and 300
        // points.
        Assert.Equal("button 1 cannot be tapped", Tap(p, 0));
        Assert.Equal(300, Punti());
        p.Do("wait 1");
        // After 1 s a new board of 6 cards must replace the old objects, not reuse them.
        Assert.NotSame(board, Tiles()[0].gameObject);
        Assert.Equal(6, Tiles().Length);
        GameOver(p, "3", "1");
    }

    [Fact]
    public void AMatchIsPlayedByTwoUsersAndEndsInBothLists()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Online("MATH");
        p.Do("press closetutorialpanel");
        string first = FirstCalc();
        Write(p, int.Parse(Calculated(first)));
        p.Do("wait 61", "press confirmgameover", "wait 0.5");
        Assert.Equal("Home", Engine.scene);
        p.Register("BOB");
        string bob = PlayerPrefs.GetString("id");
        // BOB joins the match that ANNA left open: the wait lets gametxt show MATH before the game
        // starts.
        p.Do("press PlayClick", "wait 5");
        Assert.Equal("MATH", Play.T("gametxt").text);
        p.Do("wait 3", "press closetutorialpanel");
        Assert.Equal("GameSum", Engine.scene);
        // BOB must be dealt the same first sum as ANNA, so both answers of his can be worked out
        // the same way.
        Assert.Equal(first, FirstCalc());
        Write(p, int.Parse(Calculated(first)));
        Write(p, int.Parse(Calculated(FirstCalc())));
        p.Do("wait 61", "press confirmgameover", "wait 0.5", "press showgamelist");
        // BOB's 200 beats ANNA's 100, and the game list shows the +30 and +50 that his punti and
        // monete then hold.
        Assert.Equal(new[] { "ANNA", "BOB", "100", "200", "+30", "+50" },
            new[] { "User1", "User2", "Puntiuser1", "Puntiuser2", "puntip", "coinp" }.Select(n => Play.Texts(Play.O("gameuserlist(Clone)"))[n]));
        Assert.Equal(new[] { "30", "550" }, new[] { Play.T("punti").text, Play.T("monete").text });
        // The getclassifica answer lists BOB first with 30 and ANNA with 0.
        Assert.Equal("BOB,30,0;ANNA,0,0;", Play.Server("getclassifica", "id", bob));
    }
}
