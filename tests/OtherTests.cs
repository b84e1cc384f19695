/*
 * Covers a Sudoku round and the BonusStage cloud spawner, reading the creategrid component
 * directly to get the puzzle and its solution.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OtherTests
{
    [Fact]
    public void SudokuMarksWrongCellsAndCountsAWin()
    {
        Play p = new Play();
        p.Register("ANNA");
        p.Do("press Sudoku", "press Sudokueasy");
        creategrid s = GameConsole.Find<creategrid>("Sudoku");
        string[] puzzle = s.gameeasy[s.g].Split(','), solution = s.gamesoleasy[s.g].Split(',');
        // Empty cells are those holding 0 in the puzzle; tap n selects the n-th of them, which the
        // loop below relies on.
        int[] empty = Enumerable.Range(0, 81).Where(i => puzzle[i] == "0").ToArray();
        Text first = s.grid[empty[0]].GetComponent<Text>();
        p.Do("show", "tap 1");
        Assert.True(Play.O("pnum").activeSelf);
        // Writes a digit sure to be wrong, 2 if the answer is 1 and 1 otherwise, so the check
        // marks the cell red.
        p.Do("press write" + (solution[empty[0]] == "1" ? "2" : "1"), "press checkall");
        Assert.False(Play.O("pnum").activeSelf);
        Assert.Equal(Color.red, first.color);
        Assert.False(Play.O("winpanel").activeSelf);
        p.Do("tap 1", "press write0");
        Assert.Equal("", first.text);
        for (int k = 0; k < empty.Length; k++)
        {
            p.Do("tap " + (k + 1), "press write" + solution[empty[k]]);
        }
        p.Do("press checkall");
        Assert.True(Play.O("winpanel").activeSelf);
        Assert.Equal(Color.green, first.color);
        Assert.Equal(1, PlayerPrefs.GetInt("easycount"));
        // One easy win lowers the medium counter from -5 to -4.
        p.Do("press closewin", "press Sudoku");
        Assert.Equal("-4", Play.T("mediumc").text);
    }

    [Fact]
    public void BonusStageAddsACloudEveryTwoSecondsFromEitherSide()
    {
        Play p = new Play();
        // Four seconds yield three clouds; specialcloud clones come in at x -1000 and the rest at
        // 1000.
        p.Do("load BonusStage", "wait 4");
        Transform[] clouds = Play.O("specialcloudpanel").transform.Cast<Transform>().ToArray();
        Assert.Equal(3, clouds.Length);
        Assert.All(clouds, c => Assert.Equal(c.name == "specialcloud(Clone)" ? -1000 : 1000, c.localPosition.x));
    }
}
