/*
 * Runs an audio-driven falling-block matching game on a grid of rows (`lines`), each holding four
 * columns of blocks. `Update` reads swipe, tap and arrow-key input and drives a state machine. In
 * the `Game` state a block spawns on the top row and drops one row each time `timeUntilNextAction`
 * runs out; the player can shift it sideways or fast-drop it. On landing, `checkClear` collects
 * connected same-type blocks, and groups of three or more pass through `ClearingBlocks` and
 * `FillingGaps` before the next spawn; a landing without a clear waits in `WaitForAudio` and
 * spawns one second later. Speech is queued on a `NumberReader`, the welcome and tutorial steps
 * advance on timers or skip input, and game over saves the high score and returns to the main
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BG_GameManager : MonoBehaviour,IRepeater,ISkipper {
    /// <summary>
    /// Unit axes that `getPlayerInput` takes dot products against to measure a swipe's angle from
    /// horizontal and vertical.
    /// </summary>
    Vector2 xAxis = new Vector2(1f, 0);
    Vector2 yAxis = new Vector2(0, 1f);
    /// <summary>
    /// Largest angle in degrees a swipe may lie from an axis and still count as that direction.
    /// With 45, a swipe at exactly 45 degrees matches no direction and gives no input.
    /// </summary>
    public float angleRange = 45f;
    Vector2 startPosition;
    float startTime;
    /// <summary>
    /// Release distance in pixels below which a press counts as a click. `Start` overwrites it with
    /// 10% of the shorter screen side.
    /// </summary>
    float minSwipeDist = 100f;
    bool overlay;

    public BG_Lines[] lines;
    public int level;
    /// <summary>
    /// Column in which the next block spawns. `hitGround` and `fastDropBlock` set it to the column
    /// where the last block landed, so each new block appears above the previous one. It starts at
    /// column 1.
    /// </summary>
    int spawnIndex = 1;
    /// <summary>
    /// Row of the falling block: 0 is the bottom row and `lines.Length - 1` is the spawn row.
    /// </summary>
    int blockHeight;
    /// <summary>
    /// Written only as a side effect of `getTopBlock`: the row of the nearest occupied cell below
    /// the queried height, or 0 when there is none.
    /// </summary>
    int topBlockHeight;
    /// <summary>
    /// Column of the falling block, from 0 to 3.
    /// </summary>
    int horizontal;
    int score;
    /// <summary>
    /// Seconds between one-row drops. `addScore` recomputes it from the level and clamps it at
    /// `fastestFallingInterval`.
    /// </summary>
    public float fastestFallingInterval, fallingInterval = 1f;
    public AudioSource[] warningSounds;

    #region Sound Variables
    public AudioSource blockSoundSource;
    public AudioSource echoeSource;
    public AudioSource blockDropSource;
    public AudioSource clearSource;
    #endregion

    public float waitTime;
    public Text scoreText;
    public Text levelText;
    /// <summary>
    /// Splits `fillGap` over two frames: while false the columns are compacted, and once true the
    /// moved cells are rechecked and clearing resumes.
    /// </summary>
    private bool hasFilledGap;
    private GameState currentState;
    private GameState savedState;
    private bool isClearing;
    private bool isPC;

    public float levelIncrease;
    /// <summary>
    /// Number of `addScore` calls until a random `eggs` clip is queued; it is redrawn from 5 to 10
    /// after each one.
    /// </summary>
    private int eggThreshold;
    private int eggTracker;
    private int numTimesCleared;
    private int comboCount;
    private float levelTimer; //level change interval
    public Camera audioListeningCamera;
    private float worldScreenWidth, worldScreenHeight;
    
    private bool isWelcome;
    
    public Text highScoreText;
    public GameObject highScoreObject;
    private HighScore highScore;


    /// <summary>
    /// Countdown in seconds, decremented at the end of `manageGameState`. It gates drops in `Game`
    /// and each removal step in `ClearingBlocks`.
    /// </summary>
    float timeUntilNextAction;

    /// <summary>
    /// `Time.time` deadline for the queued spawn. `Update` pushes it back while the game is paused,
    /// so a pause does not use up the delay.
    /// </summary>
    float blockSpawnTime;
    bool blockQueued;

    public GameObject[] gameElements;

    /// <summary>
    /// Cells reached by one `checkClear` search; their `shouldBeCleared` flags mark them as visited
    /// during that search.
    /// </summary>
    List<BG_Blocks> tempBlocksToBeCleared = new List<BG_Blocks>();
    /// <summary>
    /// Cells from all groups of three or more that are waiting to be emptied one at a time by
    /// `clearBlocks`.
    /// </summary>
    List<BG_Blocks> blocksToBeCleared = new List<BG_Blocks>();
    /// <summary>
    /// Cells emptied by `clearBlocks`; `fillGap` uses them to find which columns must fall.
    /// </summary>
    List<BG_Blocks> gapsToBeFilled = new List<BG_Blocks>();
    /// <summary>
    /// Cells that received a falling block in `fillGap`; each is rechecked for new matches on the
    /// next frame.
    /// </summary>
    Stack<BG_Blocks> checkStack = new Stack<BG_Blocks>();

    private bool hasClicked;
    float clickTimer;
    /// <summary>
    /// Seconds within which a second tap counts as a double tap; `manageDoubleClick` drops the
    /// first tap after this.
    /// </summary>
    float doubleClickThreshold = 0.3f;


    // sound clips
    BG_SoundManager soundManager;
    AudioSource audioSource;
    NumberReader reader;
    PlayerInput currentInput;
    /// <summary>
    /// Doubles every score gain. `Start` turns it off when the visible setting is on.
    /// </summary>
    bool visibleBonus = true;

    #region Low Voice Repeater and Skipper

    /// <summary>
    /// Acts only while `isWelcome` is set; `Start` sets it for a new game and `StartGame` clears
    /// it. The `intro` coroutine is not stopped here, but it only calls `StartGame` while the state
    /// is still `Welcome`, which `StartGame` has changed to `Game`.
    /// </summary>
    void ISkipper.QuitTutorial()
    {
        if (isWelcome)
        {
            reader.stopReading();

            StopCoroutine("changeState");
            audioSource.clip = soundManager.skipSound;
            audioSource.Play();

            StartGame();
        }
    }

    /// <summary>
    /// Replays the speech for the current welcome or tutorial step; other states ignore the
    /// request. The step's pending timer coroutine is stopped first so the old timer cannot advance
    /// the step while it is replayed. Each step method clears the reader before queuing, so the
    /// speech restarts rather than doubling up.
    /// </summary>
    void IRepeater.RepeatInstruction()
    {
        switch (currentState)
        {
            case GameState.Welcome:
                StopCoroutine("intro");
                PlayWelcome();
                break;

            case GameState.Tutorial_1:
                StopCoroutine("changeState");
                TutorialOne();
                break;

            case GameState.Tutorial_2:
                StopCoroutine("changeState");
                TutorialTwo();
                break;

            case GameState.Tutorial_3:
                StopCoroutine("changeState");
                TutorialThree();
                break;

            case GameState.Tutorial_4:
                StopCoroutine("changeState");
                TutorialFour();
                break;

            case GameState.Tutorial_5:
                StopCoroutine("changeState");
                TutorialFive();
                break;

            case GameState.Tutorial_6:
                StopCoroutine("changeState");
                TutorialSix();
                break;

            default:
                break;
        }
    }

    #endregion

    void Start()
    {
        //for sound positioning
        worldScreenHeight = audioListeningCamera.orthographicSize * 2f;
        worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;


        soundManager = GameObject.FindWithTag("SoundManager").GetComponent<BG_SoundManager>();
        audioSource = GetComponent<AudioSource>();
        reader = GameObject.FindWithTag("NumberReader").GetComponent<NumberReader>();
        currentState = GameState.Menu;
        // `Random.Range` with integers excludes the upper bound, so the first egg comes after 5 to
        // 10 scoring events.
        eggThreshold = UnityEngine.Random.Range(5, 11);

        // Shuffled before any block spawns, so the pairing of block types with clips changes each
        // time the scene starts.
        shuffleBlockSound();

        //load high score
        highScore = SaveLoadManager.LoadScore(SaveLoadManager.Games.BLOCKS);
        // Must run after `audioSource` and `reader` are fetched above, because it sets their
        // volumes.
        applySettings();

        if (SettingsManager.settings.visible)
            visibleBonus = false;

        // Uses the shorter screen side: a 1920x1080 screen gives a 108-pixel minimum swipe.
        if (Screen.width > Screen.height)
            minSwipeDist = Screen.height * 0.1f;
        else
            minSwipeDist = Screen.width * 0.1f;

        // `NEW_GAME` plays the short welcome only once the game has been marked skippable by an
        // earlier `StartGame`; otherwise the full tutorial runs. Any state without a case leaves
        // the manager in `Menu`, where `manageGameState` does nothing.
        switch (SettingsManager.settings.state)
        {
            case SettingsManager.GameState.NEW_GAME:
                isWelcome = true;
                if (SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.BLOCKS])
                    PlayWelcome();
                else
                    TutorialOne();
                break;


            case SettingsManager.GameState.TUTORIAL:
                TutorialOne();
                break;

            case SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL:
                StartGame();
                break;

            case SettingsManager.GameState.HIGH_SCORE:
                LoadHighScore();
                ShowHighScore(true);
                break;
        }
    }

    void Update()
    {
        // Play logic runs only while not paused and while no info clip is playing.
        // `timeUntilNextAction` is not decremented during that time either.
        if (!PauseManager._instance.isPaused && !InfoManager._instance.isPlaying())
        {
            getPlayerInput();
            manageGameState();
        }
        else
        {
            // Advances the spawn deadline by each paused frame so the remaining delay is the same
            // after the pause.
            if (blockQueued)
                blockSpawnTime += Time.deltaTime;
        }

    }

    /// <summary>
    /// Replaces the table with five zero scores and levels and saves it at once.
    /// </summary>
    public void ClearHighScore()
    {
        long[] newScores = new long[5];
        float[] newLevels = new float[5];

        highScore = new HighScore(newScores, newLevels);
        SaveHighScore();
    }

    /// <summary>
    /// Falls back to an empty five-slot table when nothing is loaded. The on-screen text is
    /// refreshed only while the high-score view is showing.
    /// </summary>
    public void LoadHighScore()
    {
        highScore = SaveLoadManager.LoadScore(SaveLoadManager.Games.BLOCKS);

        if (highScore == null)
        {
            long[] newScores = new long[5];
            float[] newLevels = new float[5];
            highScore = new HighScore(newScores, newLevels);
        }
        if (currentState == GameState.HighScore)
            updateHighScoreText();
    }

    public void SaveHighScore()
    {

        SaveLoadManager.SaveGame(SaveLoadManager.Games.BLOCKS, highScore);
    }


    public void StartGame()
    {
        // The first start marks this game as skippable and saves it. Later new games then play the
        // short welcome and accept skip input, which `manageGameState` blocks until this flag is
        // set.
        if (!SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.BLOCKS])
        {
            SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.BLOCKS] = true;
            SaveLoadManager.SaveGame(SaveLoadManager.Games.BLOCKS, highScore);
        }


        isWelcome = false;

        currentState = GameState.Game;
        spawnBlock();
    }

    /// <summary>
    /// Queues the start sound, a half-second pause and the welcome clip. The `intro` coroutine
    /// waits out that speech and starts the game if no skip has happened.
    /// </summary>
    public void PlayWelcome()
    {
        currentState = GameState.Welcome;
        reader.addToQueue(soundManager.startSound);
        reader.addPause(0.5f);
        reader.addToQueue(soundManager.welcome);
        reader.startReading();

        StartCoroutine("intro");
    }

    #region Tutorial
    /// <summary>
    /// Each tutorial step sets its state, clears the reader, queues its clip and a half-second
    /// pause, starts reading, and runs `changeState`, which moves on once the speech time has
    /// passed. This first step replays the welcome clips.
    /// </summary>
    void TutorialOne()
    {
        currentState = GameState.Tutorial_1;
        reader.stopReading();
        reader.addToQueue(soundManager.startSound);
        reader.addPause(0.5f);
        reader.addToQueue(soundManager.welcome);
        reader.addPause(0.5f);
        reader.startReading();

        StartCoroutine("changeState");
    }

    void TutorialTwo()
    {
        currentState = GameState.Tutorial_2;
        reader.stopReading();
        reader.addToQueue(soundManager.info[0]);
        reader.addPause(0.5f);
        reader.startReading();

        StartCoroutine("changeState");
    }

    void TutorialThree()
    {
        currentState = GameState.Tutorial_3;
        reader.stopReading();
        // Desktop players hear `info_pc[0]` and touch players hear `info[1]`; the next step
        // follows the same pattern one index later.
        if (isPC)
            reader.addToQueue(soundManager.info_pc[0]);
        else
            reader.addToQueue(soundManager.info[1]);
        
        reader.addPause(0.5f);
        reader.startReading();

        StartCoroutine("changeState");
    }

    void TutorialFour()
    {
        currentState = GameState.Tutorial_4;
        reader.stopReading();
        if (isPC)
            reader.addToQueue(soundManager.info_pc[1]);
        else
            reader.addToQueue(soundManager.info[2]);

        reader.addPause(0.5f);
        reader.startReading();

        StartCoroutine("changeState");
    }

    void TutorialFive()
    {
        currentState = GameState.Tutorial_5;
        reader.stopReading();
        reader.addToQueue(soundManager.speedUpInfo);
        reader.addPause(0.5f);
        reader.startReading();

        StartCoroutine("changeState");
    }

    void TutorialSix()
    {
        currentState = GameState.Tutorial_6;
        reader.stopReading();
        reader.addToQueue(soundManager.infoEnd);
        reader.addPause(0.5f);
        reader.startReading();

        StartCoroutine("changeState");
    }
    #endregion

    /// <summary>
    /// The pending `changeState` timer is stopped first so it cannot advance the sequence a second
    /// time. Step six and the welcome both end in `StartGame`, and any other state is ignored.
    /// </summary>
    void skipToNext()
    {
        StopCoroutine("changeState");
        switch (currentState)
        {
            case GameState.Tutorial_1:
                TutorialTwo();
                break;
            case GameState.Tutorial_2:
                TutorialThree();
                break;
            case GameState.Tutorial_3:
                TutorialFour();
                break;
            case GameState.Tutorial_4:
                TutorialFive();
                break;
            case GameState.Tutorial_5:
                TutorialSix();
                break;
            case GameState.Tutorial_6:
                reader.stopReading();
                StartGame();
                break;

            case GameState.Welcome:
                StopCoroutine("intro");
                reader.stopReading();
                StartGame();
                break;
        }
    }

    /// <summary>
    /// Reads the reader's time once at the start and waits that long. If the game is paused or an
    /// info clip is playing when the wait ends, nothing happens, and the step stays until the
    /// player skips or repeats it.
    /// </summary>
    IEnumerator changeState()
    {
        yield return new WaitForSeconds(reader.getTime());
        if (!PauseManager._instance.isPaused && !InfoManager._instance.isPlaying())
            skipToNext();
    }

    /// <summary>
    /// Reloads the stored table first, then inserts the score at the first slot it beats, shifting
    /// lower entries down and dropping the last. For example, [50,30,0,0,0] with a score of 40
    /// becomes [50,40,30,0,0]. A score of 0 never changes the table. The `newHighScore` clip is
    /// queued here, so in `gameOver` it plays between the game-over clip and the score readout.
    /// </summary>
    void checkHighScore()
    {

        LoadHighScore();

        long[] currentScores = highScore.gameScores;

        bool isChanged = false;

        // An empty top slot takes any positive score directly, which also skips the insertion loop
        // below.
        if (currentScores[0] == 0 && score > 0)
        {
            currentScores[0] = score;
            isChanged = true;
            highScore.gameScores = currentScores;
        }

        for (int i = 0; i < currentScores.Length && !isChanged; i++)
        {
            if (score > currentScores[i])
            {
                for (int j = currentScores.Length - 1; j > i; j--)
                {
                    currentScores[j] = currentScores[j - 1];
                }
                currentScores[i] = score;
                isChanged = true;
                highScore.gameScores = currentScores;
                break;
            }
        }

        if (isChanged)
        {
            reader.addToQueue(soundManager.newHighScore);
            SaveHighScore();
        }

    }

    void DelayedLoadMain()
    {
        ScreenManager.DelayedLoadMain();
    }


    #region HighScore

    /// <summary>
    /// Shows only the top score, using the singular for exactly one point. A zero top score counts
    /// as no score.
    /// </summary>
    void updateHighScoreText()
    {
        long[] scores = highScore.gameScores;

        if (scores[0] != 0)
        {
            if (scores[0] == 1)
                highScoreText.text = string.Empty + scores[0] + " POINT";
            else
                highScoreText.text = string.Empty + scores[0] + " POINTS";
        }
        else
            highScoreText.text = "There is no high score\nfor this game yet.";

    }

    /// <summary>
    /// Reads the top score with the matching singular or plural clip, then a half-second pause and
    /// the repeat hint for desktop or touch. With no saved score, only the `noScoreSaved` clip
    /// plays.
    /// </summary>
    void readHighScore()
    {
        reader.stopReading();
        if (highScore.gameScores[0] > 0)
        {
            //First, “Highest score:
            reader.addToQueue(soundManager.highestScore);

            //then[n] point”/ “[n] points
            reader.readNumber(highScore.gameScores[0]);

            if (highScore.gameScores[0] == 1)
                reader.addToQueue(soundManager.point);
            else
                reader.addToQueue(soundManager.points);

            //then pause for 0.5 seconds
            reader.addPause(0.5f);
            //then “To redo instruction, tap the screen twice” / “To redo instruction, double tap”
            if (isPC)
                reader.addToQueue(soundManager.repeatHighScore_pc);
            else
                reader.addToQueue(soundManager.repeatHighScore);
        }
        else
            reader.addToQueue(soundManager.noScoreSaved);

        reader.startReading();
    }

    /// <summary>
    /// Showing the table hides every gameplay element and switches to the `HighScore` state. Hiding
    /// it restores the elements but leaves `currentState` as it is.
    /// </summary>
    public void ShowHighScore(bool hasToShow)
    {
        if (hasToShow)
        {
            for (int i = 0; i < gameElements.Length; i++)
            {
                gameElements[i].SetActive(false);
            }
            currentState = GameState.HighScore;
            highScoreObject.SetActive(true);

            LoadHighScore();
            readHighScore();
        }
        else
        {
            for (int i = 0; i < gameElements.Length; i++)
            {
                gameElements[i].SetActive(true);
            }

            highScoreObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Applies the effect volume to each effect source and to every warning source, and the voice
    /// volume to the reader's `AudioSource`. It also caches whether desktop prompts are used.
    /// </summary>
    public void applySettings()
    {
        isPC = SettingsManager.settings.isPC;
        audioSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        reader.GetComponent<AudioSource>().volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.VOICE);
        blockSoundSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        clearSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        for (int i = 0; i < warningSounds.Length; i++)
        {
            warningSounds[i].volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        }
    }

    /// <summary>
    /// Adds the points, doubled when `visibleBonus` is on, and recomputes the falling speed as 1 -
    /// (level - 1) * `levelIncrease`. For example, level 3 with an increase of 0.1 gives 0.8
    /// seconds. Because speed is only recomputed here, a level-up takes effect at the next scoring
    /// event.
    /// </summary>
    void addScore(int count)
    {
        if (visibleBonus)
            count *= 2;

        score += count;

        trackEgg();
        scoreText.text = "Score: " + score;

        fallingInterval = 1f + levelIncrease - level * levelIncrease;
        if (fallingInterval < fastestFallingInterval)
            fallingInterval = fastestFallingInterval;
    }

    void levelUp()
    {

        // Announces the new level with a level-up clip, one of two random phrasings, and the
        // spoken number, replacing any speech in progress.
        level++;
        reader.stopReading();
        reader.addToQueue(soundManager.levelUp);
        int rand = UnityEngine.Random.Range(0, 2);
        reader.addToQueue(soundManager.nextLevel[rand]);

        reader.addToQueue(soundManager.level);
        reader.readNumber(level);
        reader.startReading();
        levelTimer = 0;
        levelText.text = "Level " + level;
    }

    /// <summary>
    /// New blocks appear on the top row in `spawnIndex`. If that cell is already occupied, the
    /// stack has reached the top and the game ends. Otherwise one of the first five `blockType`
    /// values is chosen at random, its sound plays, and the drop timer restarts.
    /// </summary>
    void spawnBlock()
    {
        blockHeight = lines.Length - 1;
        horizontal = spawnIndex;
        setStereo();
        if (lines[blockHeight].blocks[spawnIndex].getType() == BG_Blocks.blockType.Empty)
        {
            int index = UnityEngine.Random.Range(0, 5);
            lines[blockHeight].blocks[spawnIndex].setType((BG_Blocks.blockType)index);
            StartCoroutine(PlayBlockSound());
            timeUntilNextAction = fallingInterval;
        }
        else
        {
            StartCoroutine(gameOver());
        }
    }

    /// <summary>
    /// Counts scoring events. Once the random threshold is reached, an egg clip is queued and
    /// reading starts only if the reader is idle, so speech already playing is not cut off.
    /// </summary>
    void trackEgg()
    {
        eggTracker++;
        if (eggTracker >= eggThreshold)
        {
            int rand = UnityEngine.Random.Range(0, soundManager.eggs.Length);
            reader.addToQueue(soundManager.eggs[rand]);
            if (reader.getTime() <= 0) //check if the Reader is not reading
                reader.startReading();
            eggTracker = 0;
            eggThreshold = UnityEngine.Random.Range(5, 11);
        }

    }

    /// <summary>
    /// Entering `GameOver` stops `manageGameState` from acting, and the column warnings are
    /// silenced. The speech is game over, any new-high-score clip, the score, and the lost clip.
    /// The main scene loads after the speech time plus two seconds, and then after the reader's
    /// remaining time once more.
    /// </summary>
    IEnumerator gameOver()
    {
        currentState = GameState.GameOver;
        reader.stopReading();

        for (int i = 0; i < warningSounds.Length; i++)
        {
            warningSounds[i].Stop();
        }
        reader.addToQueue(soundManager.gameOver);
        reader.addPause(0.5f);

        checkHighScore();

        reader.addToQueue(soundManager.youGathered);
        reader.readNumber(score);
        if (score == 1)
            reader.addToQueue(soundManager.point);
        else
            reader.addToQueue(soundManager.points);
        reader.addPause(1f);
        reader.addToQueue(soundManager.lost);


        reader.startReading();

        yield return new WaitForSeconds(reader.getTime() + 2f);

        Invoke("DelayedLoadMain", reader.getTime());
    }

    /// <summary>
    /// Waits out any pause, then the welcome speech, then any pause again. It starts the game only
    /// if the state is still `Welcome`, so a skip or the tutorial taking over in the meantime
    /// prevents a second start.
    /// </summary>
    IEnumerator intro()
    {
        while (PauseManager._instance.isPaused && !InfoManager._instance.isPlaying())
        {
            yield return null;
        }

        yield return new WaitForSeconds(reader.getTime());

        while (PauseManager._instance.isPaused && !InfoManager._instance.isPlaying())
        {
            yield return null;
        }

        //if still on mode, start Game
        if (currentState == GameState.Welcome)
        {
            StartGame();
        }

    }


    // This function plays the sound of the falling block, then calls checkWarning() and hitGround()
    IEnumerator fastDownSound()
    {
        // `WaitForAudio` stops input and drops while the sound plays. `blockQueued` stays false
        // until `hitGround` runs, so that state does not spawn early.
        currentState = GameState.WaitForAudio;
        while (PauseManager._instance.isPaused && !InfoManager._instance.isPlaying())
        {
            yield return null;
        }
        blockDropSource.clip = soundManager.fastDown;
        blockDropSource.transform.position = getAudioPosition(horizontal, blockHeight);
        float vol = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        // The volume fades with height: row 0 plays at full effect volume and the top row at 10%,
        // so with 10 rows, row 9 gives lerp t = 0 and vol * 0.1.
        blockDropSource.volume = Mathf.Lerp(vol * 0.1f, vol, 1f - ((float)blockHeight / (float)(lines.Length - 1)));
        blockDropSource.Play(); //play the sound of falling_fast
        yield return new WaitForSeconds(soundManager.fastDown.length);
        while (PauseManager._instance.isPaused && !InfoManager._instance.isPlaying())
        {
            yield return null;
        }

        checkWarning();
        hitGround();
    }


    // This functionn plays the sound of landing on the ground
    // This also calls spawnBlockDelayed();
    // This also starts a coroutine that will delay the playing of the vibration
    void hitGround()
    {
        // `spawnIndex` takes the landing column so the next block spawns above it. The next spawn
        // is queued one second ahead, and `WaitForAudio` releases it.
        currentState = GameState.WaitForAudio;
        spawnIndex = horizontal;
        blockDropSource.clip = soundManager.hitGround;
        blockDropSource.transform.position = getAudioPosition(horizontal, blockHeight);
        float vol = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        blockDropSource.volume = Mathf.Lerp(vol * 0.1f, vol, 1f - ((float)blockHeight / (float)(lines.Length - 1)));
        blockDropSource.Play();  //Play the sound of hitting_ground
        if (!SettingsManager.settings.isVibrationOff)
            StartCoroutine(delayedVibrate()); //Start a coroutine that will delay the playing of the vibration
        spawnBlockDelayed(1f);
    }

    /// <summary>
    /// Only records a deadline. The spawn itself happens in the `WaitForAudio` case once
    /// `Time.time` passes it.
    /// </summary>
    void spawnBlockDelayed(float time)
    {
        blockSpawnTime = Time.time + time;
        blockQueued = true;
    }

    IEnumerator delayedVibrate()
    {
        yield return new WaitForSeconds(0.1f); //delay the start of vibration

    }

    /// <summary>
    /// A fast drop scores one point and moves the block down until it reaches row 0 or an occupied
    /// cell. `moveBlock` only calls this above row 0, so `blockHeight - 1` is valid on entry. A
    /// match of three or more is cleared at once; otherwise the falling sound plays before the
    /// landing is handled.
    /// </summary>
    void fastDropBlock()
    {
        timeUntilNextAction = fallingInterval;
        spawnIndex = horizontal;
        addScore(1);

        bool isChecking = true;
        while (isChecking)
        {
            if (lines[blockHeight - 1].blocks[horizontal].getType() == BG_Blocks.blockType.Empty)
            {
                lines[blockHeight - 1].blocks[horizontal].setType(lines[blockHeight].blocks[horizontal].getType());
                lines[blockHeight].blocks[horizontal].setType(BG_Blocks.blockType.Empty);
                blockHeight--;
            }

            // This test runs after the move, so a block that already rests on another stops
            // without moving.
            if (blockHeight == 0 || lines[blockHeight - 1].blocks[horizontal].getType() != BG_Blocks.blockType.Empty)
            {
                isChecking = false;
                checkClear(blockHeight, horizontal);
                if (blocksToBeCleared.Count >= 3)
                {
                    blocksToBeCleared.Sort();
                    clearBlocks();
                }

                else //blocksToBeCleared.Count < 3
                {
                    StartCoroutine("fastDownSound");
                }
            }
        }
    }

    /// <summary>
    /// Moves the block down one row. If it now rests on row 0 or on a block, it either starts
    /// clearing or lands. If it is still free, its sound plays and the timer restarts. If the cell
    /// below is already full, the landing is handled without moving.
    /// </summary>
    void dropBlock()
    {
        if (PauseManager._instance.isPaused && !InfoManager._instance.isPlaying())
            return;

        //DropBlock by 1
        if (lines[blockHeight - 1].blocks[horizontal].getType() == BG_Blocks.blockType.Empty)
        {
            lines[blockHeight - 1].blocks[horizontal].setType(lines[blockHeight].blocks[horizontal].getType());
            lines[blockHeight].blocks[horizontal].setType(BG_Blocks.blockType.Empty);
            blockHeight--;

            if (blockHeight == 0 || lines[blockHeight - 1].blocks[horizontal].getType() != BG_Blocks.blockType.Empty)
            {
                checkClear(blockHeight, horizontal);
                if (blocksToBeCleared.Count >= 3)
                {
                    currentState = GameState.ClearingBlocks;
                    blocksToBeCleared.Sort();
                    clearBlocks();
                }

                else //blocksToBeCleared.Count < 3
                {
                    hitGround();
                    checkWarning();
                }
            }
            else
            {
                StartCoroutine(PlayBlockSound());
                timeUntilNextAction = fallingInterval;
            }
        }
        else
        {
            checkClear(blockHeight, horizontal);
            if (blocksToBeCleared.Count >= 3)
            {
                blocksToBeCleared.Sort();
                clearBlocks();
            }
            else
            {
                hitGround();
                checkWarning();
            }
        }

    }

    /// <summary>
    /// Empties one pending block per call, 0.2 seconds apart, playing its sound before the cell is
    /// emptied and scoring `level` points for it. For example, three blocks at level 2 with the
    /// bonus on give 12 points. After the last block it moves to `FillingGaps`; with nothing left
    /// at all, play resumes with a new spawn.
    /// </summary>
    void clearBlocks()
    {
        currentState = GameState.ClearingBlocks;

        if (blocksToBeCleared.Count > 0)
        {
            ClearSound(blocksToBeCleared[0].x, blocksToBeCleared[0].y);
            blocksToBeCleared[0].setType(BG_Blocks.blockType.Empty);
            timeUntilNextAction = 0.2f; //Clear blocks interval
            gapsToBeFilled.Add(blocksToBeCleared[0]);
            blocksToBeCleared.RemoveAt(0);
            addScore(level);
        }
        else if (gapsToBeFilled.Count > 0)
        {
            hasFilledGap = false;
            currentState = GameState.FillingGaps;
        }
        else
        {
            currentState = GameState.Game;
            timeUntilNextAction = fallingInterval;
            spawnBlock();
        }
    }

    /// <summary>
    /// On the first frame, each column holding a gap is compacted, with gaps taken from the end of
    /// the sorted list. On the next frame, each moved cell is rechecked and `clearBlocks` either
    /// starts another clearing round or spawns the next block. Gaps in the top row and columns
    /// already compacted are skipped.
    /// </summary>
    void fillGap()
    {
        if (!hasFilledGap) //If blocks have not been pulled down yet
        {
            int columnHeight, columnIndex;
            bool hasChangedBlocks = false;
            // One flag per column; this assumes the grid has four columns.
            bool[] isColumnFilled = new bool[4] { false, false, false, false };

            gapsToBeFilled.Sort();
            while (gapsToBeFilled.Count > 0)
            {
                //Getting the position of the gaps
                columnHeight = gapsToBeFilled[gapsToBeFilled.Count - 1].y;
                columnIndex = gapsToBeFilled[gapsToBeFilled.Count - 1].x;

                if (columnHeight != lines.Length - 1 && !isColumnFilled[columnIndex])
                {
                    //Checking if the column is filled
                    for (int i = columnHeight + 1; i < lines.Length; i++)
                    {
                        if (lines[i].blocks[columnIndex].getType() != BG_Blocks.blockType.Empty) //If a block is being found in the upper height
                        {
                            hasChangedBlocks = true;

                            // Shifts the column down by the distance to the first block found
                            // above the gap, copying into every empty cell from the gap upward.
                            // For example, a gap at row 2 with a block at row 3 gives a distance
                            // of 1: row 2 takes row 3, row 3 takes row 4, and so on, so everything
                            // above falls by one.
                            int fallDistance = i - columnHeight;
                            for (int j = columnHeight; j < lines.Length - fallDistance; j++)
                            {
                                if (lines[j].blocks[columnIndex].getType() == BG_Blocks.blockType.Empty)
                                {
                                    lines[j].blocks[columnIndex].setType(lines[j + fallDistance].blocks[columnIndex].getType());
                                    // Every filled cell is queued for a recheck. A cell that
                                    // received an empty type is skipped there by `checkClear`.
                                    checkStack.Push(lines[j].blocks[columnIndex]);
                                    lines[j + fallDistance].blocks[columnIndex].setType(BG_Blocks.blockType.Empty);
                                }
                            }
                            isColumnFilled[columnIndex] = true;
                        }
                    }
                }

                gapsToBeFilled.RemoveAt(gapsToBeFilled.Count - 1);
            }

            if (hasChangedBlocks) //if blocks have changed and moved down from where they once were
            {
                blockDropSource.clip = soundManager.hitGround;
                // The landing sound uses the last falling block's column and row, not the position
                // of the blocks that fell.
                blockDropSource.transform.position = getAudioPosition(horizontal, blockHeight);
                float vol = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
                blockDropSource.volume = Mathf.Lerp(vol * 0.1f, vol, 1f - ((float)blockHeight / (float)(lines.Length - 1)));
                blockDropSource.Play(); //Sound effects of the blocks falling
            }

            hasFilledGap = true;
        }
        else
        {
            //Clear off blocks that are left stranded in the column after mass block clearing and block falling.
            while (checkStack.Count > 0)
            {
                BG_Blocks temp = checkStack.Pop();
                checkClear(temp.y, temp.x);
            }
            clearBlocks();
        }

    }

    /// <summary>
    /// Plays the falling block's clip at its position, waits half the falling interval, then plays
    /// the clip of the nearest block beneath it at half volume from that block's row, so the player
    /// hears what the block will land on. Both waits pause while the game is paused.
    /// </summary>
    IEnumerator PlayBlockSound()
    {
        while (PauseManager._instance.isPaused && !InfoManager._instance.isPlaying())
        {
            yield return null;
        }
        BG_Blocks.blockType curType = lines[blockHeight].blocks[horizontal].getType();
        blockSoundSource.clip = soundManager.blocks[(int)curType];
        blockSoundSource.transform.position = getAudioPosition(horizontal, blockHeight);
        float vol = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        blockSoundSource.volume = Mathf.Lerp(vol * 0.1f, vol, 1f - ((float)blockHeight / (float)(lines.Length - 1)));
        blockSoundSource.Play (); //Block idle sound
        yield return new WaitForSeconds(fallingInterval * 0.5f);
        while (PauseManager._instance.isPaused && !InfoManager._instance.isPlaying())
        {
            yield return null;
        }
        if (getTopBlock(horizontal, blockHeight) != BG_Blocks.blockType.Empty) //if block idle sound has been played, play the top block idle sound
        {
            curType = getTopBlock(horizontal, blockHeight);

            echoeSource.transform.position = getAudioPosition(horizontal, topBlockHeight);
            echoeSource.clip = soundManager.blocks[(int)curType];
            echoeSource.volume = Mathf.Lerp(vol * 0.1f, vol, 1f - ((float)blockHeight / (float)(lines.Length - 1)))*0.5f;
            echoeSource.Play(); //Play the distant block sound
        }

    }

    /// <summary>
    /// Maps column 0 to 3 across the screen width and rows to y from -1 to 1. For example, column 1
    /// on a 17.78-wide view gives x of about -2.96. z is fixed at -9.
    /// </summary>
    Vector3 getAudioPosition(int col, int height)
    {
        float x = Mathf.Lerp(worldScreenWidth * -0.5f, worldScreenWidth * 0.5f, (float)col / 3f);
        float y = Mathf.Lerp(-1f, 1f, (float)height / (float)(lines.Length - 1));
        return new Vector3(x, y, -9f);
    }

    void setStereo()
    {
        // The lerp value is replaced for columns 0 to 3 by a fixed pan table (-1, -0.5, 0.5, 1),
        // so every source tracks the block's column.
        float stereo = Mathf.Lerp(-1f, 1f, (float)horizontal / 3f);
        switch (horizontal)
        {
            case 0:
                stereo = -1f;
                break;

            case 1:
                stereo = -0.5f;
                break;

            case 2:
                stereo = 0.5f;
                break;

            case 3:
                stereo = 1f;
                break;

            default:
                break;
        }
        blockDropSource.panStereo = stereo;
        audioSource.panStereo = stereo;
        blockSoundSource.panStereo = stereo;
        echoeSource.panStereo = stereo;
    }

    void resetClear()
    {
        resetCheck();
        tempBlocksToBeCleared.Clear();
    }

    //Get the block in the column
    BG_Blocks.blockType getTopBlock(int hori, int height) //this function is to get the nearest block below the given height
    {
        // Returns the type of the nearest occupied cell below `height` and stores its row in
        // `topBlockHeight`. With none, it returns Empty and sets the row to 0.
        for (int i = height - 1; i >= 0; i--) //Get current blocks form bottom, i = height - 1 because height is the block below. 
        {
            if (lines[i].blocks[hori].getType() != BG_Blocks.blockType.Empty)
            {
                topBlockHeight = i;
                return lines[i].blocks[hori].getType(); //if the block exist, return the current block
            }
        }
        topBlockHeight = 0;
        return BG_Blocks.blockType.Empty;   //if the block does not exist, return nothing
    }

    /// <summary>
    /// Linear pan from -1 at column 0 in steps of 0.66, so column 3 gives 0.98.
    /// </summary>
    float getStereo(int horizontal)
    {
        return ((-1f) + (0.66f * horizontal));
    }

    /// <summary>
    /// Reads the cell's type to choose the clip, so it must run before the cell is emptied, as
    /// `clearBlocks` does. An empty cell logs a message and plays nothing.
    /// </summary>
    void ClearSound(int hori, int height)
    {
        clearSource.transform.position = getAudioPosition(hori, height);
        clearSource.panStereo = getStereo(hori);

        BG_Blocks.blockType currentType = lines[height].blocks[hori].getType();
        if (currentType == BG_Blocks.blockType.Empty)
        {
            Debug.Log("Cannot empty the empty block!");
            return;
        }
        blockSoundSource.clip = soundManager.blocks[(int)currentType];
        blockSoundSource.transform.position = getAudioPosition(hori, height);
        blockSoundSource.panStereo = getStereo(hori);
        float vol = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        blockSoundSource.volume = Mathf.Lerp(vol * 0.1f, vol, 1f - ((float)height / (float)(lines.Length - 1)));
        clearSource.clip = soundManager.clearBlocks[0];
        clearSource.Play();
        blockSoundSource.Play();
    }

    /// <summary>
    /// Clears every cell's visited flag; `checkClear` relies on the flags being false when a search
    /// starts.
    /// </summary>
    public void resetCheck()
    {
        for (int i = 0; i < lines.Length; i++)
        {
            for (int j = 0; j < lines[i].blocks.Length; j++)
            {
                lines[i].blocks[j].shouldBeCleared = false;
            }
        }
    }

    //To check if the block is reaching the top
    public void checkWarning()
    {
        // Any occupied cell in the top two rows puts its column in panic. Each panicking column
        // keeps its own warning sound playing, and every other column's sound is stopped. This
        // needs at least four entries in `warningSounds`.
        bool[] isPanicMode = new bool[4] { false, false, false, false };

        for (int i = lines.Length - 1; i > lines.Length - 3; i--)
        {
            for (int j = 0; j < lines[i].blocks.Length; j++)
            {
                if (lines[i].blocks[j].getType() != BG_Blocks.blockType.Empty)
                {
                    isPanicMode[j] = true;

                }
            }
        }

        for (int i = 0; i < isPanicMode.Length; i++)
        {
            if (isPanicMode[i]) //if panic mode
            {
                if (!warningSounds[i].isPlaying)
                    warningSounds[i].Play();
            }

            else //if not panic mode
            {
                warningSounds[i].Stop();
            }
        }
    }

    /// <summary>
    /// Collects connected cells of the same type as the start cell. It extends horizontally from
    /// the start, vertically from each horizontal find, and horizontally again from each vertical
    /// find. Cells found in that last pass are not extended vertically. A group of three or more,
    /// such as three adjacent A's in a row, is merged into `blocksToBeCleared` without duplicates,
    /// and the visited flags are then reset.
    /// </summary>
    void checkClear(int height, int hori)
    {
        // Empty cells are never matched. This also ignores cells left empty by `fillGap`.
        if (lines[height].blocks[hori].getType() == BG_Blocks.blockType.Empty)
            return;

        List<BG_Blocks> horiToCheck = new List<BG_Blocks>();
        tempBlocksToBeCleared.Add(lines[height].blocks[hori]);//add initial block to be checked.
        lines[height].blocks[hori].shouldBeCleared = true;// change shouldBeCleared to true to avoid getting checked twice.
        horiToCheck.Add(lines[height].blocks[hori]);

        //clear the blocks at the horizontal line
        checkClearRight(height, hori, horiToCheck);
        checkClearLeft(height, hori, horiToCheck);

        //clear the blocks at the vertical line
        List<BG_Blocks> verToCheck = new List<BG_Blocks>();//this list should only be edited by clearTop and clearBot, to prevent infinite loop
        verToCheck.Add(lines[height].blocks[hori]);


        for (int i = 0; i < horiToCheck.Count; i++)
        {
            checkClearTop(horiToCheck[i].y, horiToCheck[i].x, verToCheck);
            checkClearBot(horiToCheck[i].y, horiToCheck[i].x, verToCheck);
        }

        for (int i = 0; i < verToCheck.Count; i++)
        {
            checkClearRight(verToCheck[i].y, verToCheck[i].x, horiToCheck);
            checkClearLeft(verToCheck[i].y, verToCheck[i].x, horiToCheck);
        }

        // More than two means at least three connected cells, the minimum that clears.
        if (tempBlocksToBeCleared.Count > 2)
        {
            for (int i = 0; i < tempBlocksToBeCleared.Count; i++)
            {
                if (!blocksToBeCleared.Contains(tempBlocksToBeCleared[i]))
                    blocksToBeCleared.Add(tempBlocksToBeCleared[i]);
            }

            numTimesCleared += 1;
        }

        // change shouldBeCleared back to false to enable it to be checked again for the future blocks.
        for (int i = 0; i < tempBlocksToBeCleared.Count; i++)
        {
            tempBlocksToBeCleared[i].shouldBeCleared = false;
        }

        tempBlocksToBeCleared.Clear();
    }




    /// <summary>
    /// Walks right while neighbours share the current type, flagging and listing each cell not yet
    /// visited. Column 3 is the last, so the walk stops there. The other three walkers follow the
    /// same pattern.
    /// </summary>
    void checkClearRight(int height, int hori, List<BG_Blocks> list)
    {
        int target = hori + 1;
        if (target > 3)      //break the loop if reach max
            return;

        if (lines[height].blocks[hori].getType() == lines[height].blocks[target].getType()) // if the next block to the right line is the same as the current block
        {
            if (!lines[height].blocks[hori].shouldBeCleared)         //if the current block is not being checked
            {
                lines[height].blocks[hori].shouldBeCleared = true;  //add the current block to the list
                tempBlocksToBeCleared.Add(lines[height].blocks[hori]);
                list.Add(lines[height].blocks[hori]);
            }
            if (!lines[height].blocks[target].shouldBeCleared)        //if the next block to the right is not being checked
            {
                lines[height].blocks[target].shouldBeCleared = true; //add the next block to the list
                tempBlocksToBeCleared.Add(lines[height].blocks[target]);
                list.Add(lines[height].blocks[target]);
            }
            checkClearRight(height, target, list);       //check the next next block
        }
    }

    void checkClearLeft(int height, int hori, List<BG_Blocks> list)
    {
        int target = hori - 1;
        if (target < 0) //break the loop if reach max
            return;

        if (lines[height].blocks[hori].getType() == lines[height].blocks[target].getType()) // if the next block to the left is the same as the current block
        {

            if (!lines[height].blocks[hori].shouldBeCleared)         //if the current block is not being checked
            {
                lines[height].blocks[hori].shouldBeCleared = true;  //add the current block to the list
                tempBlocksToBeCleared.Add(lines[height].blocks[hori]);
                list.Add(lines[height].blocks[hori]);
            }
            if (!lines[height].blocks[target].shouldBeCleared)        //if the next block to the left is not being checked
            {
                lines[height].blocks[target].shouldBeCleared = true; //add the next block to the list
                tempBlocksToBeCleared.Add(lines[height].blocks[target]);
                list.Add(lines[height].blocks[target]);
            }

            checkClearLeft(height, target, list);       //check the next next block
        }
    }

    void checkClearTop(int height, int hori, List<BG_Blocks> list)
    {
        int target = height + 1;
        // Row 9 is treated as the top row, so upward walks stop there.
        if (target > 9) //break the loop if reach max
            return;

        if (lines[height].blocks[hori].getType() == lines[target].blocks[hori].getType()) // if the next block to the top is the same as the current block
        {

            if (!lines[height].blocks[hori].shouldBeCleared)         //if the current block is not being checked
            {
                lines[height].blocks[hori].shouldBeCleared = true;  //add the current block to the list
                tempBlocksToBeCleared.Add(lines[height].blocks[hori]);
                list.Add(lines[height].blocks[hori]);
            }
            if (!lines[target].blocks[hori].shouldBeCleared)        //if the next block to the top is not being checked
            {
                lines[target].blocks[hori].shouldBeCleared = true; //add the next block to the list
                tempBlocksToBeCleared.Add(lines[target].blocks[hori]);
                list.Add(lines[target].blocks[hori]);
            }
            checkClearTop(target, hori, list);       //check the next next block
        }
    }

    void checkClearBot(int height, int hori, List<BG_Blocks> list)
    {
        int target = height - 1;
        if (target < 0) //break the loop if reach max
            return;

        if (lines[height].blocks[hori].getType() == lines[target].blocks[hori].getType()) // if the next block to the bottom is the same as the current block
        {

            if (!lines[height].blocks[hori].shouldBeCleared)         //if the current block is not being checked
            {
                lines[height].blocks[hori].shouldBeCleared = true;  //add the current block to the list
                tempBlocksToBeCleared.Add(lines[height].blocks[hori]);
                list.Add(lines[height].blocks[hori]);
            }
            if (!lines[target].blocks[hori].shouldBeCleared)        //if the next block to the bot is not being checked
            {
                lines[target].blocks[hori].shouldBeCleared = true; //add the next block to the list
                tempBlocksToBeCleared.Add(lines[target].blocks[hori]);
                list.Add(lines[target].blocks[hori]);
            }
            checkClearBot(target, hori, list);       //check the next next block
        }
    }



    /// <summary>
    /// Swaps each clip with one at a random index, which changes which block type plays which clip.
    /// This changes the shared array on the sound manager.
    /// </summary>
    void shuffleBlockSound()
    {
        for (int i = 0; i < soundManager.blocks.Length; i++)
        {
            AudioClip temp = soundManager.blocks[i];
            int randomIndex = UnityEngine.Random.Range(0, soundManager.blocks.Length);
            soundManager.blocks[i] = soundManager.blocks[randomIndex];
            soundManager.blocks[randomIndex] = temp;
        }
    }

    /// <summary>
    /// Empties every cell, resets level, score, timers and speed, refreshes the labels, and hides
    /// the gameplay elements.
    /// </summary>
    void resetGame()
    {
        for (int i = 0; i < lines.Length; i++)
        {
            for (int j = 0; j < lines[i].blocks.Length; j++)
            {
                lines[i].blocks[j].setType(BG_Blocks.blockType.Empty);
            }
        }
        level = 1;
        score = 0;
        levelTimer = 0;
        fallingInterval = 1f;
        numTimesCleared = 0;
        scoreText.text = "Score: " + score;
        levelText.text = "Level " + level;
        for (int i = 0; i < gameElements.Length; i++)
        {
            gameElements[i].SetActive(false);
        }
    }

    void moveBlock(PlayerInput input)
    {
        switch (input)
        {
            // A sideways move happens only into an empty cell on the same row, and it re-pans the
            // sources and plays a switch sound. A blocked move makes no sound. At a wall, a wall
            // sound is panned to that side.
            case PlayerInput.Left:
                if (horizontal > 0)
                {
                    if (lines[blockHeight].blocks[horizontal - 1].getType() == BG_Blocks.blockType.Empty)
                    {
                        lines[blockHeight].blocks[horizontal - 1].setType(lines[blockHeight].blocks[horizontal].getType());
                        lines[blockHeight].blocks[horizontal].setType(BG_Blocks.blockType.Empty);
                        horizontal--;
                        setStereo();
                        audioSource.clip = soundManager.switchLeft;
                        audioSource.Play();
                    }
                }
                else
                {
                    audioSource.pitch = 1f;
                    audioSource.panStereo = -1f;
                    audioSource.clip = soundManager.hitWall;
                    audioSource.Play();
                }
                break;

            case PlayerInput.Right:
                if (horizontal < 3)
                {
                    if (lines[blockHeight].blocks[horizontal + 1].getType() == BG_Blocks.blockType.Empty)
                    {
                        lines[blockHeight].blocks[horizontal + 1].setType(lines[blockHeight].blocks[horizontal].getType());
                        lines[blockHeight].blocks[horizontal].setType(BG_Blocks.blockType.Empty);
                        horizontal++;
                        setStereo();
                        audioSource.clip = soundManager.switchRight;
                        audioSource.Play();
                    }
                }
                else
                {
                    audioSource.pitch = 1f;
                    audioSource.panStereo = 1f;
                    audioSource.clip = soundManager.hitWall;
                    audioSource.Play();
                }
                break;

            case PlayerInput.Down:
                // Fast drops only from above the bottom row, which keeps `fastDropBlock` from
                // reading row -1. Up, Click and Pressed have no effect here.
                if (blockHeight != 0)
                    fastDropBlock();
                break;

            default:
                break;
        }
    }

    void getPlayerInput()
    {
        // Input is reset every frame, so each press or swipe acts for one frame only. A touch with
        // more than one finger, or input over an overlay, gives no input.
        currentInput = PlayerInput.Null;

        //set overlay bool
        overlay = GlobalOverlay.Instance().IsOverOverlay();

        if (overlay || Input.touchCount > 1)
            return;

        if (Input.GetMouseButtonDown(0) && !overlay)
        {
            startPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            startTime = Time.time;
            currentInput = PlayerInput.Pressed;
        }

        if (Input.GetMouseButtonUp(0)) //for mouse or touch
        {
            float swipeTime = Time.time - startTime;
            Vector2 endPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            Vector2 currentSwipe = endPosition - startPosition;

            // Short releases are clicks. A longer swipe is classified by its angle from the x
            // axis, then from the y axis. For example, (100, 20) is about 11 degrees from x and
            // counts as Right, while (-20, -100) is about 11 degrees from straight down and counts
            // as Down.
            if (currentSwipe.magnitude > minSwipeDist)
            {
                currentSwipe.Normalize();

                //swiping right
                float angle = Vector2.Dot(currentSwipe, xAxis);
                angle = Mathf.Acos(angle) * Mathf.Rad2Deg;
                if (angle < angleRange)
                {
                    currentInput = PlayerInput.Right;
                }
                else if (180 - angle < angleRange)
                {
                    currentInput = PlayerInput.Left;
                }
                else //if not right or left, continue checking for vertical
                {
                    angle = Vector2.Dot(currentSwipe, yAxis);
                    angle = Mathf.Acos(angle) * Mathf.Rad2Deg;
                    if (angle < angleRange)
                    {
                        currentInput = PlayerInput.Up;
                    }
                    else if (180 - angle < angleRange)
                    {
                        currentInput = PlayerInput.Down;
                    }
                }
            }
            else
            {
                currentInput = PlayerInput.Click;
            }
        }

        //get Keyboard input, in case user is using keyboard to play.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            currentInput = PlayerInput.Left;
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            currentInput = PlayerInput.Right;
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            currentInput = PlayerInput.Up;
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            currentInput = PlayerInput.Down;
        }
    }

    /// <summary>
    /// Each play state handles its step before the shared countdown is decremented at the end.
    /// `FillingGaps` runs every frame and takes two frames. The high-score view replays on Space,
    /// Return or a double tap.
    /// </summary>
    void manageGameState()
    {
        switch (currentState)
        {
            case GameState.Game:
                levelTimer += Time.deltaTime;
                // After 60 seconds of play the level rises, and the next drop is set one second
                // away.
                if (levelTimer > 60)
                {
                    levelUp();
                    levelTimer = 0;
                    timeUntilNextAction = 1f;
                }
                moveBlock(currentInput);
                if (timeUntilNextAction <= 0)
                {
                    dropBlock();
                }

                break;
            case GameState.ClearingBlocks:

                if (timeUntilNextAction <= 0)
                {
                    clearBlocks();
                }

                break;

            case GameState.FillingGaps:

                fillGap();

                break;

            case GameState.WaitForAudio:
                if (Time.time > blockSpawnTime && blockQueued == true)
                {
                    blockQueued = false;
                    currentState = GameState.Game;
                    spawnBlock();
                }
                break;
            case GameState.HighScore:
                if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
                {
                    readHighScore();
                }

                //set overlay bool
                overlay = GlobalOverlay.Instance().IsOverOverlay();

                if (Input.GetMouseButtonUp(0) && !overlay)
                {
                    // The first tap stores its position and starts the timer. A second tap within
                    // the tap radius and time limit replays the score. A second tap too far away
                    // becomes the new first tap without resetting the timer, and returns before
                    // the rest of this frame's work.
                    if (!hasClicked)
                    {
                        hasClicked = true;
                        SettingsManager.settings.firstTapPosition = Input.mousePosition;
                        clickTimer = 0;
                    }
                    else
                    {
                        if (Vector2.Distance(SettingsManager.settings.firstTapPosition, Input.mousePosition) > SettingsManager.minTapRadius)
                        {
                            SettingsManager.settings.firstTapPosition = Input.mousePosition;
                            return;
                        }
                        else
                        {
                            hasClicked = false;
                            readHighScore();
                        }
                    }
                }
                manageDoubleClick();
                break;
        }

        // The countdown only falls while positive, so it stops near zero and is restarted by the
        // code that acts on it.
        if (timeUntilNextAction > 0f)
        {
            timeUntilNextAction -= Time.deltaTime;
        }

        // During the first-ever new game the tutorial cannot be skipped, so the skip input below
        // is never read.
        if (SettingsManager.settings.state == SettingsManager.GameState.NEW_GAME
            && !SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.BLOCKS])
            return;

        //if game is in tutorial mode, check if skip requested
        if (currentState == GameState.Tutorial_1 || currentState == GameState.Tutorial_2 || currentState == GameState.Tutorial_3 || currentState == GameState.Tutorial_4 || currentState == GameState.Tutorial_5 || currentState == GameState.Tutorial_6 || currentState == GameState.Welcome)
        {


            //Check for keyboard
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
            {
                audioSource.clip = soundManager.skipSound;
                audioSource.Play();
                skipToNext();
            }

            //set overlay bool
            overlay = GlobalOverlay.Instance().IsOverOverlay();

            //check for mouseinput
            if (Input.GetMouseButtonUp(0) && !overlay)
            {
                if (!hasClicked)
                {
                    hasClicked = true;
                    clickTimer = 0;
                    SettingsManager.settings.firstTapPosition = Input.mousePosition;
                }
                else
                {
                    if (Vector2.Distance(SettingsManager.settings.firstTapPosition, Input.mousePosition) > SettingsManager.minTapRadius)
                    {
                        SettingsManager.settings.firstTapPosition = Input.mousePosition;
                        return;
                    }
                    else
                    {
                        hasClicked = false;
                        reader.stopReading();
                        audioSource.clip = soundManager.skipSound;
                        audioSource.Play();
                        skipToNext();
                    }
                }
            }
            manageDoubleClick();
        }

    }

    /// <summary>
    /// Drops a pending first tap once `doubleClickThreshold` seconds have passed without a second
    /// one.
    /// </summary>
    void manageDoubleClick()
    {
        if (hasClicked)
        {
            if (clickTimer > doubleClickThreshold)
                hasClicked = false;
            else
                clickTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// `Pressed` is set on the press frame and `Click` on a short release. Only Left, Right and
    /// Down move the block.
    /// </summary>
    enum PlayerInput
    {
        Null,
        Up,
        Down,
        Left,
        Right,
        Click,
        Pressed,
    }

    /// <summary>
    /// `Welcome` and `Tutorial_1` to `Tutorial_6` accept skip input, and `Game`, `ClearingBlocks`,
    /// `FillingGaps` and `WaitForAudio` make up the play loop. `Menu` is the starting state and has
    /// no handling in `manageGameState`.
    /// </summary>
    enum GameState
    {
        Menu,
        Welcome,
        Game,
        ClearingBlocks,
        FillingGaps,
        GameOver,
        WaitForAudio,
        HighScore,
        Paused,
        Tutorial_1,
        Tutorial_2,
        Tutorial_3,
        Tutorial_4,
        Tutorial_5,
        Tutorial_6,
    }
}
