/*
 * Runs an audio-guided archery game. A narration queue (the NumberReader) announces each animal,
 * and while aiming, stereo-panned beeps come faster as the pointer nears the target; the player
 * holds to draw and releases to shoot. Each frame Update polls mouse, touch and keys into
 * currentInput, and a switch on gameState moves the bow from Released to Pulling to Aiming through
 * the pullBow coroutine, then runs the hit coroutine on release. A hit scores and advances one of
 * ten levels through TransitionLevel, while a miss spends one of three shots; running out of shots
 * or idling too long ends the run. Progress is saved through SaveLoadManager after every shot so
 * resumeLevel can continue a run, and a single-slot high score is checked once all ten animals are
 * hunted.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Implements IRepeater so RepeatInstruction can replay what the current state announces, and
/// ISkipper so QuitTutorial can jump from the welcome narration straight into a new game.
/// </summary>
public class Hunt : IGame, IRepeater, ISkipper {

    /// <summary>
    /// Welcome and the three tutorial states each queue one narration and advance by themselves
    /// through changeState; Ending waits for narration to finish before leaving the screen;
    /// HighScore only reads back the stored score.
    /// </summary>
    enum GameState
    {
        Tutorial1, Tutorial2, Tutorial3, Welcome,
        Gameplay, Ending, HighScore, Max_Count
    }

    /// <summary>
    /// Pulling lasts as long as the random pull clip; only Aiming lets the location beeps tick and
    /// lets a release fire the hit coroutine.
    /// </summary>
    enum BowState
    {
        Released, Pulling,  Aiming
    }

    #region SOUNDS

    /// <summary>
    /// Each value indexes gameAudioClips, taken from HuntSoundManager in Start, so the order must
    /// match that array. The ten animal names must stay contiguous after NEXT_B, because levels are
    /// reached as A_DEER + currentLevel in TransitionLevel and as 7 + currentLevel (NEXT_B's value
    /// plus the 1-based level) in resumeLevel. The NEXT, GOOD_SHOT and MISS groups are also picked
    /// as inclusive ranges.
    /// </summary>
    private enum SOUNDS
    {
        //0
        INSTRUCTION_1, INSTRUCTION_2, INSTRUCTION_3,
        INSTRUCTION_WELL_DONE, INSTRUCTIONS_PC,
        INSTURCTIONS,NEXT_A, NEXT_B,
        A_DEER,
        //9
        A_BEAR, A_BOAR, A_FOX, A_MARTIN,
        A_RACCOON, A_RABBIT, A_SQUIRREL, A_GOOSE, A_DUCK, LOCATION_SOUND,
        //19
        NO_ACTION_1,NO_ACTION_2, NO_ACTION_3, TIME, NEW_RECORD,
        GOOD_SHOT_1, GOOD_SHOT_2, GOOD_SHOT_3, GOOD_SHOT_4, GOOD_SHOT_5, GOOD_SHOT_6,
        EXCITED_1, EXCITED_2,
        //32
        TUTORIAL_PERFECT,HUNTED_ALL,
        MISS_1, MISS_2, MISS_3,
        SHOTS_LEFT_2, SHOTS_LEFT_1, GAME_OVER, HIGHEST_SCORE,
        //41
        REPEAT_HIGHSCORE,REPEAT_HIGHSCORE_PC, NO_SCORE_SAVED, FINAL_SCORE, SECONDS, POINTS,
        //47
        INSTRUCTION_DRAW_PC,INSTRUCTION_TARGET_PC,INSTRUCTION_SHOOT_PC,

        //50
        WELCOME,
        MAX_COUNT

    }

    #endregion

    #region SFX

    /// <summary>
    /// Indexes soundFX. Random picks span PULL_1 to PULL_4 and RELEASE_1 to RELEASE_5 as inclusive
    /// ranges, and playCancelPullSound pairs each PULL_n with CANCEL_n, so the groups must stay
    /// contiguous and in step with the array.
    /// </summary>
    private enum SFX
    {
        HIT_1, HIT_2, HIT_3, HIT_4, HIT_5,
        PULL_1, PULL_2, PULL_3, PULL_4,
        RELEASE_1, RELEASE_2, RELEASE_3, RELEASE_4, RELEASE_5,
        CANCEL_1, CANCEL_2,  CANCEL_3, CANCEL_4,
        MAX_COUNT
    }

    #endregion

    /// <summary>
    /// Three shot indicators; UpdateShotsLeft dims them from index 0 upward as shots are spent, so
    /// the array needs at least three entries.
    /// </summary>
    public SmoothColourChange[] m_ShotsLeft;

    public AudioClip splendidArcher;

    public AudioClip[] soundFX;
    /// <summary>
    /// Plays the aiming tick; Update copies the target's current pitch and pan onto it before each
    /// play, and locationBeepChange swaps its clip.
    /// </summary>
    public AudioSource beep;
    private GameState gameState = GameState.Tutorial1;
    public AudioClip[] gameAudioClips;
    public AudioClip[] locationBeeps;

    public AudioClip[] arrowFly;

    /// <summary>
    /// TransitionLevel hands the old value to target.SetLevel and then increments it. During play
    /// this therefore holds the 1-based number of the current animal, and a value of 10 means all
    /// ten have been hunted.
    /// </summary>
    private int currentLevel;

    /// <summary>
    /// Loaded from SaveLoadManager in Start and set true once Gameplay is first reached; only when
    /// true can holding the bow through the pull sound skip the welcome.
    /// </summary>
    private bool skippable = false;
    private float doubleClickThreshold = 0.3f;

    private NumberReader reader;


    private bool isEnded = false;

    private float startTime;
    private float endTime;

    public AudioClip trumpetClip;

    private float totalTime = 0;

    public Text highScoreText;
    public GameObject highScoreObject;
    private HighScore highScore;

    /// <summary>
    /// Second AudioSource on this object, shared by pull, release, skip, arrow and queued kill
    /// sounds; hit() and getSfxQueueTime read its clip length and position, so whichever clip was
    /// last assigned matters.
    /// </summary>
    private AudioSource sfxSource;
    /// <summary>
    /// Input seen this frame; getPlayerInput resets it to Null at the start of every unpaused
    /// Update before reading mouse, touch and keys.
    /// </summary>
    public HuntPlayerInput currentInput = HuntPlayerInput.Null;

    private BowState bowState = BowState.Released;

    public enum HuntPlayerInput
    {
        Null = 0, Pressed, SwipeDown,
        Released, CrossedBorder

    }
    private bool isPlayingSfx = false;
    public TargetController target;

    private float pullStartTime;

    private AudioSource cancelBowSource;

    private bool hasContinue = false;

    private bool disableAim = false;
    /// <summary>
    /// True from the start of hit() until its end; blocks new draws and stops RepeatInstruction
    /// from restarting resumeLevel mid-shot.
    /// </summary>
    private bool isShooting = false;

    private int currentScore = 0;
    private int shotsLeft = 3;

    private AudioSource hitSource;

    /// <summary>
    /// Separates the first TransitionLevel of a run, which enables the target at once, from later
    /// ones that queue a 2 second pause first.
    /// </summary>
    private bool isFirstRound = true;

    private bool hasClicked = false;
    private float clickTimer = 0f;
    private bool overlay = false;


    /// <summary>
    /// Holds AudioClips to play, floats as pauses in seconds, and bools that playSfxQueue drops
    /// without waiting; getSfxQueueTime sums the same items.
    /// </summary>
    private Queue sfxQueue = new Queue();
    public AudioClip skipSound;
    private float repeatThreshold = 25f;
    private float repeatTime = 0f;
    private float newScheduleTick;
    /// <summary>
    /// Time.time at which the next aiming beep is due; Update rebuilds it every frame from
    /// tickedTime plus tickPauseTime.
    /// </summary>
    private float scheduledTick;
    private float tickPauseTime;
    private float tickedTime;

    /// <summary>
    /// Seconds spent on the current animal, counted only while neither info narration nor pause is
    /// active; reset by resumeLevel and TransitionLevel and used for idle prompts and scoring.
    /// </summary>
    private float huntTime = 0;
    private bool isWelcome = false;
    public AudioClip three_shotsLeft;

    private Vector2 previousMousePosition;

    /// <summary>
    /// One flag per idle prompt at 30, 60 and 90 seconds; each is cleared once its prompt plays,
    /// and all are set again when a level starts.
    /// </summary>
    bool[] idleSoundFlags = new bool[3];

    /// <summary>
    /// Cleared in Start when the visible setting is on outside the high score screen; hit() doubles
    /// points only when this and the shared VisibleBonusFlag are both true.
    /// </summary>
    private bool visibleBonus = true;
	// Use this for initialization
	void Start () {
        // Needs at least two AudioSource components on this object; the one at index 1 becomes
        // sfxSource.
        sfxSource = GetComponents<AudioSource>()[1];
        // Cancel and hit sounds get their own sources so they can overlap whatever sfxSource is
        // playing.
        cancelBowSource = this.gameObject.AddComponent<AudioSource>();
        reader = GameObject.FindWithTag("NumberReader").GetComponent<NumberReader>();
        gameAudioClips = GameObject.FindWithTag("SoundManager").GetComponent<HuntSoundManager>().gameAudioClips;
        hitSource = this.gameObject.AddComponent<AudioSource>();

        // LoadHighScore and ApplySettings run before the switch, since the HighScore branch reads
        // highScore and the other branches start narration at the configured volumes.
        LoadHighScore();
        ApplySettings();
        target.Disable();
        skippable = SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.HUNT];
        switch (SettingsManager.settings.state)
        {
            // Restores the saved level, score, time and shots, then resumeLevel re-announces them.
            case SettingsManager.GameState.CONTINUE:
                LoadGame();
                ContinueGame();
                break;
            case SettingsManager.GameState.NEW_GAME:
                // A fresh game wipes the saved run; isWelcome lets QuitTutorial skip the welcome,
                // and skipToNext starts play instead of the tutorial because the state is
                // NEW_GAME.
                VisibleBonusManager.ResetBonus(SaveLoadManager.Games.HUNT);
                ClearSave();
                isWelcome = true;
                TransitionToState(GameState.Welcome);
                break;
            case SettingsManager.GameState.HIGH_SCORE:
                TransitionToState(GameState.HighScore);
                break;
            // Also starts at Welcome, but isWelcome stays false and skipToNext continues to
            // Tutorial1.
            case SettingsManager.GameState.TUTORIAL:
                TransitionToState(GameState.Welcome);
                break;
            case SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL:
                VisibleBonusManager.ResetBonus(SaveLoadManager.Games.HUNT);
                StartNewGame();
                break;
        }

        // With the visible option on, the doubling bonus is lost for this session, and outside the
        // tutorial the shared flag is cleared as well.
        if(SettingsManager.settings.visible && SettingsManager.settings.state != SettingsManager.GameState.HIGH_SCORE)
        {
            visibleBonus = false;
            if(SettingsManager.settings.state != SettingsManager.GameState.TUTORIAL)
                VisibleBonusManager.VisibleBonusFlag[(int)SaveLoadManager.Games.HUNT] = false;

        }

    }

    /// <summary>
    /// Stops narration and replays what the current state announces: the welcome restarts with a
    /// fresh changeState timer, gameplay re-runs resumeLevel unless a shot is in flight, and the
    /// high score is read again. For the tutorial states only the final startReading check runs.
    /// </summary>
    void IRepeater.RepeatInstruction()
    {

        reader.stopReading();
        switch (gameState)
        {
            case GameState.Welcome:
                StopCoroutine("changeState");
                TransitionToState(GameState.Welcome);
                break;
            case GameState.Tutorial1:
                break;
            case GameState.Tutorial2:
                break;
            case GameState.Tutorial3:
                break;
            case GameState.Gameplay:
                if (!isShooting)
                {
                    // StopAllCoroutines also ends pullBow, TransitionLevel and changeState, so
                    // resumeLevel starts without competing coroutines.
                    StopAllCoroutines();
                    StartCoroutine("resumeLevel");
                }
                break;
            case GameState.HighScore:
                repeatHighScore();
                break;
        }
        if (!reader.isPlaying)
        {
            reader.startReading();
        }
    }

    /// <summary>
    /// Acts only during a welcome reached from a new game; plays the skip sound and starts play at
    /// once.
    /// </summary>
    void ISkipper.QuitTutorial()
    {
        if (isWelcome)
        {
            sfxSource.clip = skipSound;
            sfxSource.Play();
            StopAllCoroutines();
            StartNewGame();
        }
    }

    #region INITIALIZATION
    /// <summary>
    /// gameState is set before the switch, so Update and running coroutines see the new state at
    /// once. Narrated states clear the queue, add one clip plus a 0.5 second pause, and start
    /// changeState, which advances after the reader's queued time; the tutorial clips have PC
    /// variants.
    /// </summary>
    void TransitionToState(GameState newState)
    {
        gameState = newState;
        switch(gameState)
        {
            case GameState.Welcome:
                GlobalOverlay.DisableInfo();
                reader.stopReading();
                reader.addToQueue(gameAudioClips[(int)SOUNDS.WELCOME]);
                reader.addPause(0.5f);
                reader.startReading();
                StartCoroutine("changeState");
                break;

            case GameState.Tutorial1:
                GlobalOverlay.DisableInfo();
                reader.stopReading();
                if (SettingsManager.settings.isPC)
                {
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.INSTRUCTION_DRAW_PC]);
                }
                else
                {
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.INSTRUCTION_1]);
                }
                reader.addPause(0.5f);
                
                reader.startReading();
                StartCoroutine("changeState");
                break;
            case GameState.Tutorial2:
                GlobalOverlay.DisableInfo();
                reader.stopReading();
                if (SettingsManager.settings.isPC)
                {
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.INSTRUCTION_TARGET_PC]);
                }
                else
                {
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.INSTRUCTION_2]);
                }
                reader.addPause(0.5f);
                
                reader.startReading();
                StartCoroutine("changeState");
                break;
            case GameState.Tutorial3:
                GlobalOverlay.DisableInfo();
                reader.stopReading();
                if (SettingsManager.settings.isPC)
                {
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.INSTRUCTION_SHOOT_PC]);
                }
                else
                {
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.INSTRUCTION_3]);
                }
                reader.addPause(0.5f);
                reader.startReading();
                StartCoroutine("changeState");
                break;
            case GameState.Gameplay:
                // Reaching gameplay persists skippable, so on later visits the welcome can be
                // skipped by holding the bow.
                skippable = true;
                SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.HUNT] = skippable;
                break;
            case GameState.HighScore:
                // Hides the shot indicators, shows the panel with its text, and reads the score
                // aloud along with how to repeat it.
                for (int i = 0; i < m_ShotsLeft.Length; i++)
                {
                    m_ShotsLeft[i].gameObject.SetActive(false);
                }
                ShowHighScore(true);
                updateHighScoreText();
                readHighScore();
                break;
        }

    }

    private void skipToNext()
    {
        // Stopping the pending changeState first keeps a manual skip and the timer from both
        // advancing.
        StopCoroutine("changeState");
        switch (gameState)
        {
            case GameState.Welcome:
                if (SettingsManager.settings.state == SettingsManager.GameState.NEW_GAME)
                {
                    StartNewGame();
                }
                else
                {
                    TransitionToState(GameState.Tutorial1);
                }
                break;
            case GameState.Tutorial1:
                TransitionToState(GameState.Tutorial2);
                break;
            case GameState.Tutorial2:
                TransitionToState(GameState.Tutorial3);
                break;
            case GameState.Tutorial3:
                // With a saved run, Tutorial3 returns to the previous screen flagged
                // NEW_GAME_FROM_TUTORIAL; otherwise it starts a game here.
                if (SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.HUNT])
                {
                    SettingsManager.settings.state = SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL;
                    ScreenManager.BackFromTutorial();
                }
                else
                {

                    StartNewGame();
                }
                break;
        }

    }

    /// <summary>
    /// Waits for the length reported by reader.getTime(); if the game is paused at that moment, the
    /// state does not advance.
    /// </summary>
    IEnumerator changeState()
    {
        yield return new WaitForSeconds(reader.getTime());
        if (!PauseManager._instance.isPaused)
        {
            skipToNext();
        }
    }

    #endregion

    /// <summary>
    /// Index 2 stays white while at least one shot remains, index 1 while two remain, and index 0
    /// while three remain; the rest turn dark grey (55/255). For example, shotsLeft 1 leaves only
    /// index 2 white.
    /// </summary>
    private void UpdateShotsLeft()
    {
        if (shotsLeft > 0)
        {
            m_ShotsLeft[2].SetTargetColour(Color.white);
        }
        else
        {
            m_ShotsLeft[2].SetTargetColour(new Color(55f/255f, 55f/255f, 55f/255f));
        }

        if (shotsLeft > 1)
        {
            m_ShotsLeft[1].SetTargetColour(Color.white);
        }
        else
        {
            m_ShotsLeft[1].SetTargetColour(new Color(55f / 255f, 55f / 255f, 55f / 255f));
        }

        if (shotsLeft > 2)
        {
            m_ShotsLeft[0].SetTargetColour(Color.white);
        }
        else
        {
            m_ShotsLeft[0].SetTargetColour(new Color(55f / 255f, 55f / 255f, 55f / 255f));
        }
     
    }
	
	// Update is called once per frame
	void Update () {


        // While paused, no input is polled and no state logic runs.
        if (PauseManager._instance.isPaused)
        {
           
            return;
        }

        // Outside the high score screen, the overlay ignores raycasts while aiming.
        if(gameState != GameState.HighScore)
        {
            overlayRayCast();
        }
       

        getPlayerInput();
        
        switch (gameState)
        {
            
            case GameState.Welcome:
                // In the welcome, a held press runs pullBow, which skips ahead once the pull clip
                // finishes; releasing early cancels with the reverse sound.
                if (skippable)
                {
                    if (currentInput == HuntPlayerInput.SwipeDown && bowState == BowState.Released)
                    {
                        StartCoroutine("pullBow");
                    }
                    if (currentInput == HuntPlayerInput.Released && bowState == BowState.Pulling)
                    {
                        bowState = BowState.Released;
                        StopCoroutine("pullBow");
                        cancelRelease();
                    }
                }

                break;
            case GameState.Gameplay:

                // The idle clock and its prompts stop while info narration plays or the game is
                // paused.
                if (!InfoManager._instance.isPlaying() && !PauseManager._instance.isPaused)
                {
                    huntTime += Time.deltaTime;
                    manageIdleSound();
                }
                

                if (target.processing)
                {
                    // Beeps only while aiming at an active target, once the scheduled time is
                    // reached; tickedTime records when this beep played.
                    if (bowState == BowState.Aiming && Time.time >= scheduledTick)
                    {
                        beep.pitch = target.currPitch;
                        beep.panStereo = target.currPan;
                        beep.Play();

                        scheduledTick = Time.time + tickPauseTime;
                        tickedTime = Time.time;
                    }
                   

                    // The beep interval is the pointer's world distance to the target, clamped to
                    // 0.1–10 and divided by 10, giving 0.01 to 1 second; e.g. 4 units apart beeps
                    // every 0.4 s. Rebuilding the schedule from tickedTime each frame means moving
                    // closer shortens a wait already under way.
                    Vector2 targetPosition = new Vector2(target.transform.position.x, target.transform.position.y);
                    Vector2 currentPosition = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
                    float distance = (targetPosition - currentPosition).magnitude;
                    distance = distance > 10f ? 10f : distance;
                    distance = distance < 0.1f ? 0.1f : distance;
                    tickPauseTime = distance / 10f;
                    newScheduleTick = tickedTime + tickPauseTime;
                    scheduledTick = newScheduleTick;
                }


                // A draw starts only with the bow at rest, aiming not disabled by level narration,
                // and no shot being resolved.
                if (currentInput == HuntPlayerInput.SwipeDown && bowState == BowState.Released && !disableAim && !isShooting)
                {
                    StartCoroutine("pullBow");
                }
                // Releasing while aiming always plays the release sound, but the shot is resolved
                // only while the target is processing.
                if (currentInput == HuntPlayerInput.Released && bowState == BowState.Aiming)
                {
                    releaseBow();
                    if (target.processing)
                    {
                        StartCoroutine("hit");
                    }
                }
                // Releasing before the pull clip ends, or lifting a touch near the screen edge
                // while the bow is drawn, cancels the draw and plays the matching cancel sound.
                if ((currentInput == HuntPlayerInput.Released && bowState == BowState.Pulling) || (currentInput == HuntPlayerInput.CrossedBorder && bowState != BowState.Released))
                {
                    bowState = BowState.Released;
                    StopCoroutine("pullBow");
                    cancelRelease();
                }


                
                break;
            case GameState.Ending:
                // isEnded makes the clean-up and ScreenManager.Back run once, after the final
                // narration has finished.
                if (!isEnded)
                {
                    if (!reader.isPlaying)
                    {
                        isEnded = true;
                        ClearSave();
                        VisibleBonusManager.ResetBonus(SaveLoadManager.Games.HUNT);
                        ScreenManager.Back();
                    }
                }
                
                break;
            case GameState.HighScore:
                // For a double tap, the first release off the overlay stores its position, and a
                // second release within doubleClickThreshold seconds and within minTapRadius of it
                // replays the score. A second tap farther away becomes the new first tap and
                // returns before manageDoubleClick this frame.
                overlay = GlobalOverlay.Instance().IsOverOverlay();
                if (Input.GetMouseButtonUp(0) && !overlay)
                {
                    if (!hasClicked)
                    {
                        hasClicked = true;
                        clickTimer = 0f;
                        SettingsManager.settings.firstTapPosition = Input.mousePosition;
                    }
                    else
                    {
                        float tapDistance = Vector2.Distance(SettingsManager.settings.firstTapPosition, Input.mousePosition);
                        if (tapDistance > SettingsManager.minTapRadius)
                        {
                            SettingsManager.settings.firstTapPosition = Input.mousePosition;
                            return;
                        }
                        else
                        {
                            hasClicked = false;
                            repeatHighScore();
                        }
                    }
                }
                if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
                {
                    repeatHighScore();
                }
                manageDoubleClick();
                break;
        }

	}

    /// <summary>
    /// Re-announces the shots left and the current animal and re-arms the target, after a continue
    /// or a repeat request. Because currentLevel is already 1-based here, 7 + currentLevel is the
    /// animal clip and SetLevel gets currentLevel - 1; e.g. currentLevel 3 plays A_BOAR (index 10)
    /// and sets level 2, matching TransitionLevel.
    /// </summary>
    IEnumerator resumeLevel()
    {
        UpdateShotsLeft();
        huntTime = 0;
       
        // Aiming stays disabled until the announcement's length has passed.
        disableAim = true;
        reader.stopReading();
        for (int i = 0; i < idleSoundFlags.Length; i++)
        {
            idleSoundFlags[i] = true;
        }

        if (currentLevel < 10)
        {
            // A saved run with no shots left is announced as game over.
            if (shotsLeft <= 0)
            {
                reader.addToQueue(gameAudioClips[(int)SOUNDS.GAME_OVER]);
                TransitionToState(GameState.Ending);
                reader.startReading();
                yield break;
            }
            else
            {
                switch (shotsLeft)
                {
                    case 3:
                        reader.addToQueue(three_shotsLeft);
                        reader.addPause(0.25f);
                        reader.addToQueue(gameAudioClips[7 + currentLevel]);
                        break;
                    case 2:
                        reader.addToQueue(gameAudioClips[(int)SOUNDS.SHOTS_LEFT_2]);
                        reader.addPause(0.25f);
                        reader.addToQueue(gameAudioClips[7 + currentLevel]);
                        break;
                    case 1:
                        reader.addToQueue(gameAudioClips[(int)SOUNDS.SHOTS_LEFT_1]);
                        reader.addPause(0.25f);
                        reader.addToQueue(gameAudioClips[7 + currentLevel]);
                        break;

                }
                
                reader.startReading();
                target.SetLevel(currentLevel - 1);

                yield return new WaitForSeconds(reader.getTime());

                if (!target.isEnabled())
                {
                    target.Enable();
                }
                disableAim = false;
            }

        }
        else
        {
            // currentLevel 10 means all ten animals were hit, so this reads the total hunting time
            // and score and then checks the high score; TransitionLevel ends a run the same way.
            VisibleBonusManager.ResetBonus(SaveLoadManager.Games.HUNT);
            reader.addToQueue(splendidArcher);
            reader.addPause(0.5f);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.HUNTED_ALL]);
            reader.addPause(0.5f);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.TIME]);
            reader.addPause(0.5f);
            reader.readFloat(totalTime);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.SECONDS]);
            reader.addPause(1f);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.FINAL_SCORE]);
            reader.readNumber(currentScore);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.POINTS]);
            reader.startReading();

            checkHighScore();
            TransitionToState(GameState.Ending);
        }
    }

    /// <summary>
    /// Starts the next animal: resets the idle clock and gives three fresh shots. Unity runs a
    /// newly started coroutine up to its first yield at once, so when hit() starts this, shotsLeft
    /// and currentLevel are already updated before hit() saves.
    /// </summary>
    IEnumerator TransitionLevel()
    {
        huntTime = 0;
        shotsLeft = 3;
        UpdateShotsLeft();
        disableAim = true;
        reader.stopReading();
        for (int i = 0; i < idleSoundFlags.Length; i++)
        {
            idleSoundFlags[i] = true;
        }

        // These pause checks defer by a single frame; they do not wait for the game to be
        // unpaused.
        if (PauseManager._instance.isPaused)
        {
            yield return new WaitForEndOfFrame();
        }

        if (currentLevel < 10)
        {
            // Random.Range with ints excludes the maximum, hence the + 1 to include NEXT_B.
            int randomNextPhrase = Random.Range((int)SOUNDS.NEXT_A, (int)SOUNDS.NEXT_B + 1);
            
            if (!isFirstRound)
            {
                reader.addPause(2f);
            }

            reader.addToQueue(gameAudioClips[randomNextPhrase]);
            // The animal name uses the level before the increment below; e.g. currentLevel 0 names
            // A_DEER and sets level 0, then currentLevel becomes 1.
            reader.addToQueue(gameAudioClips[(int)SOUNDS.A_DEER + currentLevel]);
            reader.addToQueue(trumpetClip);

            reader.startReading();
            target.SetLevel(currentLevel++);

            if (PauseManager._instance.isPaused)
            {
                yield return new WaitForEndOfFrame();
            }

            // On later rounds a 2 second pause was queued before the phrase, so the target is
            // enabled after those 2 seconds and the rest of the narration time is waited out
            // before aiming is allowed.
            if (isFirstRound)
            {
                target.Enable();
                isFirstRound = false;
                yield return new WaitForSeconds(reader.getTime());
            }
            else
            {
                yield return new WaitForSeconds(2f);
                target.Enable();
                yield return new WaitForSeconds(reader.getTime() - 2f);
            }

            if (PauseManager._instance.isPaused)
            {
                yield return new WaitForEndOfFrame();
            }
            
            disableAim = false;
        }
        else
        {
            VisibleBonusManager.ResetBonus(SaveLoadManager.Games.HUNT);
            reader.addToQueue(splendidArcher);
            reader.addPause(0.5f);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.HUNTED_ALL]);
            reader.addPause(0.5f);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.TIME]);
            reader.addPause(0.5f);
            reader.readFloat(totalTime);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.SECONDS]);
            reader.addPause(1f);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.FINAL_SCORE]);
            reader.readNumber(currentScore);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.POINTS]);
            reader.startReading();

            checkHighScore();
            TransitionToState(GameState.Ending);
        }

    }

    /// <summary>
    /// Refuses to start while paused. Clearing isWelcome stops QuitTutorial from applying, and
    /// TransitionLevel begins from the level currently held, which is 0 for a fresh run.
    /// </summary>
    private void StartNewGame()
    {
        if (PauseManager._instance.isPaused)
        {
            return;
        }
        isWelcome = false;
        GlobalOverlay.EnableInfo();
        startTime = Time.time;
        TransitionToState(GameState.Gameplay);
        StartCoroutine(TransitionLevel());
    }

    private void ContinueGame()
    {
        // Called after LoadGame has restored the run.
        TransitionToState(GameState.Gameplay);
        StartCoroutine("resumeLevel");
    }

    #region SAVING AND LOADING

    private void SaveHighScore()
    {
        SaveLoadManager.SaveGame(SaveLoadManager.Games.HUNT, highScore);
    }

    private void LoadHighScore()
    {
        // When nothing is saved, this creates a one-slot record whose zero score and zero time
        // later code reads as no record.
        highScore = SaveLoadManager.LoadScore(SaveLoadManager.Games.HUNT);
        if (highScore == null)
        {
            long[] gameScores = new long[1];
            float[] timers = new float[1];
            highScore = new HighScore(gameScores, timers);
        }
        ShowHighScore(false);
    }

    /// <summary>
    /// Writes the run's progress and marks a continue as available; hit() calls this after every
    /// shot.
    /// </summary>
    private void SaveGame()
    {
        SaveLoadManager._instance.hunt_level = currentLevel;
        SaveLoadManager._instance.hunt_totalTime = totalTime;
        SaveLoadManager._instance.hunt_ShotsLeft = shotsLeft;
        SaveLoadManager._instance.hunt_currentScore = currentScore;
        SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.HUNT] = true;
        SaveLoadManager.SaveGame(SaveLoadManager.Games.HUNT, highScore);
    }

    private void LoadGame()
    {
        currentLevel = SaveLoadManager._instance.hunt_level;
        totalTime = SaveLoadManager._instance.hunt_totalTime;
        shotsLeft = SaveLoadManager._instance.hunt_ShotsLeft;
        currentScore = SaveLoadManager._instance.hunt_currentScore;
    }

    /// <summary>
    /// Resets the saved run to level 1 with three shots, clears the continue flag, writes the save
    /// together with the current high score, and re-allows the visible bonus.
    /// </summary>
    private void ClearSave()
    {
        SaveLoadManager._instance.hunt_ShotsLeft = 3;
        SaveLoadManager._instance.hunt_currentScore = 0;
        SaveLoadManager._instance.hunt_level = 1;
        SaveLoadManager._instance.hunt_totalTime = 0f;
        SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.HUNT] = false;
        SaveLoadManager.SaveGame(SaveLoadManager.Games.HUNT, highScore);
        SaveLoadManager._instance.visibleBonusFlag[(int)SaveLoadManager.Games.HUNT] = true;
    }
    #endregion

    private void checkHighScore()
    {
        // ClearSave runs first, so a finished run can no longer be continued.
        ClearSave();
        float[] highScoreTimes = highScore.timers;
        long[] gameScores = highScore.gameScores;
        bool isNewHighScore = false;

        // For this single-slot record, a stored time of 0 means no record, so any finished run is
        // kept. Otherwise only a strictly higher score replaces it; e.g. 900 against a stored 900
        // is not a record.
        if (highScoreTimes[0] == 0)
        {
            highScoreTimes[0] = totalTime;
            isNewHighScore = true;
            gameScores[0] = currentScore;
            highScore.timers = highScoreTimes;
        }
        else
        {
            if (currentScore > gameScores[0])
            {
                highScoreTimes[0] = totalTime;
                isNewHighScore = true;
                gameScores[0] = currentScore;
                highScore.timers = highScoreTimes;
            }
            
        }

        if (isNewHighScore)
        {
            // NEW_RECORD is appended after the summary already queued, and reading is started only
            // if it had stopped.
            reader.addToQueue(gameAudioClips[(int)SOUNDS.NEW_RECORD]);
            if (!reader.isPlaying)
            {
                reader.startReading();
            }
            SaveHighScore();
        }
        
    }

    private void updateHighScoreText()
    {
        long[] gameScores = highScore.gameScores;
        // Uses the singular for exactly one point; zero means no score yet.
        if (gameScores[0] != 0)
        {
            if (gameScores[0] == 1)
            {
                highScoreText.text = "Your highest score is 1 point";
            }
            else
            {
                highScoreText.text = "Your highest score is " + gameScores[0] + " points";
            }
        }
        else
        {
            highScoreText.text = "There is no high score\n for this game yet.";
        }
    }
    private void ShowHighScore(bool hasToShow)
    {
        if (hasToShow)
        {
            highScoreObject.SetActive(true);
        }
        else
        {
            highScoreObject.SetActive(false);
        }
    }

    /// <summary>
    /// The else-if chain plays at most one idle prompt per frame. After 180 idle seconds the game
    /// ends with the game over clip, and leaving Gameplay stops further calls.
    /// </summary>
    private void manageIdleSound()
    {
        if (huntTime > 30f && idleSoundFlags[0])
        {
            reader.stopReading();
            reader.addToQueue(gameAudioClips[(int)SOUNDS.NO_ACTION_1]);
            idleSoundFlags[0] = false;
            reader.startReading();
        }
        else if (huntTime > 60f && idleSoundFlags[1])
        {
            reader.stopReading();
            reader.addToQueue(gameAudioClips[(int)SOUNDS.NO_ACTION_2]);
            idleSoundFlags[1] = false;
            reader.startReading();
        }
        else if (huntTime > 90f && idleSoundFlags[2])
        {
            reader.stopReading();
            reader.addToQueue(gameAudioClips[(int)SOUNDS.NO_ACTION_3]);
            idleSoundFlags[2] = false;
            reader.startReading();
        }
        else if (huntTime > 180f)
        {
            reader.stopReading();
            reader.addToQueue(gameAudioClips[(int)SOUNDS.GAME_OVER]);
            TransitionToState(GameState.Ending);
            reader.startReading();
        }
    }

    /// <summary>
    /// Reads just the stored score, without the how-to-repeat prompt that readHighScore adds.
    /// </summary>
    private void repeatHighScore()
    {

        reader.stopReading();
        if (highScore.gameScores[0] > 0)
        {
            reader.addToQueue(gameAudioClips[(int)SOUNDS.HIGHEST_SCORE]);
            reader.readNumber(highScore.gameScores[0]);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.POINTS]);
        }
        else
        {
            reader.addToQueue(gameAudioClips[(int)SOUNDS.NO_SCORE_SAVED]);
        }
        reader.startReading();
    }

    private void readHighScore()
    {
        reader.stopReading();
        if (highScore.gameScores[0] > 0)
        {
            reader.addToQueue(gameAudioClips[(int)SOUNDS.HIGHEST_SCORE]);
            reader.readNumber(highScore.gameScores[0]);

            reader.addToQueue(gameAudioClips[(int)SOUNDS.POINTS]);

            reader.addPause(1f);
            if (SettingsManager.settings.isPC)
            {
                reader.addToQueue(gameAudioClips[(int)SOUNDS.REPEAT_HIGHSCORE_PC]);
            }
            else
            {
                reader.addToQueue(gameAudioClips[(int)SOUNDS.REPEAT_HIGHSCORE]);
            }
        }
        else
        {
            reader.addToQueue(gameAudioClips[(int)SOUNDS.NO_SCORE_SAVED]);
        }
        reader.startReading();

    }

    public void ApplySettings()
    {
        // Voice, sfx and location volumes come from the settings; the target receives the sfx
        // volume.
        reader.GetComponent<AudioSource>().volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.VOICE);
        sfxSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        beep.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.LOCATION);
        cancelBowSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        target.UpdateSoundVolume(SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX));
    }

    /// <summary>
    /// Sets the same value a mouse press produces; getPlayerInput overwrites currentInput at the
    /// start of each unpaused frame.
    /// </summary>
    public void PlayerPressed()
    {
        currentInput = HuntPlayerInput.SwipeDown;
    }

    public void PlayerReleased()
    {
        currentInput = HuntPlayerInput.Released;
    }

    public void PlayerNull()
    {
        currentInput = HuntPlayerInput.Null;
    }

    /// <summary>
    /// Stops the current sfx and drops all queued items, so a new draw is not overlapped.
    /// </summary>
    private void clearSfxQueue()
    {
        sfxSource.Stop();
        sfxQueue.Clear();
        isPlayingSfx = false;
    }

    private void playRandomPullSound()
    {
        sfxSource.Stop();
        sfxSource.clip = soundFX[Random.Range((int)SFX.PULL_1, (int)SFX.PULL_4+1)];
        sfxSource.Play();
    }

    /// <summary>
    /// The pull clip's length is the draw time: if the bow is still Pulling when the clip ends, it
    /// becomes Aiming, or in the welcome the intro is skipped. Update stops this coroutine and sets
    /// Released on an early release, so the checks below pass only for a full hold.
    /// </summary>
    IEnumerator pullBow()
    {

        if (PauseManager._instance.isPaused)
        {
            yield return new WaitForEndOfFrame();
        }

        bowState = BowState.Pulling;
        clearSfxQueue();
        playRandomPullSound();
        pullStartTime = Time.time;

        yield return new WaitForSeconds(sfxSource.clip.length);

        if (PauseManager._instance.isPaused)
        {
            yield return new WaitForEndOfFrame();
        }

        //TRIGGER GAME SKIP HERE

        if (bowState == BowState.Pulling && gameState == GameState.Welcome)
        {
            bowState = BowState.Released;
            sfxSource.clip = skipSound;
            sfxSource.Play();
            skipToNext();
        }

        if (bowState == BowState.Pulling && gameState != GameState.Welcome)
        {
            bowState = BowState.Aiming;
        }
    }

    private void releaseBow()
    {
        bowState = BowState.Released;
        playRandomReleaseSound();

    }

    /// <summary>
    /// Whether the shot hits is fixed by target.mouseHover at release, and the wait lets the
    /// release sound finish. A hit scores, plays the kill sound and a good-shot phrase, then starts
    /// the next level; a miss spends a shot. SaveGame runs after either outcome.
    /// </summary>
    IEnumerator hit()
    {
        isShooting = true;
        if (PauseManager._instance.isPaused)
        {
            yield return new WaitForEndOfFrame();
        }

        bool isHit = target.mouseHover;
        target.isHit = isHit;
        yield return new WaitForSeconds(sfxSource.clip.length);
        if (isHit)
        {
            #region HIT
            target.mouseHover = false;
            // The pointer position used for the close-shot bonus is taken now, before the impact
            // delays.
            Vector2 currentPosition = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
            yield return new WaitForSeconds(0.3f);
            // Random.Range excludes the upper bound, so this picks among HIT_1 to HIT_4.
            hitSource.clip = soundFX[Random.Range((int)SFX.HIT_1, (int)SFX.HIT_4 + 1)];
            hitSource.Play();
            // Only hunted animals add to totalTime.
            totalTime += huntTime;
            yield return new WaitForSeconds(0.2f);
            yield return new WaitForSeconds(0.4f);
            sfxQueue.Enqueue(target.KillSound());
            // Unless paused, playSfxQueue dequeues and plays the kill sound at once, so
            // getSfxQueueTime below sees an empty queue and returns that clip's remaining time.
            StartCoroutine("playSfxQueue");
            target.isHit = true;
            Vector2 targetPosition = new Vector2(target.transform.position.x, target.transform.position.y);

            float distance = (currentPosition - targetPosition).magnitude;
            // Becomes a 0.1 bonus in the multiplier when the pointer was within 0.1 units of the
            // target, and 0 otherwise.
            distance = distance <= 0.1f ? 0.1f : 0;

            int pointsEarned;
            if (huntTime <= 10f)
            {
                // Up to 10 seconds, points fall with the square of the time: with huntTime 4,
                // currentLevel 2, shotsLeft 3 and no bonus, (180 - 16) * 1.1 * 5 = 902.
                pointsEarned = Mathf.RoundToInt((180f - (huntTime * huntTime)) * 1.1f * (currentLevel + shotsLeft + distance));
            }
            else
            {
                // After 10 seconds, points fall linearly as 90 - huntTime, meeting the first
                // formula at 80 when huntTime is 10; e.g. 30 seconds at level 2 with 3 shots gives
                // 60 * 1.1 * 5 = 330. Past 90 seconds the result goes negative and is clamped to 0
                // below.
                pointsEarned = Mathf.RoundToInt((180f - (100f + huntTime - 10f)) * 1.1f * (currentLevel + shotsLeft + distance));
            }
           
            if(visibleBonus && (VisibleBonusManager.VisibleBonusFlag[(int)SaveLoadManager.Games.HUNT]))
            {
                // Doubling happens before the clamp to zero.
                pointsEarned *= 2;
            }
            pointsEarned = Mathf.Max(0, pointsEarned);
            currentScore += pointsEarned;

            yield return new WaitForSeconds(getSfxQueueTime());

            if (PauseManager._instance.isPaused)
            {
                yield return new WaitForEndOfFrame();
            }

            reader.stopReading();
            reader.addToQueue(gameAudioClips[Random.Range((int)SOUNDS.GOOD_SHOT_1, (int)SOUNDS.GOOD_SHOT_6 + 1)]);
            target.Disable();
            reader.startReading();
            target.processing = false;

            yield return new WaitForSeconds(reader.getTime());

            if (PauseManager._instance.isPaused)
            {
                yield return new WaitForEndOfFrame();
            }

            StartCoroutine(TransitionLevel());
            #endregion
        }
        else
        {
            #region MISS
            // A miss clears pending sfx, plays a random arrow flight, then announces the miss and
            // the shots remaining; spending the last shot ends the game.
            reader.stopReading();
            sfxQueue.Clear();
            sfxSource.clip = arrowFly[Random.Range(0, arrowFly.Length)];
            sfxSource.Play();
            yield return new WaitForSeconds(sfxSource.clip.length);
            reader.addToQueue(gameAudioClips[Random.Range((int)SOUNDS.MISS_1, (int)SOUNDS.MISS_3+1)]);
            shotsLeft--;
            UpdateShotsLeft();
            switch (shotsLeft)
            {
                case 0:
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.GAME_OVER]);
                    TransitionToState(GameState.Ending);
                    break;
                case 1:
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.SHOTS_LEFT_1]);
                    break;
                case 2:
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.SHOTS_LEFT_2]);
                    break;
            }
            reader.startReading();
            #endregion
        }
        // After a hit, TransitionLevel has usually already advanced the level and refilled the
        // shots, so those values are what gets saved.
        SaveGame();
        isShooting = false;
    }

    /// <summary>
    /// Remaining seconds of sfx: what is left of the current sfxSource clip, plus every queued clip
    /// length and float pause. Bools add nothing, and with nothing queued or playing the result is
    /// 0.
    /// </summary>
    private float getSfxQueueTime()
    {
        float time = 0f;

        if (sfxQueue.Count == 0 && !isPlayingSfx)
        {
            return time;
        }

        time += sfxSource.clip.length;
        time -= sfxSource.time;
        foreach (var item in sfxQueue)
        {
            if (item is AudioClip)
            {
                AudioClip clip = (AudioClip)item;
                time += clip.length;
            }
            else if (item is float)
            {
                time += (float)item;
            }
        }
        return time;
    }

    private void playRandomReleaseSound()
    {
        sfxSource.Stop();
        sfxSource.clip = soundFX[Random.Range((int)SFX.RELEASE_1, (int)SFX.RELEASE_5 + 1)];
        sfxSource.Play();
    }

    private void cancelRelease()
    {
        // The pull clip's playback position is read here, before playCancelPullSound stops it.
        playCancelPullSound(sfxSource.time);
    }

    /// <summary>
    /// Each pull clip maps to its cancel clip, which starts at its length minus the time already
    /// pulled, so a short pull plays only the end of the cancel sound; e.g. 0.3 s into a pull with
    /// a 1.2 s cancel clip starts at 0.9 s. Offsets outside that clip's range fall back to 0.5 s.
    /// </summary>
    private void playCancelPullSound(float timePosition)
    {
        sfxSource.Stop();
        if(sfxSource.clip == null)
        {
            return;
        }

        if (sfxSource.clip == soundFX[(int)SFX.PULL_1])
        {
            cancelBowSource.clip = soundFX[(int)SFX.CANCEL_1];
        }
        else if (sfxSource.clip == soundFX[(int)SFX.PULL_2])
        {
            cancelBowSource.clip = soundFX[(int)SFX.CANCEL_2];
        }
        else if (sfxSource.clip == soundFX[(int)SFX.PULL_3])
        {
            cancelBowSource.clip = soundFX[(int)SFX.CANCEL_3];
        }
        else if (sfxSource.clip == soundFX[(int)SFX.PULL_4])
        {
            cancelBowSource.clip = soundFX[(int)SFX.CANCEL_4];
        }

        cancelBowSource.time = 0f;
        cancelBowSource.Play();
        if (cancelBowSource.clip.length - timePosition > 0 && cancelBowSource.clip.length - timePosition < cancelBowSource.clip.length)
       {
            cancelBowSource.time = cancelBowSource.clip.length - timePosition;
        }
        else
        {
            cancelBowSource.time = 0.5f;
        }
        
    }

    /// <summary>
    /// Takes an index into locationBeeps; the new clip sounds at once only while aiming at an
    /// active target.
    /// </summary>
    public void locationBeepChange(int toWhich)
    {

        beep.clip = locationBeeps[toWhich];

        if (bowState == BowState.Aiming && target.processing)
        {
             beep.Play();
            
        }
    }

    /// <summary>
    /// Plays queued clips back to back on sfxSource, waiting out float pauses and dropping bools.
    /// isPlayingSfx stays true until the queue is empty, so getSfxQueueTime still counts the last
    /// clip while it plays.
    /// </summary>
    IEnumerator playSfxQueue()
    {
        isPlayingSfx = true;

        if (PauseManager._instance.isPaused)
        {
            yield return new WaitForEndOfFrame();
        }

        while (sfxQueue.Count > 0)
        {
            if (sfxQueue.Peek() is AudioClip)
            {
                if (PauseManager._instance.isPaused)
                {
                    yield return new WaitForEndOfFrame();
                }
                sfxSource.clip = sfxQueue.Dequeue() as AudioClip;
                sfxSource.Play();
                yield return new WaitForSeconds(sfxSource.clip.length);
            }
            else if (sfxQueue.Peek() is bool)
            {
                sfxQueue.Dequeue();
            }
            else if (sfxQueue.Peek() is float)
            {
                float waitTime = (float)sfxQueue.Dequeue();
                yield return new WaitForSeconds(waitTime);
            }
        }

        if (sfxQueue.Count == 0)
        {

            isPlayingSfx = false;

        }

    }

    /// <summary>
    /// Later checks override earlier ones within the frame, so keys win over the mouse; with more
    /// than one touch, the frame's input stays Null.
    /// </summary>
    private void getPlayerInput()
    {
        currentInput = HuntPlayerInput.Null;

        if (Input.touchCount > 1)
        {
            return;
        }

        overlay = GlobalOverlay.Instance().IsOverOverlay();

        if (Input.GetMouseButtonDown(0) && !overlay)
        {
            currentInput = HuntPlayerInput.SwipeDown;
        }


        previousMousePosition = Input.mousePosition;

        if (Input.GetMouseButtonUp(0))
        {
            // On touch devices, a release within 5% of any screen edge counts as leaving the
            // screen and cancels the draw instead of shooting; e.g. on a 1000 pixel wide screen, x
            // above 950 or below 50.
            if (!SettingsManager.settings.isPC &&
                (previousMousePosition.x / Screen.width > 0.95f ||
                previousMousePosition.x / Screen.width < 0.05f ||
                previousMousePosition.y / Screen.height > 0.95f ||
                previousMousePosition.y / Screen.height < 0.05f))
            {
                currentInput = HuntPlayerInput.CrossedBorder;
            }
            else
            {
                currentInput = HuntPlayerInput.Released;
            }
        }



        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
        {
            currentInput = HuntPlayerInput.SwipeDown;
        }
        if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Return))
        {
            currentInput = HuntPlayerInput.Released;
        }
    }

    /// <summary>
    /// Expires a pending first tap once clickTimer passes doubleClickThreshold (0.3 s).
    /// </summary>
    private void manageDoubleClick()
    {
        if (hasClicked)
        {
            if (clickTimer > doubleClickThreshold)
            {
                hasClicked = false;
            }
            else
            {
                clickTimer += Time.deltaTime;
            }
        }
    }

    private void overlayRayCast()
    {
        // While aiming, GlobalOverlay ignores raycasts; otherwise they are restored.
        if (bowState == BowState.Aiming)
        {
            GlobalOverlay.IgnoreRayCast(true);
        }
        else
        {
            GlobalOverlay.IgnoreRayCast(false);
        }
    }

    private void manageRepeat()
    {
        if (InfoManager._instance.isPlaying() || reader.isPlaying)
        {
            repeatTime = 0;
            return;
        }
        if (repeatTime < repeatThreshold)
        {
            repeatTime += Time.deltaTime;
        }
        else
        {
            repeatTime = 0f;
            GetComponent<IRepeater>().RepeatInstruction();
        }
    }
}
