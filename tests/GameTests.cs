using System.Data;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    static string Answer(string calc)
    {
        return new DataTable().Compute(calc.Replace(" =", "").Replace("x", "*").Replace(":", "/"), null).ToString();
    }

    static string Digits(string number)
    {
        return string.Join(" ", number.Select(d => "press writenumber" + d));
    }

    [Fact]
    public void MathScoresRightAnswersAndEndsAfterSixtySeconds()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Do("load GameSum", "press closetutorialpanel");
        string first = Play.O("scrolllist").GetComponentInChildren<Text>().text;
        foreach (char d in Answer(first))
        {
            p.Do("press writenumber" + d);
        }
        p.Do("press checkvalue");
        Assert.Equal("100", Play.T("punti").text);
        p.Do("press writenumber9", "press writenumber9", "press checkvalue");
        Assert.Equal(Color.red, Play.T("oldres").color);
        p.Do("wait 61");
        Assert.True(Play.O("gameoverpanel").activeSelf);
        Assert.Equal("1", Play.T("giuste").text);
        Assert.Equal("1", Play.T("sbagliate").text);
    }
}
