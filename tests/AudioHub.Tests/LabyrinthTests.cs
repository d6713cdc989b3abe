/*
 * Checks the labyrinth game by playing it with the arrow keys and double clicks, and by reading
 * its private fields through reflection. WayOut searches the generated rooms for a shortest route
 * to the exit, so tests can finish a level whatever the layout. StartGame, Walk, FinishLevel and
 * FinishGame chain these moves with waits long enough for each voice and transition. The tests
 * cover the tutorial and openings, walls and passages, room generation, exit music, the three
 * levels, the time limit, continuing and the high score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LabyrinthTests
{
    static Labyrinth Game { get { return GameObject.FindWithTag("GameManager").GetComponent<Labyrinth>(); } }

    /// <summary>
    /// returns a private instance field of the current Labyrinth by name, which the caller casts,
    /// as with totalTimer to float
    /// </summary>
    static object Field(string name)
    {
        return typeof(Labyrinth).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
    }

    static void InOrder(string output, params string[] lines)
    {
        int at = 0;
        foreach (string line in lines)
        {
            at = output.IndexOf(line, at, StringComparison.Ordinal);
            Assert.True(at >= 0, line + " missing in order in:\n" + output);
        }
    }

    /// <summary>
    /// the four neighbours in a fixed north, east, south, west order, each with the arrow key that
    /// walks there; a null room is a wall
    /// </summary>
    static (Room room, string key)[] Sides(Room room)
    {
        return new[] { (room.North, "UpArrow"), (room.East, "RightArrow"), (room.South, "DownArrow"), (room.West, "LeftArrow") };
    }

    // the arrow keys of the shortest way from the player's room to the exit
    static List<string> WayOut()
    {
        // breadth-first search: from maps each reached room to the room and key it was reached by,
        // and the start's (null, null) marks where the walk back ends
        var from = new Dictionary<Room, (Room room, string key)> { { Game.currentRoom, (null, null) } };
        var queue = new Queue<Room>(new[] { Game.currentRoom });
        Room at;
        // stops at the first exit taken from the queue, which breadth-first order makes a nearest
        // one; with no reachable exit, Dequeue on the empty queue throws
        while (!(at = queue.Dequeue()).isExit)
            foreach (var (next, key) in Sides(at))
                if (next != null && !from.ContainsKey(next)) { from[next] = (at, key); queue.Enqueue(next); }
        var keys = new List<string>();
        // walks back from the exit to the start, inserting each key at the front so the list runs
        // from start to exit
        for (; from[at].room != null; at = from[at].room) keys.Insert(0, from[at].key);
        return keys;
    }

    // a first new game: the tutorial's walk east, then the game
    static void StartGame(int seed = 1)
    {
        // the seed is handed to Play.Start; the exit music test passes 3 instead of the default 1
        Play.Start("Labyrinth", "NEW_GAME", seed);
        Play.Do("wait 5", "key RightArrow", "wait 6");
    }

    // a double click reads the open passages
    static string Passages(float listen)
    {
        // the four presses with no wait between them make the double click; listen is how long the
        // reading is given
        return Play.Do("down Mouse0", "up Mouse0", "down Mouse0", "up Mouse0", "wait " + listen);
    }

    static string Walk(string key)
    {
        // 2.5 s lets a step finish before the next key
        return Play.Do("key " + key, "wait 2.5");
    }

    static void FinishLevel()
    {
        foreach (string key in WayOut()) Walk(key);
        // 8 s lets the exit voice and the next level start
        Play.Do("wait 8");
    }

    // walks the third level out; returns the time played
    static float FinishGame()
    {
        FinishLevel();
        FinishLevel();
        foreach (string key in WayOut()) Walk(key);
        // read at the third exit, before the 15 s ending, so it is the time the game was played
        float time = (float)Field("totalTimer");
        Play.Do("wait 15");
        return time;
    }

    /// <summary>
    /// LeftArrow bonks the tutorial's wall and RightArrow walks; afterwards the game is marked
    /// skippable and its first level has 10 rooms
    /// </summary>
    [Fact]
    public void FirstNewGameTeachesTheWayEastThenStartsTheGame()
    {
        Play.Start("Labyrinth");
        Play.Do("wait 5", "key LeftArrow", "wait 1", "key RightArrow", "wait 6");
        InOrder(Play.Output, "NumberReader plays welcome", "NumberReader plays follow_this_sound", "FadingGuide plays guide pan 1",
            "NumberReader plays intro_2a_pc", "WallSource plays wallBonk", "WalkSource plays footSteps", "NumberReader plays intro_2b_pc",
            "NumberReader plays doors0", "NumberReader plays good_luck");
        Assert.True(SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.LABYRINTH]);
        Assert.Equal(10, Game.genScript.rooms.Count);
    }

    /// <summary>
    /// TUTORIAL over an existing save plays the guide, then reloads the scene in the
    /// NEW_GAME_FROM_TUTORIAL state
    /// </summary>
    [Fact]
    public void TutorialWithASavedGameGoesBackToANewGame()
    {
        StartGame();
        Play.Restart("Labyrinth", "TUTORIAL");
        string output = Play.Do("wait 5", "key RightArrow", "wait 6");
        InOrder(output, "FadingGuide plays guide", "NumberReader plays intro_2b_pc", "loads scene Labyrinth", "NumberReader plays good_luck");
        Assert.Equal(SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL, SettingsManager.settings.state);
    }

    /// <summary>
    /// a later new game plays no guide, and QuitTutorial plays the skip sound
    /// </summary>
    [Fact]
    public void LaterNewGameWelcomesThenStarts()
    {
        StartGame();
        Play.Restart("Labyrinth");
        Play.Do("wait 3");
        InOrder(Play.Output, "NumberReader plays welcome", "NumberReader plays doors0", "NumberReader plays good_luck");
        Assert.DoesNotContain("follow_this_sound", Play.Output);
        Play.Restart("Labyrinth");
        Assert.Contains("DingSource plays skipSound", Play.Do("call GameManager QuitTutorial"));
    }

    /// <summary>
    /// each wall is bonked four times: up and down raise and lower the pitch, right and left pan;
    /// the $ anchors the match at the end of the output so far, so each bonk is the newest line,
    /// and wallBonk2 shows the bonk clip varies; a step through an open side plays four footsteps
    /// </summary>
    [Fact]
    public void WallsBonkByTheirSidePassagesWalkAndAskingReadsThem()
    {
        var bonks = new Dictionary<string, string> { { "UpArrow", " pitch 1.1\n" }, { "RightArrow", " pan 1\n" },
            { "DownArrow", " pitch 0.9\n" }, { "LeftArrow", " pan -1\n" } };
        StartGame();
        Room start = Game.currentRoom;
        string bonked = "";
        foreach (var (next, key) in Sides(start).Where(side => side.room == null))
            for (int i = 0; i < 4; i++)
            {
                bonked += Play.Do("key " + key, "wait 1");
                Assert.Matches("WallSource plays wallBonk\\d" + bonks[key] + "$", bonked);
            }
        Assert.Contains("wallBonk2", bonked);
        var (room, way) = Sides(start).First(side => side.room != null);
        InOrder(Walk(way), "WalkSource plays footSteps", "WalkSource plays footSteps", "WalkSource plays footSteps", "WalkSource plays footSteps");
        Assert.Same(room, Game.currentRoom);
        Assert.Contains(room.OpenPassages > 1 ? "plays passages_open" : "plays passage_open", Passages(3));
    }

    [Fact]
    public void PassagesAreReadNorthEastSouthWest()
    {
        StartGame();
        // a new room at (9, 9) whose four sides all lead back has all four read, with "and" before
        // the last
        Room room = new Room(new Vector2(9, 9));
        room.North = room.East = room.South = room.West = Game.currentRoom;
        Game.currentRoom = room;
        InOrder(Passages(4), "direction_north", "direction_east", "direction_south", "plays and", "direction_west", "passages_open");
        // with only west left, the single passage is read without "and"
        room.North = room.East = room.South = null;
        string output = Passages(2);
        InOrder(output, "direction_west", "passage_open");
        Assert.DoesNotContain("plays and", output);
    }

    /// <summary>
    /// each step count must give steps + 1 rooms, all reached from the first room, exactly one
    /// exit, and a start that is not the exit; 15 is tried three times
    /// </summary>
    [Fact]
    public void GeneratedLabyrinthsAreConnectedWithOneExit()
    {
        StartGame();
        RandomGeneratorScript generator = Game.genScript;
        foreach (int steps in new[] { 9, 12, 15, 15, 15 })
        {
            generator.GenerationSteps = steps;
            generator.generateLabyrinth();
            var reached = new HashSet<Room> { generator.rooms[0] };
            var queue = new Queue<Room>(reached);
            while (queue.Count > 0)
                foreach (var (next, key) in Sides(queue.Dequeue()))
                    if (next != null && reached.Add(next)) queue.Enqueue(next);
            Assert.Equal(steps + 1, generator.rooms.Count);
            Assert.Equal(generator.rooms.Count, reached.Count);
            Assert.Single(generator.rooms, room => room.isExit);
            Assert.False(generator.getRandomStartingRoom().isExit);
        }
    }

    /// <summary>
    /// each room on the way sounds the exit music louder than any room farther from the exit;
    /// reaching the exit reads the door count and congratulates, and level 2 has 13 rooms
    /// </summary>
    [Fact]
    public void ExitMusicIsLouderNearerTheExitWhichOpensTheNextLevel()
    {
        StartGame(3);
        Vector2 exit = Game.genScript.exit.Position;
        var heard = new List<(float distance, float volume)> { (Vector2.Distance(Game.currentRoom.Position, exit), Game.musicSource.volume) };
        foreach (string key in WayOut())
        {
            Walk(key);
            heard.Add((Vector2.Distance(Game.currentRoom.Position, exit), Game.musicSource.volume));
        }
        foreach (var near in heard)
            Assert.All(heard.Where(far => far.distance > near.distance), far => Assert.True(near.volume > far.volume));
        Play.Do("wait 8");
        InOrder(Play.Output, "NumberReader plays doors1", "NumberReader plays congrats_", "NumberReader plays next_", "plays gayTwinkle");
        Assert.Equal(2, Field("level"));
        Assert.Equal(13, Game.genScript.rooms.Count);
    }

    /// <summary>
    /// the score is (1800 - whole seconds) x 2, so a time of 300.7 gives (1800 - 300) x 2 = 3000
    /// </summary>
    [Fact]
    public void ThirdExitReadsTheTimeAndSavesTheHighScore()
    {
        StartGame();
        float time = FinishGame();
        InOrder(Play.Output, "NumberReader plays last", "NumberReader plays doors2", "NumberReader plays finish_1", "NumberReader plays seconds",
            "NumberReader plays finish_all_2", "NumberReader plays new_record", "loads scene MainMenu");
        Assert.Contains("WalkSource plays footSteps3", Play.Output);
        HighScore score = SaveLoadManager.LoadScore(SaveLoadManager.Games.LABYRINTH);
        Assert.Equal(time, score.timers[0]);
        Assert.Equal((1800 - (int)score.timers[0]) * 2, score.gameScores[0]);
        Assert.False(SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.LABYRINTH]);

        Play.Restart("Labyrinth", "HIGH_SCORE");
        Play.Do("wait 10");
        InOrder(Play.Output, "HighScoreText shows \"" + score.gameScores[0] + " POINTS\"", "NumberReader plays highest_score",
            "NumberReader plays points", "NumberReader plays repeat_highscore_pc");
    }

    /// <summary>
    /// leaving during the ending keeps no continue
    /// </summary>
    [Fact]
    public void LeavingTheEndingKeepsNoContinue()
    {
        StartGame();
        FinishLevel();
        FinishLevel();
        foreach (string key in WayOut()) Walk(key);
        Assert.Equal("Ending", Field("gameState").ToString());
        Assert.Contains("loads scene MainMenu", Play.Do("key Escape", "wait 0.1"));
        Assert.False(SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.LABYRINTH]);
    }

    [Fact]
    public void RunningOutOfTimeFailsAndLeavesNoScoreNorContinue()
    {
        // a fail leaves a saved score of 0 and no continue
        StartGame();
        string output = Play.Do("wait 1790");
        // the settings opened during the fail voice: the game leaves once they close
        for (int i = 0; i < 300 && !output.Contains("plays fail"); i++) output += Play.Do("wait 0.1");
        output += Play.Do("call PauseManager TogglePause", "wait 2", "call PauseManager TogglePause", "wait 25");
        InOrder(output, "NumberReader plays fail", "loads scene MainMenu");
        Assert.DoesNotContain("congrats_", output);
        Assert.Equal(0, SaveLoadManager.LoadScore(SaveLoadManager.Games.LABYRINTH).gameScores[0]);
        Assert.False(SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.LABYRINTH]);
    }

    /// <summary>
    /// 1000 s is played before saving, and the fail comes within 850 s of continuing, sooner than
    /// the 1790 s a fresh game is given, so the time already played is kept
    /// </summary>
    [Fact]
    public void ContinueKeepsTheTimeAlreadyPlayedWithinTheLimit()
    {
        StartGame();
        Play.Do("wait 1000", "key Escape", "wait 1");
        Play.Restart("Labyrinth", "CONTINUE");
        Assert.Contains("NumberReader plays fail", Play.Do("wait 850"));
    }

    /// <summary>
    /// the second game idles 30 s more, so it is slower, brings no new record, and the saved timer
    /// stays the fastest
    /// </summary>
    [Fact]
    public void HighScoreKeepsTheFastestTime()
    {
        StartGame();
        float fastest = FinishGame();
        Play.Restart("Labyrinth", "NEW_GAME_FROM_TUTORIAL");
        Play.Do("wait 30");
        Assert.True(FinishGame() > fastest);
        Assert.DoesNotContain("new_record", Play.Output);
        Assert.Equal(fastest, SaveLoadManager.LoadScore(SaveLoadManager.Games.LABYRINTH).timers[0]);
    }

    /// <summary>
    /// the layout is compared by position, open passages and exit flag; the room, level 2 and the
    /// timer within 0.1 s come back, and the exit music plays again
    /// </summary>
    [Fact]
    public void EscapeSavesAndContinueIsBackInTheSameRoom()
    {
        StartGame();
        FinishLevel();
        Walk(Sides(Game.currentRoom).First(side => side.room != null).key);
        var rooms = Game.genScript.rooms.Select(room => (room.Position, room.OpenPassages, room.isExit)).ToList();
        Vector2 position = Game.currentRoom.Position;
        float time = (float)Field("totalTimer");
        Assert.Contains("loads scene MainMenu", Play.Do("key Escape", "wait 0.1"));

        Play.Restart("Labyrinth", "CONTINUE");
        Assert.Equal(rooms, Game.genScript.rooms.Select(room => (room.Position, room.OpenPassages, room.isExit)).ToList());
        Assert.Equal(position, Game.currentRoom.Position);
        Assert.Equal(2, Field("level"));
        Assert.InRange((float)Field("totalTimer"), time - 0.1f, time + 0.1f);
        Assert.Contains("MusicSource plays exitMusic", Play.Output);
    }

    /// <summary>
    /// the clip names must be the names of the private SOUNDS enum without MAX_COUNT, lowercased
    /// and in the same order, each 0.5 s long
    /// </summary>
    [Fact]
    public void ImportAudioFileFillsTheClipsInTheirOrder()
    {
        Play.Start("Labyrinth", "HIGH_SCORE");
        Game.gameAudioClips = null;
        Play.Do("call GameManager ImportAudioFile");
        string[] names = Enum.GetNames(typeof(Labyrinth).GetNestedType("SOUNDS", BindingFlags.NonPublic)).Where(name => name != "MAX_COUNT").ToArray();
        Assert.Equal(names.Select(name => name.ToLowerInvariant()), Game.gameAudioClips.Select(clip => clip.name));
        Assert.All(Game.gameAudioClips, clip => Assert.Equal(0.5f, clip.length));
    }
}
