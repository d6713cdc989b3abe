using UnityEngine;
using System.Collections;

/// <summary>
/// audio memory game: opening two boxes that hold the same animal removes both; the game is saved
/// at each level start
/// </summary>
public class MemoryGameManager : MonoBehaviour, IRepeater
{
    //in the order of MemorySoundManager's animal clips
    public enum Animal
    {
        Cat,
        Chicken,
        Cow,
        Frog,
        Geese,
        Goat,
        Horse,
        Dog,
        Pig,
        Rooster,
        Sheep,
        Turkey
    }

    enum GameState
    {
        Welcome,
        Playing,
        LevelEnd,
        GameOver,
        HighScore
    }

    //one for each level: 6, 8, 12, 16, 20 and 24 boxes
    public Memory_BoxManager[] boxManagers;

    MemorySoundManager sounds;
    NumberReader reader;
    AudioSource knockSource;
    AudioSource doorSource;
    //the first and the second box opened are heard each on its own source
    AudioSource animalSource;
    AudioSource secondAnimalSource;
    AudioClip[] animalSounds;
    AudioClip[] boxAmounts;
    AudioClip[] doorSlams;
    HighScore highScore;
    GameState gameState;
    bool isPC;

    Memory_Box[] boxes;
    int level;
    int tries;
    int totalTries;
    int pairsFound;
    int score;
    float totalTime;
    /// <summary>
    /// -1 while no box is open and waiting for its match
    /// </summary>
    int openBoxId = -1;
    Animal openAnimal;
    /// <summary>
    /// true while a pair is being resolved; OpenBox ignores clicks until then
    /// </summary>
    bool isChecking;

    /// <summary>
    /// LevelEnd and GameOver have no case, so a repeat request does nothing there
    /// </summary>
    void IRepeater.RepeatInstruction()
    {
        switch (gameState)
        {
            case GameState.Welcome:
                // stopped first because PlayWelcome starts a new timer; two running timers would
                // both call StartGame
                StopCoroutine("changeState");
                PlayWelcome();
                break;

            case GameState.Playing:
                reader.stopReading();
                reader.addToQueue(isPC ? sounds.Memory_Instruction_pc : sounds.Memory_Instruction);
                reader.startReading();
                break;

            case GameState.HighScore:
                readHighScore();
                break;
        }
    }

    void Start()
    {
        reader = GameObject.FindWithTag("NumberReader").GetComponent<NumberReader>();
        sounds = GameObject.FindWithTag("SoundManager").GetComponent<MemorySoundManager>();
        knockSource = gameObject.AddComponent<AudioSource>();
        doorSource = gameObject.AddComponent<AudioSource>();
        animalSource = gameObject.AddComponent<AudioSource>();
        secondAnimalSource = gameObject.AddComponent<AudioSource>();
        // the order must match the Animal enum, since OpenBox indexes this array with (int)animal
        animalSounds = new AudioClip[] { sounds.cat_meow_09, sounds.chicken_cackle_03, sounds.cow_moo_01, sounds.frog_ribbit_01,
            sounds.geese_02, sounds.goat_bleat_15, sounds.horse_whinny_01, sounds.neighbor_dog03, sounds.PigSqueal,
            sounds.rooster_crow01, sounds.SheepBaa, sounds.turkey_01 };
        // indexed by level, so it needs one clip for each entry of boxManagers
        boxAmounts = new AudioClip[] { sounds.Memory_Box_Ammount_6, sounds.Memory_Box_Ammount_8, sounds.Memory_Box_Ammount_12,
            sounds.Memory_Box_Ammount_16, sounds.Memory_Box_Ammount_20, sounds.Memory_Box_Ammount_24 };
        doorSlams = new AudioClip[] { sounds.household_door_slam_01, sounds.household_door_slam_02, sounds.household_door_slam_03 };

        // after the AudioSources exist, because it sets their volumes; it also sets isPC, which
        // PlayWelcome reads
        applySettings();
        highScore = SaveLoadManager.LoadScore(SaveLoadManager.Games.MEMORY);

        // every level's boxes stay hidden until startLevel shows the current one
        for (int i = 0; i < boxManagers.Length; i++)
            boxManagers[i].activateBox(false);

        switch (SettingsManager.settings.state)
        {
            // CONTINUE starts the saved level again from its start, with the saved totals
            case SettingsManager.GameState.CONTINUE:
                LoadGame();
                startLevel();
                break;

            case SettingsManager.GameState.NEW_GAME:
            case SettingsManager.GameState.TUTORIAL:
                PlayWelcome();
                break;

            case SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL:
                StartGame();
                break;

            case SettingsManager.GameState.HIGH_SCORE:
                gameState = GameState.HighScore;
                readHighScore();
                break;
        }
    }

    void Update()
    {
        // while paused, the clock stops and keys are ignored
        if (PauseManager._instance.isPaused)
            return;

        if (gameState == GameState.Playing)
            totalTime += Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
        {
            if (gameState == GameState.HighScore)
                readHighScore();
            else if (gameState == GameState.Welcome && SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.MEMORY])
            {
                // stops the timer so it does not call StartGame a second time
                StopCoroutine("changeState");
                reader.stopReading();
                knockSource.clip = sounds.skipSound;
                knockSource.Play();
                StartGame();
            }
        }
    }

    public void PlayWelcome()
    {
        gameState = GameState.Welcome;
        reader.stopReading();
        reader.addToQueue(sounds.Memory_Welcome);
        reader.addPause(0.5f);
        if (SettingsManager.settings.state == SettingsManager.GameState.TUTORIAL)
        {
            reader.addToQueue(isPC ? sounds.Memory_Introduction_1_pc : sounds.Memory_Introduction_1);
            reader.addToQueue(isPC ? sounds.Memory_Introduction_2_pc : sounds.Memory_Introduction_2);
            reader.addToQueue(sounds.Memory_Introduction_3);
        }
        else if (!SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.MEMORY])
            reader.addToQueue(isPC ? sounds.Memory_Introduction_1_alternative_pc : sounds.Memory_Introduction_1_alternative);
        reader.addPause(0.5f);
        reader.startReading();

        // started by name so StopCoroutine("changeState") can stop it
        StartCoroutine("changeState");
    }

    IEnumerator changeState()
    {
        // waits for the queued speech, then for any pause to end. From Welcome it starts the game;
        // from LevelEnd it starts the next level
        yield return new WaitForSeconds(reader.getTime());
        while (PauseManager._instance.isPaused)
            yield return null;

        if (gameState == GameState.Welcome)
            StartGame();
        else
            startLevel();
    }

    void StartGame()
    {
        // from now on the welcome can be skipped
        SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.MEMORY] = true;
        startLevel();
    }

    //activates the level's boxes, shuffles the animals into them and announces the level
    void startLevel()
    {
        for (int i = 0; i < boxManagers.Length; i++)
            boxManagers[i].activateBox(i == level);
        boxManagers[level].Shuffle();
        boxes = boxManagers[level].boxes;
        tries = 0;
        pairsFound = 0;
        openBoxId = -1;
        // saved before the announcement, so quitting mid-level resumes this level with the totals
        // from its start
        SaveGame();

        gameState = GameState.Playing;
        reader.stopReading();
        reader.addToQueue(sounds.Memory_Start_New_level);
        reader.readNumber(level + 1);
        reader.addToQueue(boxAmounts[level]);
        reader.startReading();
    }

    //-1 for the left column, 1 for the right
    float getPan(int col)
    {
        return col * 2f / (boxManagers[level].numCol - 1) - 1f;
    }

    public void HoverBox(int col, int row)
    {
        knockSource.panStereo = getPan(col);
        knockSource.clip = sounds.wood_door_knock_01_one_Knock;
        knockSource.Play();
    }

    public void OpenBox(int col, Animal animal, int id, int row)
    {
        if (gameState != GameState.Playing || isChecking)
            return;

        boxes[id].OpenBox();
        doorSource.panStereo = getPan(col);
        doorSource.clip = sounds.household_door_open;
        doorSource.Play();
        // the second animal has its own source so it does not cut off the first one
        AudioSource source = openBoxId < 0 ? animalSource : secondAnimalSource;
        source.panStereo = doorSource.panStereo;
        source.clip = animalSounds[(int)animal];
        // the animal is heard only after the door-open clip ends
        source.PlayDelayed(doorSource.clip.length);

        if (openBoxId < 0)
        {
            openBoxId = id;
            openAnimal = animal;
        }
        else
        {
            tries++;
            totalTries++;
            // checkPair sets isChecking before its first yield, so no other box can open before
            // the pair is resolved
            StartCoroutine(checkPair(openBoxId, id, openAnimal == animal));
            openBoxId = -1;
        }
    }

    //once the second animal is heard, a pair stays found and two different animals close again
    IEnumerator checkPair(int first, int second, bool isPair)
    {
        isChecking = true;
        // the door clip plus the second animal clip is the moment the second animal stops, since
        // it was delayed by the door clip
        yield return new WaitForSeconds(doorSource.clip.length + secondAnimalSource.clip.length);
        isChecking = false;

        if (isPair)
        {
            boxes[first].Deactivate();
            boxes[second].Deactivate();
            doorSource.clip = sounds.sweep_magical_03;
            doorSource.Play();
            pairsFound++;
            // every pair is found at half the box count, e.g. 6 pairs for 12 boxes
            if (pairsFound == boxes.Length / 2)
                finishLevel();
        }
        else
        {
            boxes[first].CloseBox();
            boxes[second].CloseBox();
            doorSource.clip = doorSlams[Random.Range(0, doorSlams.Length)];
            doorSource.Play();
        }
    }

    //a level found in as many tries as it has pairs scores 100
    void finishLevel()
    {
        gameState = GameState.LevelEnd;
        // multiplied before the integer division: 6 pairs in 8 tries gives 600 / 8 = 75. tries is
        // at least pairsFound here, so it is never zero
        score += 100 * pairsFound / tries;
        // raised before SaveGame so the save already points at the next level
        level++;

        reader.stopReading();
        reader.addToQueue(sounds.Memory_Finish_Level);
        reader.readNumber(tries);
        reader.addToQueue(sounds.Memory_Tries);
        reader.addPause(0.5f);

        // after the last level the finish-level speech is not stopped; finishGame adds its summary
        // to the same queue
        if (level < boxManagers.Length)
        {
            SaveGame();
            reader.startReading();
            StartCoroutine("changeState");
        }
        else
            finishGame();
    }

    void finishGame()
    {
        gameState = GameState.GameOver;
        // e.g. 125.7 seconds is read as 2 minutes and 5 seconds
        int minutes = (int)totalTime / 60;
        int seconds = (int)totalTime % 60;

        reader.addToQueue(sounds.Memory_Finish_all);
        reader.addToQueue(sounds.Memory_Finish_Game_1);
        if (minutes > 0)
        {
            reader.readNumber(minutes);
            reader.addToQueue(minutes == 1 ? sounds.General_Games_Minute : sounds.General_Games_Minutes);
            reader.addToQueue(sounds.Memory_and);
        }
        reader.readNumber(seconds);
        reader.addToQueue(seconds == 1 ? sounds.General_Games_Second : sounds.General_Games_Seconds);
        reader.addToQueue(sounds.Memory_Finish_Game_2);
        reader.readNumber(totalTries);
        reader.addToQueue(sounds.Memory_Tries);
        reader.addToQueue(sounds.Memory_Finish_Game_3);
        reader.readNumber(score);
        reader.addToQueue(score == 1 ? sounds.point : sounds.points);
        // the new high score is only held in memory here; ClearSave below writes it to disk
        if (checkHighScore())
            reader.addToQueue(sounds.Memory_New_Highscore);
        reader.addToQueue(sounds.Memory_Finish_Game_4);
        reader.startReading();

        ClearSave();
        // DelayedLoadMain re-invokes itself with zero delay while the game is paused
        Invoke("DelayedLoadMain", reader.getTime());
    }

    void DelayedLoadMain()
    {
        if (!PauseManager._instance.isPaused)
            ScreenManager.Back();
        else
            Invoke("DelayedLoadMain", 0);
    }

    bool checkHighScore()
    {
        // only entry 0 is used; a tie does not replace the stored score
        if (score <= highScore.gameScores[0])
            return false;

        highScore.gameScores[0] = score;
        highScore.timers[0] = totalTime;
        return true;
    }

    void readHighScore()
    {
        reader.stopReading();
        if (highScore.gameScores[0] > 0)
        {
            reader.addToQueue(sounds.Highscores_The_highiest);
            reader.readNumber(highScore.gameScores[0]);
            reader.addToQueue(highScore.gameScores[0] == 1 ? sounds.point : sounds.points);
            reader.addPause(0.5f);
            reader.addToQueue(isPC ? sounds.Highscores_Double_Tap_Repeat_PC : sounds.Highscores_Double_Tap_Repeat);
        }
        else
            reader.addToQueue(sounds.NoHighscoreSavedForThisGame);

        reader.startReading();
    }

    void LoadGame()
    {
        level = SaveLoadManager._instance.Memory_level;
        totalTries = SaveLoadManager._instance.Memory_numTries;
        totalTime = SaveLoadManager._instance.Memory_totalTime;
        score = SaveLoadManager._instance.Memory_totalScore;
    }

    //saved at the start of each level: CONTINUE begins that level again
    void SaveGame()
    {
        SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.MEMORY] = true;
        SaveLoadManager._instance.Memory_level = level;
        SaveLoadManager._instance.Memory_numTries = totalTries;
        SaveLoadManager._instance.Memory_totalTime = totalTime;
        SaveLoadManager._instance.Memory_totalScore = score;
        SaveLoadManager.SaveGame(SaveLoadManager.Games.MEMORY, highScore);
    }

    void ClearSave()
    {
        SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.MEMORY] = false;
        SaveLoadManager._instance.Memory_level = 0;
        SaveLoadManager._instance.Memory_numTries = 0;
        SaveLoadManager._instance.Memory_totalTime = 0;
        SaveLoadManager._instance.Memory_totalScore = 0;
        SaveLoadManager.SaveGame(SaveLoadManager.Games.MEMORY, highScore);
    }

    /// <summary>
    /// voice volume goes to the reader's source and the SFX volume to all four game sources
    /// </summary>
    public void applySettings()
    {
        isPC = SettingsManager.settings.isPC;
        reader.GetComponent<AudioSource>().volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.VOICE);
        knockSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        doorSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        animalSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        secondAnimalSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
    }
}
