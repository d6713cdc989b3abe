/*
 * Plays the Blocks game through the Play host: tests build boards by setting block types straight
 * into Game.lines, send arrow, Space and Return keys and waits, then check the printed log for
 * sounds with their pan, text changes and scene loads, and the saved Blocks high score. Rows count
 * up from 0 at the ground to 9 at the top, and a new game's first block falls from row 9 of column
 * 1. Times reads the stamps at the start of log lines so tests can check the order and spacing of
 * sounds.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Kind = BG_Blocks.blockType;

public class BlocksTests
{
    static BG_GameManager Game { get { return GameObject.FindWithTag("GameManager").GetComponent<BG_GameManager>(); } }

    /// <summary>
    /// y picks the row and x the column; row 0 is the ground, where a dropped block lands.
    /// </summary>
    static BG_Blocks Block(int x, int y) { return Game.lines[y].blocks[x]; }

    // the highest block of a column: the falling one
    static Kind Top(int x)
    {
        for (int y = 9; y >= 0; y--)
            if (Block(x, y).getType() != Kind.Empty) return Block(x, y).getType();
        return Kind.Empty;
    }

    /// <summary>
    /// Returns the lowest-numbered kind not listed, counting up from 0, so Other(t) differs from t
    /// and Other(t, u) differs from both.
    /// </summary>
    static Kind Other(params Kind[] not)
    {
        for (int i = 0; ; i++)
            if (Array.IndexOf(not, (Kind)i) < 0) return (Kind)i;
    }

    /// <summary>
    /// Expects each matching line to begin with an eight-character time stamp, parsed with the
    /// invariant culture so a dot is the decimal point on any machine; the result keeps the log's
    /// order.
    /// </summary>
    static float[] Times(string output, string what)
    {
        return output.Split('\n').Where(l => l.Contains(what)).Select(l => float.Parse(l.Substring(0, 8), System.Globalization.CultureInfo.InvariantCulture)).ToArray();
    }

    static long Saved { get { return SaveLoadManager.LoadScore(SaveLoadManager.Games.BLOCKS).gameScores[0]; } }

    static void Save(long score)
    {
        SaveLoadManager.SaveGame(SaveLoadManager.Games.BLOCKS, new HighScore(new long[] { score }, new float[1]));
    }

    // column 1 filled to row 7 without three of a kind, then two blocks dropped into it: a score of 2
    static string FillColumn(long saved)
    {
        Play.Start("Blocks", "NEW_GAME_FROM_TUTORIAL");
        if (saved > 0) Save(saved);
        Kind a = Other(Top(1)), b = Other(Top(1), a);
        for (int y = 0; y < 8; y++) Block(1, y).setType(y % 2 == 0 ? a : b);
        return Play.Do("key DownArrow", "wait 2.2", "key DownArrow", "wait 15");
    }

    [Fact]
    public void FirstNewGameTeachesSixStepsThenPlays()
    {
        Play.Start("Blocks");
        string tutorial = Play.Do("key Space", "wait 11");
        string[] steps = { "startSound", "welcome", "info0", "info_pc0", "info_pc1", "speedUpInfo", "infoEnd", "BlockSound plays" };
        int[] at = steps.Select(s => Play.Output.IndexOf(s)).ToArray();
        // Every step must appear, and their first positions must rise in the listed order; the
        // whole log is passed as the failure message.
        Assert.True(at.All(i => i >= 0) && at.SequenceEqual(at.OrderBy(i => i)), Play.Output);
        // Space during the first run's tutorial skips nothing, and only after it ends is the
        // tutorial marked skippable.
        Assert.DoesNotContain("skipSound", tutorial);
        Assert.True(SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.BLOCKS]);

        Play.Restart("Blocks");
        string welcome = Play.Do("wait 3");
        Assert.Contains("plays welcome", welcome);
        Assert.DoesNotContain("info0", welcome);
        Assert.Contains("BlockSound plays", welcome);

        Play.Restart("Blocks");
        string skipped = Play.Do("wait 0.5", "key Return");
        Assert.Contains("plays skipSound", skipped);
        Assert.Contains("BlockSound plays", skipped);
    }

    [Fact]
    public void WelcomeRepeatedStartsTheGameAfterTheRepeat()
    {
        Play.Start("Blocks", "NEW_GAME_FROM_TUTORIAL");
        Play.Restart("Blocks");
        string output = Play.Do("wait 1", "call SettingsRepeatInstruction RepeatInstruction", "wait 6");
        float[] welcome = Times(output, "plays welcome");
        // The first falling-block sound must come after the second welcome, so the repeat holds
        // back the start of play.
        Assert.True(welcome.Length == 2 && Times(output, "BlockSound plays")[0] > welcome[1], output);
    }

    [Fact]
    public void TutorialPlaysTheStepsSkippableWithSpaceOrReturn()
    {
        Play.Start("Blocks", "TUTORIAL");
        Assert.Contains("plays startSound", Play.Output);
        string skipped = Play.Do("wait 0.5", "key Space", "key Return");
        Assert.Equal(2, Times(skipped, "plays skipSound").Length);
        Assert.Contains("plays info0", skipped);
        Assert.Contains("plays info_pc0", skipped);
    }

    [Fact]
    public void BlockFallsByColumnMovesAndDrops()
    {
        Play.Start("Blocks", "NEW_GAME_FROM_TUTORIAL");
        Kind kind = Block(1, 9).getType();
        Assert.Matches("BlockSound plays blocks\\d pan -0.5", Play.Output);
        Assert.Contains("BlockSound plays blocks", Play.Do("wait 1.1"));
        Assert.Equal(kind, Block(1, 8).getType());
        Assert.Equal(Kind.Empty, Block(1, 9).getType());

        Assert.Contains("GameManager plays switchLeft pan -1", Play.Do("key LeftArrow"));
        Assert.Equal(kind, Block(0, 8).getType());
        Assert.Contains("plays hitWall pan -1", Play.Do("key LeftArrow"));

        // the score reaches the easter egg's threshold
        typeof(BG_GameManager).GetField("eggThreshold", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Game, 1);
        string drop = Play.Do("key DownArrow", "wait 1.1");
        Assert.Contains("NumberReader plays eggs", drop);
        Assert.Contains("BlockDrop plays fastDown pan -1", drop);
        Assert.Contains("BlockDrop plays hitGround", drop);
        Assert.Contains("Score shows \"Score: 1\"", drop);
        Assert.Equal(kind, Block(0, 0).getType());
        Assert.Matches("BlockSound plays blocks\\d pan -1", Play.Do("wait 1"));
    }

    [Fact]
    public void LevelRisesEachMinuteAndBlocksFallFaster()
    {
        Play.Start("Blocks", "NEW_GAME_FROM_TUTORIAL");
        // Seventy seconds in all pass the one-minute mark, so the level reaches 2.
        string minute = Play.Do("wait 25", "key RightArrow", "wait 25", "key RightArrow", "wait 20");
        Assert.Contains("Level shows \"Level 2\"", minute);
        Assert.Contains("plays levelUp", minute);
        Assert.Contains("plays nextLevel", minute);

        float[] falls = Times(Play.Do("key DownArrow", "wait 5"), "BlockSound plays");
        // After the level rise, the gap between the last two fall sounds must lie between 0.85 and
        // 0.95 seconds.
        Assert.InRange(falls[falls.Length - 1] - falls[falls.Length - 2], 0.85f, 0.95f);
    }

    [Fact]
    public void FullColumnWarnsEndsTheGameAndSavesTheScore()
    {
        string output = FillColumn(0);
        Assert.Contains("Warning1 plays warning pan -0.34", output);
        string[] end = { "plays gameOver", "plays newHighScore", "plays youGathered", "plays points", "plays lost", "loads scene MainMenu" };
        int[] at = end.Select(s => output.IndexOf(s)).ToArray();
        Assert.True(at.All(i => i >= 0) && at.SequenceEqual(at.OrderBy(i => i)), output);
        Assert.Equal(2, Saved);
    }

    [Fact]
    public void HighScoreKeepsTheBest()
    {
        // A saved 5 beats this game's 2, so no new high score is read and 5 stays; a saved 1 loses
        // to 2, which replaces it.
        Assert.DoesNotContain("newHighScore", FillColumn(5));
        Assert.Equal(5, Saved);
        Assert.Contains("plays newHighScore", FillColumn(1));
        Assert.Equal(2, Saved);
    }

    [Fact]
    public void HighScoreReadsTheScoreAgainOnSpaceReturnOrDoubleClick()
    {
        Play.Start("Blocks", "HIGH_SCORE");
        Assert.Contains("There is no high score", Play.Output);
        Assert.Contains("plays noScoreSaved", Play.Output);

        Save(16);
        Play.Restart("Blocks", "HIGH_SCORE");
        Assert.Contains("HighScoreText shows \"16 POINTS\"", Play.Output);
        Assert.Contains("plays highestScore", Play.Output);
        Assert.Contains("plays repeatHighScore_pc", Play.Do("wait 5"));
        Assert.Contains("plays highestScore", Play.Do("key Space"));
        Assert.Contains("plays highestScore", Play.Do("wait 5", "key Return"));
        // A single click followed by a second's pause repeats nothing; two clicks in a row repeat
        // the score.
        Assert.DoesNotContain("highestScore", Play.Do("wait 5", "down Mouse0", "up Mouse0", "wait 1"));
        Assert.Contains("plays highestScore", Play.Do("down Mouse0", "up Mouse0", "down Mouse0", "up Mouse0"));

        Save(1);
        Play.Restart("Blocks", "HIGH_SCORE");
        Assert.Contains("HighScoreText shows \"1 POINT\"", Play.Output);
        // The newline makes the match exactly the singular clip point, not points.
        Assert.Contains("plays point\n", Play.Do("wait 3"));
    }

    [Fact]
    public void ThreeInARowClearAndScoreBlocksAboveFallAndClearAgain()
    {
        Play.Start("Blocks", "NEW_GAME_FROM_TUTORIAL");
        Kind t = Top(1), u = Other(t), w = Other(t, u);
        // rows from 0: t _ t u / w _ u u / _ _ _ w; the falling t completes row 0, the u above falls beside
        // u u and clears with them, then the w on top of column 3 falls to the ground
        Block(0, 0).setType(t); Block(2, 0).setType(t); Block(3, 0).setType(u);
        Block(0, 1).setType(w); Block(2, 1).setType(u); Block(3, 1).setType(u); Block(3, 2).setType(w);

        string output = Play.Do("key DownArrow", "wait 3");
        // Six clear sounds, the three t of row 0 and then the three u; the score is 1 for the drop
        // plus 1 per cleared block, 1 + 6 = 7.
        Assert.Equal(6, Times(output, "ClearSound plays clearBlocks0").Length);
        Assert.Contains("BlockDrop plays hitGround", output);
        Assert.Contains("Score shows \"Score: 7\"", output);
        Assert.Equal(w, Block(0, 0).getType());
        Assert.Equal(w, Block(3, 0).getType());
        Assert.Equal(Kind.Empty, Block(2, 0).getType());
        for (int x = 0; x < 4; x++)
            Assert.Equal(Kind.Empty, Block(x, 1).getType());
    }

    [Fact]
    public void TwoBlocksFallingIntoOneGroupClearItOnce()
    {
        Play.Start("Blocks", "NEW_GAME_FROM_TUTORIAL");
        Kind t = Top(1), u = Other(t);
        // rows from 0: t _ t u / _ _ u _ / _ _ u _; the falling t clears row 0, then both u of column 2 fall beside the third
        Block(0, 0).setType(t); Block(2, 0).setType(t); Block(3, 0).setType(u);
        Block(2, 1).setType(u); Block(2, 2).setType(u);

        string output = Play.Do("key DownArrow", "wait 3");
        // Row 0 gives 1 + 3 and the three u clear once for 3 more, 7 in all; no extra point comes
        // from the second u falling into the group.
        Assert.Contains("Score shows \"Score: 7\"", output);
        Assert.DoesNotContain("Score: 8", output);
    }

    [Fact]
    public void ThreeInAColumnClearTwoDoNot()
    {
        Play.Start("Blocks", "NEW_GAME_FROM_TUTORIAL");
        Kind t = Top(1);
        Block(1, 0).setType(t); Block(1, 1).setType(t);
        string three = Play.Do("key DownArrow", "wait 1.5");
        Assert.Equal(3, Times(three, "ClearSound plays").Length);
        // Three stacked t clear with three sounds, scoring 1 for the drop plus 3, so 4.
        Assert.Contains("Score shows \"Score: 4\"", three);

        Kind k = Top(1);
        Block(1, 0).setType(k);
        // Only two k stack here, so nothing clears and the dropped k stays in row 1.
        string two = Play.Do("key DownArrow", "wait 1.5");
        Assert.DoesNotContain("ClearSound", two);
        Assert.Contains("BlockDrop plays hitGround", two);
        Assert.Equal(k, Block(1, 1).getType());
    }
}
