/*
 * Checks the hunt game by playing it: holding Space draws the bow, the pointer is placed relative
 * to the animal object Target, and releasing Space shoots. Tests read the private currentScore
 * through reflection. They check the order of the played clips with InOrder. They cover the
 * opening and tutorial, the aiming beeps, hits and misses, the end of a hunt with its high score,
 * continuing a save, idle prompts and the score's bonuses.
 */
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class HuntTests
{
    /// <summary>
    /// reads the private currentScore of the Hunt on the tagged GameManager; if the field is
    /// renamed, GetField returns null and GetValue throws
    /// </summary>
    static int Score
    {
        get
        {
            Hunt game = GameObject.FindWithTag("GameManager").GetComponent<Hunt>();
            return (int)typeof(Hunt).GetField("currentScore", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        }
    }

    // moves the pointer (dx, dy) world units from the animal (72 pixels a unit)
    static string Near(float dx = 0, float dy = 0)
    {
        Vector3 at = GameObject.Find("Target").transform.position;
        // 640, 360 is the screen centre in pixels, so a target at (1, -2) with no offset gives
        // "mouse 712 216"; the invariant culture keeps a point, not a comma, in the numbers
        return string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", 640 + (at.x + dx) * 72, 360 + (at.y + dy) * 72);
    }

    // draws the bow, aims (dx, dy) from the animal and lets go
    static string Shoot(float dx = 0, float dy = 0)
    {
        // the bow is held 1.1 s before aiming, and the 8 s after release leave time for the hit or
        // miss and what follows it
        string said = Play.Do("down Space", "wait 1.1");
        said += Play.Do(Near(dx, dy));
        return said + Play.Do("up Space", "wait 8");
    }

    /// <summary>
    /// each search starts where the previous clip was found, so a clip found only before an earlier
    /// one fails with the whole output shown
    /// </summary>
    static void InOrder(string said, params string[] clips)
    {
        int at = 0;
        foreach (string clip in clips)
        {
            at = said.IndexOf("plays " + clip, at);
            Assert.True(at >= 0, clip + " missing or out of order in:\n" + said);
        }
    }

    /// <summary>
    /// 5 s into a new hunt the welcome, the first animal's name and the trumpet have played, its
    /// sound is heard and the target is enabled
    /// </summary>
    [Fact]
    public void NewGameWelcomesThenLetsTheFirstAnimalLoose()
    {
        Play.Start("Hunt");
        Play.Do("wait 5");
        InOrder(Play.Output, "WELCOME", "A_DEER", "trumpetClip");
        Assert.Contains("Target plays animalSounds0", Play.Output);
        Assert.True(GameObject.Find("Target").GetComponent<TargetController>().isEnabled());
    }

    [Fact]
    public void TutorialReadsTheThreeInstructionsThenHunts()
    {
        Play.Start("Hunt", "TUTORIAL");
        Play.Do("wait 10");
        InOrder(Play.Output, "WELCOME", "INSTRUCTION_DRAW_PC", "INSTRUCTION_TARGET_PC", "INSTRUCTION_SHOOT_PC", "A_DEER");
    }

    [Fact]
    public void DrawnBowBeepsFasterNearTheAnimalAndAHitBringsTheNext()
    {
        Play.Start("Hunt");
        Play.Do("wait 5", "down Space", "wait 1.1");
        Play.Do(Near(-6, -6));
        string far = Play.Do("wait 1");
        Play.Do(Near(-1.5f, -1.5f));
        string near = Play.Do("wait 1");
        // a second with the pointer 1.5 units off holds at least two more beeps than a second 6
        // units off
        Assert.True(Regex.Matches(near, "Beep plays").Count > Regex.Matches(far, "Beep plays").Count + 1, far + near);
        // the animal is right of and above the pointer
        Assert.Contains("Beep plays locationBeeps0 pan 0.", near);
        Assert.DoesNotContain("pan -", near);
        Assert.DoesNotContain("pitch 0.", near);

        // aiming right at the animal switches to the second beep clip, locationBeeps1
        Assert.Contains("Beep plays locationBeeps1", Play.Do(Near()));
        string hit = Play.Do("up Space", "wait 8");
        // a hit plays the release, the hit, the kill sound and the praise, then names the next
        // animal, a bear
        InOrder(hit, "RELEASE_", "HIT_", "killSounds0", "GOOD_SHOT_", "A_BEAR");
        Assert.True(Score > 0);
    }

    /// <summary>
    /// redrawing 0.1 s after the hit and again 3.5 s later plays no PULL_ and no arrow, and the
    /// bear is still announced
    /// </summary>
    [Fact]
    public void NoBowIsDrawnWhileAHitIsTakenOrTheNextAnimalAnnounced()
    {
        Play.Start("Hunt");
        Play.Do("wait 5", "down Space", "wait 1.1");
        Play.Do(Near());
        string said = Play.Do("up Space", "wait 0.1", "down Space", "wait 1.1", "up Space", "wait 3.5", "down Space", "wait 1.1", "up Space", "wait 4");
        Assert.DoesNotContain("PULL_", said);
        Assert.DoesNotContain("arrowFly", said);
        InOrder(said, "GOOD_SHOT_", "A_BEAR");
    }

    /// <summary>
    /// asking for the instruction 2.5 s into the hit still lets the bear be announced
    /// </summary>
    [Fact]
    public void ARepeatWhileAHitIsTakenStillBringsTheNextAnimal()
    {
        Play.Start("Hunt");
        Play.Do("wait 5", "down Space", "wait 1.1");
        Play.Do(Near());
        string said = Play.Do("up Space", "wait 2.5", "call SettingsRepeatInstruction RepeatInstruction", "wait 8");
        InOrder(said, "GOOD_SHOT_", "A_BEAR");
    }

    /// <summary>
    /// ten hits end the hunt; 30 s later the ending has read the time and the final score, called
    /// it a new record and gone back to the menu; the score read before the ending is the one
    /// HIGH_SCORE shows
    /// </summary>
    [Fact]
    public void TenAnimalsEndTheHuntWithANewHighScoreThatHighScoreReads()
    {
        Play.Start("Hunt");
        Play.Do("wait 5");
        for (int i = 0; i < 10; i++)
        {
            Assert.Contains("HIT_", Shoot());
        }
        int score = Score;
        Play.Do("wait 30");
        string ending = Play.Output;
        InOrder(ending, "HUNTED_ALL", "TIME", "SECONDS", "FINAL_SCORE", "POINTS", "NEW_RECORD");
        Assert.Contains("loads scene MainMenu", ending);
        // both phrases that lead an animal in
        Assert.Contains("plays NEXT_A", Play.Output);
        Assert.Contains("plays NEXT_B", Play.Output);

        Play.Restart("Hunt", "HIGH_SCORE");
        Play.Do("wait 12");
        Assert.Contains("HighScoreText shows \"Your highest score is " + score + " points\"", Play.Output);
        InOrder(Play.Output, "HIGHEST_SCORE", "POINTS", "REPEAT_HIGHSCORE_PC");
    }

    [Fact]
    public void HighScoreWithoutAHuntSaysThereIsNone()
    {
        Play.Start("Hunt", "HIGH_SCORE");
        Assert.Contains("HighScoreText shows \"There is no high score\n for this game yet.\"", Play.Output);
        Assert.Contains("plays NO_SCORE_SAVED", Play.Output);
    }

    /// <summary>
    /// 185 s without input brings three prompts and then game over
    /// </summary>
    [Fact]
    public void NoActionIsPromptedThenEndsTheHunt()
    {
        Play.Start("Hunt");
        string said = Play.Do("wait 185");
        InOrder(said, "NO_ACTION_1", "NO_ACTION_2", "NO_ACTION_3", "GAME_OVER");
        Assert.Contains("loads scene MainMenu", said);
    }

    /// <summary>
    /// one hit and one far miss before Escape; continuing restores the score, says two shots are
    /// left and brings back the second animal, animalSounds1, without the welcome
    /// </summary>
    [Fact]
    public void ContinueResumesTheSavedLevelAndShots()
    {
        Play.Start("Hunt");
        Play.Do("wait 5");
        Shoot();
        Shoot(6, 6);
        int score = Score;
        Play.Do("key Escape", "wait 1");

        Play.Restart("Hunt", "CONTINUE");
        Play.Do("wait 4");
        Assert.Equal(score, Score);
        string said = Play.Output;
        InOrder(said, "SHOTS_LEFT_2", "A_BEAR");
        Assert.DoesNotContain("WELCOME", said);
        Assert.Contains("Target plays animalSounds1", said);
    }

    /// <summary>
    /// hits after 5, 15 and 30 s score less each time, all above zero; a hit 0.5 units off scores
    /// less than the 5 s hit
    /// </summary>
    [Fact]
    public void ASoonerOrCloserHitScoresMore()
    {
        int[] scores = new int[3];
        float[] waits = { 5, 15, 30 };
        for (int i = 0; i < 3; i++)
        {
            Play.Start("Hunt");
            Play.Do("wait " + waits[i]);
            Assert.Contains("HIT_", Shoot());
            scores[i] = Score;
        }
        Assert.True(scores[0] > scores[1] && scores[1] > scores[2] && scores[2] > 0, string.Join(" ", scores));
        // a hit within 0.1 of the animal earns the closeness bonus
        Play.Start("Hunt");
        Play.Do("wait 5");
        Assert.Contains("HIT_", Shoot(0.5f));
        Assert.True(Score < scores[0], Score + " " + scores[0]);
    }

    // a hunt started (from the menu) with the visual aids off or on, maybe turned on before the hit
    static int HitScore(bool aidsOff, bool aidsOnAgain)
    {
        Play.Start("Hunt");
        // V before Escape turns the aids off, and the hunt is then started again from the menu
        // with ScreenManager.LoadScreen
        Play.Do("wait 1", aidsOff ? "key V" : "wait 0", "key Escape", "wait 1", "call ScreenManager LoadScreen Hunt false", "wait 5");
        // the optional V turns the aids back on inside the hunt
        Play.Do(aidsOnAgain ? "key V" : "wait 0");
        Assert.Contains("HIT_", Shoot());
        return Score;
    }

    /// <summary>
    /// a hunt started with the aids off scores twice as much, and turning them on mid-hunt brings
    /// the score back to the plain one
    /// </summary>
    [Fact]
    public void HuntingWithoutTheVisualAidsDoublesThePoints()
    {
        int seen = HitScore(false, false);
        Assert.Equal(2 * seen, HitScore(true, false));
        Assert.Equal(seen, HitScore(true, true));
    }

    /// <summary>
    /// with isPC false, a tap at (10, 10) during the hit still lets the kill sound, the praise and
    /// the bear play, with no error
    /// </summary>
    [Fact]
    public void OnTouchATapOnACornerWithTheBowDownCancelsNothing()
    {
        Play.Start("Hunt");
        SettingsManager.settings.isPC = false;
        Play.Do("wait 5", "down Space", "wait 1.1");
        Play.Do(Near());
        string said = Play.Do("up Space", "wait 2.2", "mouse 10 10", "down Mouse0", "up Mouse0", "wait 6");
        Assert.DoesNotContain("error", said);
        InOrder(said, "killSounds0", "GOOD_SHOT_", "A_BEAR");
    }

    /// <summary>
    /// each miss lowers the shots left, to 2 and then 1; the third miss ends the game with no score
    /// and no continue saved
    /// </summary>
    [Fact]
    public void ThreeMissesEndTheHunt()
    {
        Play.Start("Hunt");
        Play.Do("wait 5");
        string miss = Shoot(6, 6);
        InOrder(miss, "RELEASE_", "arrowFly", "MISS_", "SHOTS_LEFT_2");
        Assert.DoesNotContain("HIT_", miss);
        Assert.Equal(0, Score);
        Assert.Contains("SHOTS_LEFT_1", Shoot(6, 6));
        string last = Shoot(6, 6) + Play.Do("wait 3");
        InOrder(last, "MISS_", "GAME_OVER");
        Assert.Contains("loads scene MainMenu", last);
        Assert.False(SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.HUNT]);
    }
}
