/*
 * Exercises the slot machine through Play: the tutorial, bet limits, pulls and their saved money,
 * continue, high score and the winnings table, plus the pay table read directly from `SM_WinRate`.
 * `Game` and `Bet` look up scene objects on every call, so they follow the current scene after a
 * restart. `PullUntil` resets the money before each pull and repeats until the seeded randomness
 * gives the wanted outcome.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SlotMachineTests
{
    static SM_GameManager Game { get { return GameObject.FindWithTag("GameManager").GetComponent<SM_GameManager>(); } }

    static string Bet { get { return GameObject.Find("Bet").GetComponent<UnityEngine.UI.Text>().text; } }

    // pulls the lever until the outcome wanted (a win, or a loss), each pull from the given money
    static string PullUntil(bool win, long money)
    {
        // After 40 pulls without the wanted outcome it returns null, and callers that search the
        // result then fail.
        for (int i = 0; i < 40; i++)
        {
            // Resetting the money makes each pull start from the same amount; a loss from 100 with
            // bet 10 leaves 90.
            Game.money = money;
            string said = Play.Do("key Space", "wait 12");
            // A pull counts as a win when the winning-money announcement is played.
            if (said.Contains("plays winningMoney") == win) return said;
        }
        return null;
    }

    // a new game, out of the tutorial by its skip button: money 100, bet 10
    static void InGame()
    {
        Play.Start("SlotMachine");
        // Calls the skip method directly instead of pressing a key.
        Play.Do("call GameManager QuitTutorial", "wait 5");
    }

    [Fact]
    public void FirstNewGamePlaysTheTutorialThenTheGame()
    {
        Play.Start("SlotMachine");
        Assert.Contains("plays slot_Instructions_1_pc", Play.Do("wait 3"));
        // In the tutorial, the down arrow pulls the lever.
        string lever = Play.Do("wait 7", "key DownArrow", "wait 12");
        Assert.Contains("LeverAudio plays", lever);
        Assert.Contains("plays slot_Instructions_3_pc", lever);
        string bet = Play.Do("key LeftArrow", "wait 15");
        Assert.Contains("Bet shows \"1\"", bet);
        Assert.Contains("plays slot_Instructions_5", bet);
        Assert.Contains("plays winningsTable", Play.Do("key UpArrow", "wait 40"));
        string game = Play.Do("key Space", "wait 7");
        Assert.Equal(SM_GameManager.Game.Game, Game.currentState);
        Assert.Contains("SpinAudio plays spin_sound", game);

        // The data folder is kept, so the finished tutorial is remembered and not played again.
        Play.Restart("SlotMachine");
        string again = Play.Do("wait 4");
        Assert.Contains("plays welcome", again);
        Assert.DoesNotContain("slot_Instructions", again);
        Assert.Contains("plays you_Now_Have", again);
        Assert.Equal(SM_GameManager.Game.Game, Game.currentState);
    }

    [Fact]
    public void GameChangesTheBetSaysTheMoneyAndReadsTheTable()
    {
        InGame();
        // The right arrow raises the bet from 10 to 100, and the left arrow lowers it back.
        Assert.Contains("Bet shows \"100\"", Play.Do("key RightArrow", "wait 3"));
        Assert.Contains("Bet shows \"10\"", Play.Do("key LeftArrow", "wait 3"));
        Assert.Contains("plays you_Now_Have", Play.Do("key Return", "wait 3"));
        Assert.Contains("plays winningsTable", Play.Do("key UpArrow", "wait 1"));
    }

    [Fact]
    public void PullPaysAWinTakesALossAndSavesTheMoney()
    {
        InGame();
        string loss = PullUntil(false, 100);
        Assert.Contains("MiddleReel plays", loss);
        Assert.Equal(90, Game.money);
        // The pull's result is saved at once to AudioHubScores.xml in the data folder.
        Assert.Contains("<Money>90</Money>", File.ReadAllText(Path.Combine(Play.DataFolder, "AudioHubScores.xml")));

        string win = PullUntil(true, 100);
        Assert.Contains("WinAudio plays winSounds", win);
        Assert.Contains("WinningsDisplay(Clone) shows \"+", win);
        Assert.True(Game.money > 100);
        // The winnings display is gone once the pull's wait is over.
        Assert.Null(GameObject.Find("WinningsDisplay(Clone)"));
    }

    [Fact]
    public void MoneyAtZeroIsGameOver()
    {
        InGame();
        // With the bet at 1, a lost pull from 1 leaves no money.
        Play.Do("key LeftArrow", "wait 3");
        string over = PullUntil(false, 1);
        Assert.Contains("plays lostAllMoney", over);
        Assert.Contains("loads scene", over);
    }

    [Fact]
    public void ContinueResumesTheSavedMoney()
    {
        InGame();
        PullUntil(false, 5000);
        Play.Restart("SlotMachine", "CONTINUE");
        // 5000 minus the bet of 10; the money display groups thousands.
        Assert.Equal(4990, Game.money);
        Assert.Contains("Money shows \"4,990\"", Play.Output);
        Assert.Contains("plays you_Now_Have", Play.Output);
    }

    [Fact]
    public void WinningsTableIsReadThenGoesBack()
    {
        Play.Start("SlotMachine", "WINNINGS_TABLE");
        string table = Play.Do("wait 45");
        Assert.Contains("plays winningsTable", Play.Output);
        Assert.Contains("plays D", table);
        Assert.Contains("loads scene", table);
    }

    [Fact]
    public void HighScoreReadsTheHighestMoneySaved()
    {
        Play.Start("SlotMachine", "HIGH_SCORE");
        Assert.Contains("plays noScoreSaved", Play.Output);

        // This starts another fresh data folder, so the high score saved below is the only one.
        InGame();
        Game.money = 2500;
        // leaving says the new high score, then goes to the main menu
        string leaving = Play.Do("key Escape", "wait 0.5");
        Assert.Contains("plays newHighScore", leaving);
        // The high-score announcement plays before the scene changes, and the main menu loads a
        // moment later.
        Assert.DoesNotContain("loads scene", leaving);
        Assert.Contains("loads scene MainMenu", Play.Do("wait 1"));
        Play.Restart("SlotMachine", "HIGH_SCORE");
        Play.Do("wait 8");
        Assert.Contains("plays highestScore", Play.Output);
        Assert.Contains("plays repeatHighScore_pc", Play.Output);
        // Return repeats the score, without the instruction on how to repeat it.
        string again = Play.Do("key Return", "wait 6");
        Assert.Contains("plays highestScore", again);
        Assert.DoesNotContain("repeatHighScore", again);
    }

    [Fact]
    public void PayTable()
    {
        Play.Start("SlotMachine");
        SM_WinRate rate = GameObject.FindWithTag("WinManager").GetComponent<SM_WinRate>();
        // Each row gives three reels, the expected multiplier and the win level; the last row pays
        // nothing.
        var table = new (SlotType, SlotType, SlotType, int multiplier, int win)[]
        {
            (SlotType.A, SlotType.E, SlotType.B, 2, 1), (SlotType.E, SlotType.C, SlotType.E, 50, 2),
            (SlotType.E, SlotType.E, SlotType.E, 10000, 3), (SlotType.A, SlotType.A, SlotType.A, 5, 1),
            (SlotType.B, SlotType.B, SlotType.B, 25, 2), (SlotType.C, SlotType.C, SlotType.C, 1000, 3),
            (SlotType.D, SlotType.D, SlotType.D, 10000, 3), (SlotType.A, SlotType.A, SlotType.B, 0, 0),
        };
        foreach (var row in table)
        {
            rate.setCombination(new[] { row.Item1, row.Item2, row.Item3 });
            Assert.Equal(row.multiplier, rate.getMultiplier());
            Assert.Equal(row.multiplier > 0, rate.getWinStatus());
            Assert.Equal(row.win, rate.getWin());
            // The sound index is the win level minus one, or 0 for a loss: (E, C, E) has win level
            // 2 and sound 1.
            Assert.Equal(row.win > 0 ? row.win - 1 : 0, rate.getWinSound());
        }
    }

    [Fact]
    public void BetStaysBetweenOneAndTheMoney()
    {
        InGame();
        Play.Do("key LeftArrow", "wait 3");
        // The bet is already 1, so a lower press plays the left stop sound and the bet stays 1.
        Assert.Contains("StopAudio plays stopSoundLeft", Play.Do("key LeftArrow"));
        Assert.Equal("1", Bet);
        // From 1, two presses reach 100 (1, 10, 100); a third would go above the money of 100, so
        // it is refused.
        Play.Do("key RightArrow", "key RightArrow", "wait 3");
        string refused = Play.Do("key RightArrow", "wait 3");
        Assert.Contains("StopAudio plays stopSoundRight", refused);
        Assert.Contains("plays not_Enough_Money", refused);
        Assert.Equal("100", Bet);
    }

    [Fact]
    public void BetIsReducedWhenTheMoneyFallsUnderIt()
    {
        InGame();
        Play.Do("key RightArrow", "wait 3");
        // A lost pull at bet 100 from 150 leaves 50, below the bet, so the bet drops to 10.
        string reduced = PullUntil(false, 150);
        Assert.Equal(50, Game.money);
        Assert.Equal("10", Bet);
        // The coins sound is checked only in the output after the reduced-bet announcement.
        Assert.Contains("plays coins", reduced.Substring(reduced.IndexOf("plays betReduced")));
    }
}
