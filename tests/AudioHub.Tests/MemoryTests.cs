/*
 * Drives the Memory game through Play's command strings and checks the announcements in the
 * output, the saved level, tries and scores, and the clip fields of the sound manager. The helpers
 * find the box array of the level being played and pick a box with the same animal or a different
 * one by comparing `animalStored`. This lets each test open pairs on purpose, whatever layout the
 * seeded Random produced. Each test begins with `Play.Start`; `Play.Restart` keeps the same data
 * folder, so continue and high-score runs read what the earlier run saved.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

public class MemoryTests
{
    /// <summary>
    /// Indexed by the integer value of `animalStored`, so the order here must follow that enum for
    /// the expected clip names to match.
    /// </summary>
    static readonly string[] AnimalClips = { "cat_meow_09", "chicken_cackle_03", "cow_moo_01", "frog_ribbit_01", "geese_02",
        "goat_bleat_15", "horse_whinny_01", "neighbor_dog03", "PigSqueal", "rooster_crow01", "SheepBaa", "turkey_01" };

    // the boxes of the level being played (only its grid is active)
    static Memory_Box[] Boxes()
    {
        // Looks for grids named Level1 to Level6 and takes the first one found; when there is
        // none, as in high-score mode, the result is null.
        for (int level = 1; level <= 6; level++)
        {
            GameObject grid = GameObject.Find("Level" + level);
            if (grid != null) return grid.GetComponent<Memory_BoxManager>().boxes;
        }
        return null;
    }

    static int Partner(int box)
    {
        Memory_Box[] boxes = Boxes();
        // `First` throws when no other box holds the same animal, so this relies on every animal
        // being stored at least twice.
        return Enumerable.Range(0, boxes.Length).First(i => i != box && boxes[i].animalStored == boxes[box].animalStored);
    }

    static int Stranger(int box)
    {
        Memory_Box[] boxes = Boxes();
        // Returns the lowest-numbered box whose animal differs; it throws if every box holds the
        // same animal.
        return Enumerable.Range(0, boxes.Length).First(i => boxes[i].animalStored != boxes[box].animalStored);
    }

    static string OpenPair(int first, int second)
    {
        // The wait after the second click gives the game time to settle the pair before the
        // caller's next command; only the output of these three commands is returned.
        return Play.Do("click Box" + first, "click Box" + second, "wait 1.5");
    }

    // finds every pair of the level at the first try, then waits for the next level's announcement
    static string SolveLevel()
    {
        // The count is read once, while `Partner` looks the boxes up again on every call.
        int count = Boxes().Length;
        var found = new System.Collections.Generic.HashSet<int>();
        string said = "";
        for (int box = 0; box < count; box++)
        {
            // Only the partner is recorded, because the loop never returns to the box it is on.
            // With pairs (0,3), (1,4) and (2,5), it opens 0–3, 1–4 and 2–5, then skips 3, 4 and 5:
            // three pairs in three tries.
            if (found.Contains(box)) continue;
            int partner = Partner(box);
            found.Add(partner);
            said += OpenPair(box, partner);
        }
        // The long wait lets the level-end announcements and the next level's start play out.
        return said + Play.Do("wait 8");
    }

    [Fact]
    public void NewGameAnnouncesTheBoxesKnocksOpensAndGoesToTheNextLevel()
    {
        Play.Start("Memory");
        // The start announcements are written by `Play.Start` before any command, so the whole
        // output is joined to the command output for the checks.
        string start = Play.Do("wait 8") + Play.Output;
        Assert.Contains("NumberReader plays Memory_Welcome", start);
        Assert.Contains("NumberReader plays Memory_Start_New_level", start);
        Assert.Contains("NumberReader plays Memory_Box_Ammount_6", start);

        // Box0 is expected to knock with pan -1 and Box2 with pan 1.
        Assert.Contains("GameManager plays wood_door_knock_01_one_Knock pan -1", Play.Do("enter Box0"));
        Assert.Contains("GameManager plays wood_door_knock_01_one_Knock pan 1", Play.Do("enter Box2"));
        string opened = Play.Do("click Box0", "wait 1");
        Assert.Contains("GameManager plays household_door_open_04 pan -1", opened);
        // The opened box plays its own animal's clip with the same pan as its door.
        Assert.Contains("GameManager plays " + AnimalClips[(int)Boxes()[0].animalStored] + " pan -1", opened);

        // the pair found stays open: solving the level clicks it again in vain, the tries stay 3
        string end = Play.Do("click Box" + Partner(0), "wait 1.5") + SolveLevel();
        Assert.Contains("NumberReader plays Memory_Finish_Level", end);
        Assert.Contains("NumberReader plays numbers3", end);
        Assert.Contains("NumberReader plays Memory_Box_Ammount_8", end);
        // The second level has eight boxes.
        Assert.Equal(8, Boxes().Length);
    }

    [Fact]
    public void TheLastLevelEndsTheGameWithItsScoreSavedAsTheHighScore()
    {
        Play.Start("Memory");
        Play.Do("wait 8");
        string said = "";
        for (int level = 0; level < 6; level++) said += SolveLevel();
        said += Play.Do("wait 20");
        Assert.Contains("NumberReader plays Memory_Finish_all", said);
        Assert.Contains("NumberReader plays Memory_New_Highscore", said);
        Assert.Contains("loads scene MainMenu", said);
        // 21 pairs in 21 tries: 100 points for each of the six levels
        HighScore best = SaveLoadManager.LoadScore(SaveLoadManager.Games.MEMORY);
        // Six levels at 100 points each give 600 as the best score.
        Assert.Equal(600, best.gameScores[0]);
        // A finished game leaves nothing to continue.
        Assert.False(SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.MEMORY]);

        // The data folder is kept, so high-score mode reads the score saved above.
        Play.Restart("Memory", "HIGH_SCORE");
        string read = Play.Do("wait 6") + Play.Output;
        Assert.Contains("NumberReader plays Highscores_The_highiest", read);
        // 600 is read out as "six" followed by "hundred".
        Assert.Contains("NumberReader plays numbers6", read);
        Assert.Contains("NumberReader plays hundred", read);
        // High-score mode shows no level grid.
        Assert.Null(Boxes());
    }

    [Fact]
    public void HighScoreWithoutAGameSaysThereIsNone()
    {
        // A fresh data folder holds no saved score.
        Play.Start("Memory", "HIGH_SCORE");
        Play.Do("wait 2");
        Assert.Contains("NumberReader plays NoHighscoreSavedForThisGame", Play.Output);
    }

    [Fact]
    public void ContinueResumesTheSavedLevelWithItsTries()
    {
        Play.Start("Memory");
        Play.Do("wait 8");
        // One wrong pair, then three right ones: the first level ends after four tries and the
        // saved level becomes 1.
        OpenPair(0, Stranger(0));
        SolveLevel();
        Assert.Equal(1, SaveLoadManager._instance.Memory_level);
        Assert.Equal(4, SaveLoadManager._instance.Memory_numTries);

        Play.Restart("Memory", "CONTINUE");
        Play.Do("wait 5");
        string resumed = Play.Output;
        Assert.Contains("NumberReader plays Memory_Box_Ammount_8", resumed);
        // Continuing skips the welcome and starts at the saved eight-box level with its tries.
        Assert.DoesNotContain("Memory_Welcome", resumed);
        Assert.Equal(8, Boxes().Length);
        Assert.Equal(4, SaveLoadManager._instance.Memory_numTries);
    }

    [Fact]
    public void TheSceneFillsEveryClipTheShippedListNames()
    {
        Play.Start("Memory");
        MemorySoundManager sounds = GameObject.FindWithTag("SoundManager").GetComponent<MemorySoundManager>();
        // Memory.xml is expected to list 55 elements, each naming a field of the sound manager and
        // a clip path.
        var elements = XDocument.Load(Path.Combine(StandIn.Host.ResourcesPath, "Data", "Memory.xml")).Root.Elements().ToList();
        Assert.Equal(55, elements.Count);
        foreach (XElement element in elements)
        {
            // This element name differs from its field name, so it is mapped by hand.
            string field = element.Name.LocalName == "household_door_open_04" ? "household_door_open" : element.Name.LocalName;
            // `GetField` returns null for a name with no public field, and then `GetValue` throws.
            var clip = (AudioClip)typeof(MemorySoundManager).GetField(field).GetValue(sounds);
            Assert.True(clip != null, field);
            // The clip's name must equal the file name at the end of the element's path.
            Assert.Equal(Path.GetFileName(element.Value), clip.name);
            Assert.Equal(0.5f, clip.length, 3);
        }
    }

    [Fact]
    public void APairStaysFoundAndTwoDifferentAnimalsCloseAgain()
    {
        Play.Start("Memory");
        Play.Do("wait 8");
        int other = Stranger(0);
        string closed = OpenPair(0, other);
        Assert.Contains("GameManager plays " + AnimalClips[(int)Boxes()[0].animalStored], closed);
        Assert.Contains("GameManager plays " + AnimalClips[(int)Boxes()[other].animalStored], closed);
        Assert.Contains("GameManager plays household_door_slam_0", closed);
        Assert.DoesNotContain("sweep_magical_03", closed);
        // a third box is not opened while two are open
        string third = Play.Do("click Box0", "click Box" + other, "click Box" + Partner(0), "wait 1.5");
        // The number of split pieces minus one counts the door openings; two means the click on a
        // third box did nothing.
        Assert.Equal(2, third.Split("plays household_door_open_04").Length - 1);

        // With the same seed, the new game has the same layout.
        Play.Start("Memory");
        Play.Do("wait 8");
        string found = OpenPair(0, Partner(0));
        Assert.Contains("GameManager plays sweep_magical_03", found);
        // Clicks on a found pair produce no output.
        Assert.Equal("", Play.Do("click Box0", "click Box" + Partner(0), "wait 1"));
    }

    [Fact]
    public void ALevelEndsOnlyWhenAllPairsAreFoundAndSaysItsTries()
    {
        Play.Start("Memory");
        Play.Do("wait 8");
        OpenPair(0, Stranger(0));
        // Boxes 1 to 5 without box 0's partner leave four boxes, so two pairs in a six-box level.
        int[] rest = Enumerable.Range(1, 5).Where(i => i != Partner(0)).ToArray();
        string partial = OpenPair(0, Partner(0)) + OpenPair(rest[0], Partner(rest[0])) + Play.Do("wait 5");
        Assert.DoesNotContain("Memory_Finish_Level", partial);
        // Picks a box from the pair still closed, so this last pair ends the level.
        int last = rest.First(i => i != rest[0] && i != Partner(rest[0]));
        string end = OpenPair(last, Partner(last)) + Play.Do("wait 2");
        Assert.Contains("NumberReader plays Memory_Finish_Level", end);
        // One wrong try plus three pairs gives four tries.
        Assert.Contains("NumberReader plays numbers4", end);
    }
}
