using UnityEngine;
using System.Collections;
using System.Xml;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class Labyrinth : IGame, IRepeater, ISkipper
{

    public AudioClip[] footSteps;
    public AudioClip[] wallBonk;
    public AudioClip[] ambience;
    public AudioClip[] doors;
    public AudioClip gayTwinkle;
    public AudioClip second;
    public AudioClip seconds;
    public AudioClip points;
    public AudioClip[] spookySfx;
    public AudioClip[] roomSounds;
    public AudioClip repeatEast;
    public float maxDistance;
    NumberReader reader;
    bool hasContinue;
    public FadingGuide fadingGuide;
    public LabyrinthInput input;
    public Text highScoreText;
    public GameObject highScoreObject;

    enum GameState
    {
        Welcome,
        Tutorial1,
        Tutorial2,
        Tutorial3,
        Standing,
        Moving,
        AdvancingLevel,
        Teleport,
        EndingDoor,
        Ending,
        HighScore,
        Max_Count
    }

    float totalTimer = 0f;
    float levelTimer = 0f;
    /// <summary>
    /// Seconds left before the next random laugh or spooky sound.
    /// </summary>
    float laughTicker = 60f;

    HighScore highScore;

    int level = 1;

    public Vector3 endPosition;
    public Vector3 eggPosition;

    float gameStartTime;

    NumberReader numReader;
    public Room currentRoom;
    float gameTimer;
    bool gameTimerStarted;

    public LabyrinthPaintScript paintScript;
    public RandomGeneratorScript genScript;

    public bool walkingSomewhere;

    private Direction walkingDirection = Direction.None;
    private float walkingSpeed = 2.5f;

    /// <summary>
    /// Generation steps for levels 1 to 3, chosen in startExploring by level.
    /// </summary>
    private int generationLevel1 = 9;
    private int generationLevel2 = 12;
    private int generationLevel3 = 15;

    GameObject walkThroughDoor;

    bool tutorialMovement;

    public AudioSource walkSource; // for walking
    public AudioSource wallSource; // for bonks

    private Queue walkQueue = new Queue();

    float introStartTime;

    float musicVolume;
    float eggVolume;
    float targetEggVolume;

    float timePressed = 0;
    Coroutine doorRoutine;
    Coroutine welcomeRoutine;
    bool isWelcome = false;

    public LabyrinthSaveDungeon labyrinthSave;
    public Vector2 easterEggRoom;

    GameState gameState;

    //Load from XML
    public string XML;
    protected XmlDocument gameXml;
    public AudioClip[] gameAudioClips;
    private AudioSource laughAudio;

    public AudioSource musicSource;
    private AudioSource eggRoomSource;

    bool isPC;

    float idleTimer = 0;
    /// <summary>
    /// Seconds of silence before the instruction repeats.
    /// </summary>
    private float idleThreshold = 20;
    bool playIdle = false;

    public AudioSource dingSource;
    public AudioClip skipSound;
    /// <summary>
    /// Cleared when the visible setting is on, which stops the score from being doubled.
    /// </summary>
    bool visibleBonus = true;

    #region Interface Events
    void IRepeater.RepeatInstruction()
    {
        if (gameState == GameState.Tutorial1)
        {
            // The string form is used to start and stop changeState. StopCoroutine with a name
            // only stops coroutines that were started with that name.
            StopCoroutine("changeState");
            reader.stopReading();
            reader.addToQueue(gameAudioClips[(int)SOUNDS.WELCOME]);
            if (welcomeRoutine != null)
                StopCoroutine(welcomeRoutine);
            welcomeRoutine = StartCoroutine(vibrate(21));
            reader.addPause(1);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.FOLLOW_THIS_SOUND]);
            reader.addPause(gameAudioClips[(int)SOUNDS.GUIDE].length);
            // The guide starts after both spoken clips plus the 1 second pause. The pause of GUIDE
            // length queued above keeps the reader silent while the guide plays.
            float guideStartTime = gameAudioClips[(int)SOUNDS.WELCOME].length + gameAudioClips[(int)SOUNDS.FOLLOW_THIS_SOUND].length + 1;
            fadingGuide.Play(guideStartTime, gameAudioClips[(int)SOUNDS.GUIDE].length, 0.5f);
            StartCoroutine("changeState");
            reader.startReading();
        }
        else if (gameState == GameState.Tutorial2)
        {
            reader.stopReading();
            reader.addToQueue(repeatEast);
            reader.startReading();
        }
        else if (gameState == GameState.Tutorial3)
        {
            StopCoroutine("changeState");
            reader.stopReading();
            if (isPC)
            {
                reader.addToQueue(gameAudioClips[(int)SOUNDS.INTRO_2B_PC]);
            }
            else
            {
                reader.addToQueue(gameAudioClips[(int)SOUNDS.INTRO_2B]);
            }
            reader.addToQueue(gameAudioClips[(int)SOUNDS.GOOD_LUCK]);
            reader.startReading();
            StartCoroutine("changeState");
        }

        else if (gameState == GameState.HighScore)
        {
            readHighScore();
        }

        else if (gameState == GameState.Ending)
        {
            // The pending return to the menu is cancelled and then scheduled again below, so the
            // scene stays open until the repeated announcement has finished.
            CancelInvoke("DelayedLoadMain");

            if (doorRoutine != null)
                StopCoroutine(doorRoutine);

            reader.stopReading();
            reader.addToQueue(doors[(level - 1)]);
            doorRoutine = StartCoroutine(vibrate(0.2f));
            // Random.Range with ints excludes the maximum, hence the + 1 so that CONGRATS_6 can be
            // picked.
            reader.addToQueue(gameAudioClips[UnityEngine.Random.Range((int)SOUNDS.CONGRATS_1, (int)SOUNDS.CONGRATS_6 + 1)]);
            reader.addPause(1.5f);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.FINISH_1]);
            reader.readFloat(totalTimer);
            reader.addToQueue(seconds);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.FINISH_ALL_2]);
            reader.startReading();
            checkHighScore();
            VisibleBonusManager.ResetBonus(SaveLoadManager.Games.LABYRINTH);

            // This is read after checkHighScore has queued any record clip, so the delay covers
            // that clip too.
            Invoke("DelayedLoadMain", reader.getTime());
        }
    }

    void ISkipper.QuitTutorial()
    {
        if (isWelcome)
        {
            skipTutorial();
        }
    }

    #endregion
    // Use this for initialization
    void Start()
    {
        eggRoomSource = gameObject.AddComponent<AudioSource>();
        laughAudio = gameObject.AddComponent<AudioSource>();
        eggRoomSource.loop = true;

        AudioManager.WipeQueue(SOURCE_QUEUE.MENU);

        isPC = SettingsManager.settings.isPC;

        // The reader must be found before LoadHighScore and applySettings, which both use it.
        reader = GameObject.FindWithTag("NumberReader").GetComponent<NumberReader>();

        LoadHighScore();

        applySettings();

        switch (SettingsManager.settings.state)
        {
            case SettingsManager.GameState.CONTINUE:
                LoadGame();
                break;
            case SettingsManager.GameState.NEW_GAME:
                shuffleAmbience();
                VisibleBonusManager.ResetBonus(SaveLoadManager.Games.LABYRINTH);
                isWelcome = true;
                ClearSave();

                // skippable is false until a first game has started, so a first-time player always
                // hears the full tutorial.
                if (SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.LABYRINTH])
                {
                    playWelcome();
                }
                else
                {
                    TransitionToState(GameState.Tutorial1);
                }
                break;
            case SettingsManager.GameState.TUTORIAL:
                shuffleAmbience();
                TransitionToState(GameState.Tutorial1);
                break;
            case SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL:
                shuffleAmbience();
                VisibleBonusManager.ResetBonus(SaveLoadManager.Games.LABYRINTH);
                ClearSave();
                startGame();
                break;
            case SettingsManager.GameState.HIGH_SCORE:
                TransitionToState(GameState.HighScore);
                ShowHighScore(true);
                updateHighScoreText();
                break;
        }

        // When the visible setting is on, this run loses the score doubling. The shared flag is
        // left alone in the tutorial, so only a real game clears it.
        if (SettingsManager.settings.visible && SettingsManager.settings.state != SettingsManager.GameState.HIGH_SCORE)
        {
            visibleBonus = false;
            if (SettingsManager.settings.state != SettingsManager.GameState.TUTORIAL)
            {
                VisibleBonusManager.VisibleBonusFlag[(int)SaveLoadManager.Games.LABYRINTH] = false;
            }
        }

        // The walk speed follows the room spacing: a distance of 10 gives 5 units per second, so
        // every move between rooms takes 2 seconds.
        walkingSpeed = paintScript.distance * 0.5f;
    }

    private void TransitionToState( GameState newState)
    {
        gameState = newState;

        switch (gameState)
        {
            case GameState.Tutorial1:
                GlobalOverlay.DisableInfo();
                reader.stopReading();
                reader.addToQueue(gameAudioClips[(int)SOUNDS.WELCOME]);

                welcomeRoutine = StartCoroutine(vibrate(21));

                reader.addPause(1);
                reader.addToQueue(gameAudioClips[(int)SOUNDS.FOLLOW_THIS_SOUND]);
                reader.addPause(gameAudioClips[(int)SOUNDS.GUIDE].length);
                float guideStartTime = gameAudioClips[(int)SOUNDS.WELCOME].length + gameAudioClips[(int)SOUNDS.FOLLOW_THIS_SOUND].length + 1;
                fadingGuide.Play(guideStartTime, gameAudioClips[(int)SOUNDS.GUIDE].length, 0.5f);

                reader.startReading();

                StartCoroutine("changeState");
                break;
            case GameState.Tutorial2:

                welcomeRoutine = StartCoroutine(vibrate(22));

                createTutorialLabyrinth();
                reader.stopReading();
                reader.addPause(1);
                if (isPC)
                {
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.INTRO_2A_PC]);
                }
                else
                {
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.INTRO_2A]);
                }
                reader.startReading();
                break;
            case GameState.Tutorial3:
                reader.stopReading();
                if (isPC)
                {
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.INTRO_2B_PC]);
                }
                else
                {
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.INTRO_2B]);
                }
                reader.addPause(0.5f);
                reader.startReading();
                StartCoroutine("changeState");
                break;
            case GameState.Standing:

                break;
            case GameState.Moving:

                break;
            case GameState.AdvancingLevel:

                laughAudio.Stop();
                reader.stopReading();

                if (welcomeRoutine != null)
                    StopCoroutine(welcomeRoutine);

                // The delay is read after stopReading and before anything is queued, so it does
                // not include the clips queued below.
                doorRoutine = StartCoroutine(vibrate(reader.getTime()));
                // level has already been raised, so this plays the door for the level about to
                // start. LAST is chosen when that level is 3.
                reader.addToQueue(doors[(level - 1)]);
                reader.addToQueue(gameAudioClips[UnityEngine.Random.Range((int)SOUNDS.CONGRATS_1, (int)SOUNDS.CONGRATS_6 + 1)]);
                if (level != 3)
                    reader.addToQueue(gameAudioClips[UnityEngine.Random.Range((int)SOUNDS.NEXT_1, (int)SOUNDS.NEXT_3 + 1)]);
                else
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.LAST]);
                reader.addToQueue(gayTwinkle);
                reader.startReading();
                break;
            case GameState.Teleport:

                break;
            case GameState.Ending:

                destroyLabyrinth();

                reader.stopReading();
                reader.addToQueue(doors[(level - 1)]);
                doorRoutine = StartCoroutine(vibrate(0.2f));
                reader.addToQueue(gameAudioClips[UnityEngine.Random.Range((int)SOUNDS.CONGRATS_1, (int)SOUNDS.CONGRATS_6 + 1)]);
                reader.addPause(1.5f);
                reader.addToQueue(gameAudioClips[(int)SOUNDS.FINISH_1]);
                reader.readFloat(totalTimer);
                reader.addToQueue(seconds);
                reader.addToQueue(gameAudioClips[(int)SOUNDS.FINISH_ALL_2]);
                reader.startReading();
                checkHighScore();

                // This is scheduled after checkHighScore so that getTime includes any queued
                // record announcement.
                Invoke("DelayedLoadMain", reader.getTime());
                break;
            case GameState.EndingDoor:
                break;
        }
    }

    private void skipTutorial()
    {
        dingSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        dingSource.Play();
        timePressed = 0;
        GlobalOverlay.EnableInfo();
        input.currentInput = LabyrinthInput.PlayerInput.Null;
        reader.stopReading();
        if (doorRoutine != null)
            StopCoroutine(doorRoutine);

        if (welcomeRoutine != null)
            StopCoroutine(welcomeRoutine);

        doorRoutine = StartCoroutine(vibrate(reader.getTime()));
        reader.addToQueue(doors[(level - 1)]);
        reader.addToQueue(gameAudioClips[(int)SOUNDS.GOOD_LUCK]);
        reader.addPause(0.5f);
        reader.startReading();
        startExploring(true);
    }

    private void checkForSkip()
    {
        if (Input.GetMouseButton(0))
        {
            timePressed += Time.deltaTime;
        }

        if (Input.GetMouseButtonUp(0))
        {
            timePressed = 0;
        }

        if (timePressed > 1f)
        {
            skipTutorial();
        }
    }

    /// <summary>
    /// This waits until everything queued on the reader has played, then moves to the next step. If
    /// the game is paused at that moment, it does not advance and nothing retries it.
    /// </summary>
    IEnumerator changeState() {
        yield return new WaitForSeconds(reader.getTime());
        if (!PauseManager._instance.isPaused)
        {
            skipToNext();
        }
    }

    private void playWelcome()
    {
        gameState = GameState.Welcome;

        GlobalOverlay.DisableInfo();
        introStartTime = 0;
        reader.stopReading();
        reader.addToQueue(gameAudioClips[(int)SOUNDS.WELCOME]);
        welcomeRoutine = StartCoroutine(vibrate(21));
        reader.startReading();
        reader.addPause(0.5f);
        StartCoroutine("changeState");
    }

    private void startGame()
    {
        GlobalOverlay.EnableInfo();
        isWelcome = false;
        input.currentInput = LabyrinthInput.PlayerInput.Null;
        reader.stopReading();
        if (doorRoutine != null)
            StopCoroutine(doorRoutine);

        if (welcomeRoutine != null)
            StopCoroutine(welcomeRoutine);

        doorRoutine = StartCoroutine(vibrate(reader.getTime()));
        reader.addToQueue(doors[(level - 1)]);
        reader.addToQueue(gameAudioClips[(int)SOUNDS.GOOD_LUCK]);
        reader.addPause(0.5f);
        reader.startReading();
        startExploring(true);
        // ClearSave has just reset the save, so saving here keeps a continue point from the first
        // room.
        SaveGame(); // Save has been deleted, so might as well start saving at start of game
    }

    void skipToNext() {
        StopCoroutine("changeState");
        switch (gameState) {
            case GameState.Welcome:
                startGame();
                break;
            case GameState.Tutorial1:
                TransitionToState(GameState.Tutorial2);
                break;
            case GameState.Tutorial2:
                TransitionToState(GameState.Tutorial3);
                break;
            case GameState.Tutorial3:
                // start game
                destroyLabyrinth();
                // If a saved game exists and the tutorial was opened from the menu, control
                // returns to the menu instead of starting over the save.
                if (SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.LABYRINTH] && SettingsManager.settings.state == SettingsManager.GameState.TUTORIAL)
                {
                    SettingsManager.settings.state = SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL;
                    ScreenManager.BackFromTutorial();
                }
                else
                {
                    startGame();
                }
                break;
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (PauseManager._instance.isPaused)
        {
            return;
        }

        if (gameTimerStarted)
        {
            gameTimer += Time.deltaTime;
            if (!InfoManager._instance.isPlaying())
                laughTicker -= Time.deltaTime;
            else
            {
                laughAudio.Stop();
            }

            // The laugh plays only when the reader has nothing queued or playing, so it never
            // talks over instructions.
            if (laughTicker < 0 && reader.getTime() <= 0 && !reader.isPlaying)//stops overlapping with reader audio
            {
                // The next laugh comes after another 60 seconds. The countdown only runs while
                // InfoManager is not playing.
                laughTicker = 60;

                if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
                {
                    laughAudio.clip = spookySfx[UnityEngine.Random.Range(0, spookySfx.Length)];
                }
                else {
                    laughAudio.clip = gameAudioClips[UnityEngine.Random.Range((int)SOUNDS.HAHA_1, (int)SOUNDS.HAHA_4 + 1)];
                }
                laughAudio.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.VOICE);
                laughAudio.Play();
            }
        }

        manageGameState();

        manageIdle();

        if (playIdle)
        {
            idleTimer = 0;
            playIdle = false;
            GetComponent<IRepeater>().RepeatInstruction();
        }

        // The volume eases toward the target by a fraction of the gap that depends on the frame
        // time, instead of jumping. loadLabyrinth zeroes the volume first so the sound fades in.
        if (eggRoomSource.volume != targetEggVolume)
        {
            eggRoomSource.volume = Mathf.Lerp(eggRoomSource.volume, targetEggVolume, Time.deltaTime);
        }
    }

    private void UpdateVolumeBasedOnDistance()
    {
        musicVolume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX) * currentRoom.MusicVolumeInRoom;//room music

        musicSource.volume = musicVolume;
        //pan
        Vector2 playerPosition = Camera.main.transform.position;
        float panDistance = musicSource.transform.position.x - playerPosition.x;
        // The offset is divided by 25 and clamped, so a source 25 or more units to one side pans
        // fully to that side.
        panDistance /= 25f;
        musicSource.panStereo = Mathf.Clamp(panDistance, -1, 1);
        //get egg volume
        float distance = Mathf.Abs(eggPosition.x - playerPosition.x) + Mathf.Abs(eggPosition.y - playerPosition.y);
        // The egg room is audible from further away on PC (5) than on other platforms (3.5).
        float distLimit = isPC ? 5f : 3.5f;

        if (distance <= distLimit)
        {
            // West and east are checked before north and south. If the egg is off to one side, the
            // wall on that side decides, even when it is also above or below. The sound is
            // silenced when that side has no opening.
            if (eggPosition.x < playerPosition.x && currentRoom.West != null)
            {
                // Volume falls off with distance: an ambient setting of 0.5 at distance 2 gives a
                // target of 1.
                targetEggVolume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.AMBIENT) * 4 / distance;
            }
            else if (eggPosition.x < playerPosition.x && currentRoom.West == null)
            {
                targetEggVolume = 0;
            }
            //east
            else if (eggPosition.x > playerPosition.x && currentRoom.East != null)
            {
                targetEggVolume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.AMBIENT) * 4 / distance;
            }
            else if (eggPosition.x > playerPosition.x && currentRoom.East == null)
            {
                targetEggVolume = 0;
            }
            //north
            else if (eggPosition.y > playerPosition.y && currentRoom.North != null)
            {
                targetEggVolume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.AMBIENT) * 4 / distance;
            }
            else if (eggPosition.y > playerPosition.y && currentRoom.North == null)
            {
                targetEggVolume = 0;
            }
            //south
            else if (eggPosition.y < playerPosition.y && currentRoom.South != null)
            {
                targetEggVolume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.AMBIENT) * 4 / distance;
            }
            else if (eggPosition.y < playerPosition.y && currentRoom.South == null)
            {
                targetEggVolume = 0;
            }
            else
            {
                targetEggVolume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.AMBIENT);
            }
        }
        else
        {
            targetEggVolume = 0;
        }
    }

    /// <summary>
    /// While paused, this re-invokes itself with no delay, so the menu is loaded on the first
    /// unpaused check.
    /// </summary>
    void DelayedLoadMain () {
        if (!PauseManager._instance.isPaused)
        {
            ScreenManager.Back();
        }
        else
        {
            Invoke("DelayedLoadMain", 0);
        }
    }

    void createTutorialLabyrinth()
    {
        genScript.generateTutorialLabyrinth();
        currentRoom = genScript.getTutorialStartingRoom();
        paintScript.paintRoomRed(currentRoom);

        Camera.main.transform.position = new Vector3(currentRoom.Position.x * paintScript.distance,
            currentRoom.Position.y * paintScript.distance,
            Camera.main.transform.position.z);
    }
    /// <summary>
    /// Shuffles the ambience and egg-room clips independently so each game pairs levels with a
    /// different order.
    /// </summary>
    void shuffleAmbience()
    {
        AudioClip[] amb = new AudioClip[ambience.Length];
        AudioClip[] easterRoom = new AudioClip[roomSounds.Length];

        int[] sounds = new int[roomSounds.Length];
        int[] ambients = new int[ambience.Length];

        for (int x = 0; x < roomSounds.Length; x++)
        {
            sounds[x] = x;
        }
        for (int x = 0; x < ambience.Length; x++)
        {
            ambients[x] = x;
        }


        // Fisher-Yates shuffle. The integer Random.Range excludes its upper bound, so k is swapped
        // with one of positions k to Length-1, and every order is equally likely.
        for (int k = 0; k < sounds.Length; k++)
        {
            int temp = sounds[k];
            int random = UnityEngine.Random.Range(k, sounds.Length);
            sounds[k] = sounds[random];
            sounds[random] = temp;
        }
        for (int k = 0; k < ambients.Length; k++)
        {
            int temp = ambients[k];
            int random = UnityEngine.Random.Range(k, ambients.Length);
            ambients[k] = ambients[random];
            ambients[random] = temp;
        }

        for (int x = 0; x < ambients.Length; x++)
        {
            amb[x] = ambience[ambients[x]];
        }

        for (int x = 0; x < sounds.Length; x++)
        {
            easterRoom[x] = roomSounds[sounds[x]];
        }

        // The shuffled arrays replace the originals. SaveLabyrinth stores them, so a continued
        // game keeps the same order. Indexing by level - 1 needs at least three entries in each
        // array, as doors does.
        roomSounds = easterRoom;
        ambience = amb;

        // This needs at least one ambience clip or it throws.
        AmbienceManager.ChangeAmbience(ambience[0]);
    }

    /// <summary>
    /// Progress is saved only during play states. Intro, tutorial, ending and high-score screens
    /// are never written.
    /// </summary>
    public void Back()
    {
        if (gameState != GameState.HighScore && gameState != GameState.Welcome &&
            gameState != GameState.Tutorial1 && gameState != GameState.Tutorial2 && gameState != GameState.Tutorial3 &&
            gameState != GameState.EndingDoor && gameState != GameState.Ending)
        {
            SaveGame();
        }
    }

    void startExploring(bool firstLevel)
    {
        if (firstLevel)
        {
            // The first real game makes the tutorial skippable from then on, and this is saved
            // immediately.
            if (!SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.LABYRINTH])
            {
                SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.LABYRINTH] = true;
                SaveGame();
            }
            gameStartTime = Time.time;
        }

        AmbienceManager.ChangeAmbience(ambience[level - 1]);
        eggRoomSource.clip = roomSounds[level - 1];
        //generate
        switch (level)
        {
            case 1:
                genScript.GenerationSteps = generationLevel1;
                break;
            case 2:
                genScript.GenerationSteps = generationLevel2;
                break;
            case 3:
                genScript.GenerationSteps = generationLevel3;
                break;
        }

        genScript.generateLabyrinth();
        currentRoom = genScript.getRandomStartingRoom();
        paintScript.paintRoomRed(currentRoom);
        paintScript.SetUpEasterRoom(currentRoom);

        TransitionToState(GameState.Standing);

        Camera.main.transform.position = new Vector3(currentRoom.Position.x * paintScript.distance,
            currentRoom.Position.y * paintScript.distance,
            Camera.main.transform.position.z);

        musicSource.Play();
        UpdateVolumeBasedOnDistance();
        eggRoomSource.Play();
        gameTimerStarted = true;

    }

    #region DoorMove
    void moveMaybe()
    {
        if (walkingSomewhere)
        {
            return;
        }

        // Drag inputs only show the door or reset the room; only swipes move the player. Each
        // input is cleared to Null once handled so it is used once.
        if (input.currentInput == LabyrinthInput.PlayerInput.DragLeft)
        {
            input.currentInput = LabyrinthInput.PlayerInput.Null;
            if (currentRoom.West != null)
            {
                paintScript.createWalkThroughDoorAt(currentRoom, Direction.West);
            }
            else
            {
                paintScript.resetRoom(currentRoom);
            }
        }
            if (input.currentInput == LabyrinthInput.PlayerInput.DragRight)
            {
                 input.currentInput = LabyrinthInput.PlayerInput.Null;
                if (currentRoom.East != null)
                {
                    paintScript.createWalkThroughDoorAt(currentRoom, Direction.East);
                }
                else
                {
                    paintScript.resetRoom(currentRoom);
                }
            }
            if (input.currentInput == LabyrinthInput.PlayerInput.DragUp)
            {
                 input.currentInput = LabyrinthInput.PlayerInput.Null;
                if (currentRoom.North != null)
                {
                    paintScript.createWalkThroughDoorAt(currentRoom, Direction.North);
                }
                else
                {
                    paintScript.resetRoom(currentRoom);
                }
            }
            if (input.currentInput == LabyrinthInput.PlayerInput.DragDown)
            {
                 input.currentInput = LabyrinthInput.PlayerInput.Null;
                if (currentRoom.South != null)
                {
                    paintScript.createWalkThroughDoorAt(currentRoom, Direction.South);
                }
                else
                {
                    paintScript.resetRoom(currentRoom);
                }
            }
            if (input.currentInput == LabyrinthInput.PlayerInput.DragCentre)
            {
                 input.currentInput = LabyrinthInput.PlayerInput.Null;
                paintScript.resetRoom(currentRoom);
            }

            if (input.currentInput == LabyrinthInput.PlayerInput.SwipeUp)
            {
                 input.currentInput = LabyrinthInput.PlayerInput.Null;
                if (currentRoom.North != null)
                {
                    paintScript.createWalkThroughDoorAt(currentRoom, Direction.North);
                    walkingDirection = Direction.North;
                    walkSomewhere();
                }
                else
                {
                    bonkIntoWall(Direction.North);
                }
            }

            if (input.currentInput == LabyrinthInput.PlayerInput.SwipeLeft)
            {
                 input.currentInput = LabyrinthInput.PlayerInput.Null;
                if (currentRoom.West != null)
                {
                    paintScript.createWalkThroughDoorAt(currentRoom, Direction.West);
                    walkingDirection = Direction.West;
                    walkSomewhere();
                }
                else
                {
                    bonkIntoWall(Direction.West);
                }
            }
            if (input.currentInput == LabyrinthInput.PlayerInput.SwipeDown)
            {
                 input.currentInput = LabyrinthInput.PlayerInput.Null;
                if (currentRoom.South != null)
                {
                    paintScript.createWalkThroughDoorAt(currentRoom, Direction.South);
                    walkingDirection = Direction.South;
                    walkSomewhere();
                }
                else
                {
                    bonkIntoWall(Direction.South);
                }
            }
            if (input.currentInput == LabyrinthInput.PlayerInput.SwipeRight)
            {
                 input.currentInput = LabyrinthInput.PlayerInput.Null;
                if (currentRoom.East != null)
                {
                    paintScript.createWalkThroughDoorAt(currentRoom, Direction.East);
                    walkingDirection = Direction.East;
                    walkSomewhere();
                }
                else
                {
                    bonkIntoWall(Direction.East);
                }
            }

            // This is checked every Standing frame. The state guard stops a second trigger while
            // the door sequence runs. Level 3 is the last level.
            if (currentRoom.isExit && gameState != GameState.Ending && gameState != GameState.EndingDoor && gameState != GameState.AdvancingLevel)
            {
                destroyLabyrinth();

                if (level == 3)
                {
                    TransitionToState(GameState.EndingDoor);
                }
                else
                {
                    level++;
                    TransitionToState(GameState.AdvancingLevel);
                }
            }

        }
    #endregion

    #region LoadLabyrinth

    void loadLabyrinth()
    {
        genScript.LoadLabyrinth();
        AmbienceManager.ChangeAmbience(ambience[level - 1]);
        eggRoomSource.clip = roomSounds[level - 1];
        paintScript.SetUpEasterRoom(easterEggRoom);

        genScript.PaintStartRoom();

        TransitionToState(GameState.Standing);
        Camera.main.transform.position = new Vector3(currentRoom.Position.x * paintScript.distance,
            currentRoom.Position.y * paintScript.distance,
            Camera.main.transform.position.z);

        musicSource.Play();
        eggRoomSource.volume = 0;
        UpdateVolumeBasedOnDistance();
        eggRoomSource.Play();
        gameTimerStarted = true;

    }

    public void SaveLabyrinth()
    {
        // The tutorial labyrinth and the welcome and high-score screens are never saved. The room
        // position is stored as ints.
        if ((!genScript.isTutorial) && gameState != GameState.Welcome && gameState != GameState.HighScore)
        {
            labyrinthSave.ambiences = ambience;
            labyrinthSave.easterRooms = roomSounds;
            genScript.SaveLabyrinth((int)currentRoom.Position.x, (int)currentRoom.Position.y, easterEggRoom);
        }
    }
    #endregion

    void destroyLabyrinth()
    {
        GameObject[] walls = GameObject.FindGameObjectsWithTag("LabyrinthPart");

        foreach (GameObject g in walls)
        {
            Destroy(g);
        }
    }

    void readOpenPassages()
    {
        // passages counts down as directions are read. firstAndPassed is set once exactly one
        // passage remains, so "and" goes before the last one. With north, east and west open, 3
        // becomes 2 after north, then 1 after east, and the result is "north east and west". West
        // uses OpenPassages directly because it is always read last.
        int passages = currentRoom.OpenPassages;
        bool firstAndPassed = false;
        reader.stopReading();
        if (currentRoom.North != null)
        {
            reader.addToQueue(gameAudioClips[(int)SOUNDS.DIRECTION_NORTH]);
            passages--;
            if (passages == 1)
            {
                firstAndPassed = true;
            }
        }

        if (currentRoom.East != null)
        {
            if (firstAndPassed)
            {
                reader.addToQueue(gameAudioClips[(int)SOUNDS.AND]);
            }
            reader.addToQueue(gameAudioClips[(int)SOUNDS.DIRECTION_EAST]);
            passages--;
            if (passages == 1)
            {
                firstAndPassed = true;
            }
        }

        if (currentRoom.South != null)
        {
            if (firstAndPassed)
            {
                reader.addToQueue(gameAudioClips[(int)SOUNDS.AND]);
            }
            reader.addToQueue(gameAudioClips[(int)SOUNDS.DIRECTION_SOUTH]);
        }

        if (currentRoom.West != null)
        {
            if (currentRoom.OpenPassages > 1)
                reader.addToQueue(gameAudioClips[(int)SOUNDS.AND]);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.DIRECTION_WEST]);
        }

        // The plural clip is used only when more than one passage is open.
        if (currentRoom.OpenPassages > 1)
        {
            reader.addToQueue(gameAudioClips[(int)SOUNDS.PASSAGES_OPEN]);
        }
        else
        {
            reader.addToQueue(gameAudioClips[(int)SOUNDS.PASSAGE_OPEN]);
        }

        reader.startReading();
    }

    #region Moving

    void walkSomewhere()
    {
        // The state is set before TransitionToState is called; the Moving case itself does
        // nothing.
        gameState = GameState.Moving;

        TransitionToState(GameState.Moving);

        walkingSomewhere = true;


        Vector2 playerPosition = Camera.main.transform.position;
        if (Vector2.Distance(playerPosition, eggPosition) < 2)
        {
            paintScript.paintRoomBlue();
        }
        else
        {
            paintScript.paintRoomStandard(currentRoom);
        }
        reader.stopReading();
        // This stops any earlier walk before the queue is cleared and refilled. It works because
        // the coroutine is started with its name.
        StopCoroutine("playWalkSound");
        walkQueue.Clear();


        // Each step's length is added as a reader pause. getTime then reflects how long the walk
        // lasts, which the fallback in updateMove depends on.
        for (int i = 0; i < 4; i++)
        {
            AudioClip clip = footSteps[UnityEngine.Random.Range(0, footSteps.Length)];
            walkQueue.Enqueue(clip);

            reader.addPause(clip.length);
        }

        StartCoroutine("playWalkSound");

        reader.startReading();
    }


    IEnumerator playWalkSound()
    {
        // The walk source is offset from the camera toward the direction of travel, so the steps
        // come from that side.
        switch (walkingDirection)
        {
            case Direction.North:
                walkSource.transform.position = new Vector3(Camera.main.transform.position.x,
                    Camera.main.transform.position.y,
                    -9f);
                break;
            case Direction.South:
                walkSource.transform.position = new Vector3(Camera.main.transform.position.x,
                    Camera.main.transform.position.y,
                    -11f);
                break;
            case Direction.East:
                walkSource.transform.position = new Vector3(Camera.main.transform.position.x + 8.9f,
                    Camera.main.transform.position.y,
                    -9f);
                break;
            case Direction.West:
                walkSource.transform.position = new Vector3(Camera.main.transform.position.x - 8.9f,
                    Camera.main.transform.position.y,
                    -9f);
                break;
        }

        while (walkQueue.Count > 0)
        {
            walkSource.clip = walkQueue.Dequeue() as AudioClip;
            walkSource.Play();
            yield return new WaitForSeconds(walkSource.clip.length);
        }
    }

    void bonkIntoWall(Direction whichWall)
    {
        reader.stopReading();
        // East and west are told apart by pan, north and south by pitch.
        switch (whichWall)
        {
            case Direction.North:
                wallSource.panStereo = 0;
                wallSource.pitch = 1.1f;
                break;
            case Direction.South:
                wallSource.panStereo = 0;
                wallSource.pitch = 0.9f;
                break;
            case Direction.East:
                wallSource.panStereo = 1;
                wallSource.pitch = 1.0f;
                break;
            case Direction.West:
                wallSource.panStereo = -1;
                wallSource.pitch = 1.0f;
                break;
        }
        // hitWall picks the clip before addPause reads its length, so this order matters.
        hitWall();

        reader.addPause(wallSource.clip.length);
        reader.startReading();
    }

    #endregion

    /// <summary>
    /// Nothing is saved on the high-score screen.
    /// </summary>
    public void SaveGame()
    {
        if (gameState == GameState.HighScore)
        {
            return;
        }
        // When the current room is the exit, moveMaybe has already raised level. It is lowered by
        // one here, in the live field as well as in the save, so the stored level matches the
        // labyrinth that is saved.
        if (currentRoom.isExit)
        {
            level--;
        }
        SaveLoadManager._instance.Labyrinth_level = level;
        SaveLoadManager._instance.Labyrinth_totalTime = totalTimer;
        SaveLabyrinth();
        SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.LABYRINTH] = true;
        SaveLoadManager.SaveGame(SaveLoadManager.Games.LABYRINTH, highScore);
    }

    private void LoadGame()
    {
        level = SaveLoadManager._instance.Labyrinth_level;
        totalTimer = SaveLoadManager._instance.Labyrinth_totalTime;
        gameTimer = totalTimer;
        loadLabyrinth();
    }

    /// <summary>
    /// Resets the save to level 1 with no time and no continue. The high-score record is written
    /// along with it.
    /// </summary>
    private void ClearSave()
    {
        SaveLoadManager._instance.Labyrinth_level = 1;
        SaveLoadManager._instance.Labyrinth_totalTime = 0f;
        SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.LABYRINTH] = false;
        SaveLoadManager.SaveGame(SaveLoadManager.Games.LABYRINTH, highScore);
    }

    /// <summary>
    /// The save is cleared before scoring, so a finished game cannot be continued.
    /// </summary>
    private void checkHighScore()
    {
        ClearSave();

        // These locals are the same arrays held by highScore, so writing to them updates the
        // stored record directly.
        float[] tempTimers = highScore.timers;
        long[] tempScore = highScore.gameScores;

        bool hadHighScoreTemp = false;
        // The score falls by 2 for each whole second played. For example, 300.7 s truncates to
        // 300, giving (1800 - 300) * 2 = 3000, or 6000 with the visible bonus. Past 1800 s the
        // score would turn negative, but Standing ends the game before that.
        long tempGameScore = (1800 - (int)totalTimer) * 2;
        if (visibleBonus && VisibleBonusManager.VisibleBonusFlag[(int)SaveLoadManager.Games.LABYRINTH])
        {
            tempGameScore = tempGameScore * 2;
        }
        // A best time of 0 means no record exists yet, so the first finished run always counts as
        // a record.
        if (tempTimers[0] == 0)
        {
            tempTimers[0] = totalTimer;
            tempScore[0] = tempGameScore;
            hadHighScoreTemp = true;
            highScore.timers = tempTimers;
        }

        // Only the time decides a record. A faster run replaces the stored score even if its
        // score, with or without the bonus, is lower.
        if (totalTimer < tempTimers[0])
        {
            tempTimers[0] = totalTimer;
            tempScore[0] = tempGameScore;

            hadHighScoreTemp = true;
            highScore.timers = tempTimers;
        }

        if (hadHighScoreTemp)
        {
            reader.addPause(1);
            reader.addToQueue(gameAudioClips[(int)SOUNDS.NEW_RECORD]);
            if (!reader.isPlaying)
            {
                reader.startReading();
            }
            SaveHighScore();
        }
    }

    void updateHighScoreText()
    {
        long[] tempScore = highScore.gameScores;
        // A score of 0 means no record yet. A score of exactly 1 uses the singular form.
        if (tempScore[0] != 0)
        {
            if (tempScore[0] == 1)
            {
                highScoreText.text = "" + tempScore[0] + " POINT";
            }
            else
            {
                highScoreText.text = "" + tempScore[0] + " POINTS";
            }
        }
        else
        {
            highScoreText.text = "There is no high score\n for this game yet.";
        }

        readHighScore();
    }

    void ShowHighScore(bool hasToShow)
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
        
    private void readHighScore()
    {
        reader.stopReading();
        // When no record exists, only the no-score clip plays. Reading starts only if the reader
        // is idle, so the clips join whatever is already playing.
        if (highScore.gameScores[0] > 0)
        {
            reader.addToQueue(gameAudioClips[(int)SOUNDS.HIGHEST_SCORE]);
            reader.readNumber(highScore.gameScores[0]);

            if (highScore.gameScores[0] == 1)
            {
                reader.addToQueue(reader.point);
            }
            else
            {
                reader.addToQueue(points);
            }

            reader.addPause(1);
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

        if (!reader.isPlaying)
        {
            reader.startReading();
        }
    }
    
    private void SaveHighScore()
    {
        SaveLoadManager.SaveGame(SaveLoadManager.Games.LABYRINTH, highScore);
    }

    /// <summary>
    /// Without a stored score, a one-slot record of zeros is used, which means no high score.
    /// </summary>
    private void LoadHighScore() 
    {
        highScore = SaveLoadManager.LoadScore(SaveLoadManager.Games.LABYRINTH);
        if (highScore == null)
        {
            long[] tempGameScore = new long[1];
            float[] tempTimers = new float[1];

            highScore = new HighScore(tempGameScore, tempTimers);
        }
        ShowHighScore(false);
    }
    #region Read inStruction
    /// <summary>
    /// Clips are loaded from Resources by the English child's text, under Audio/Labyrinth. The
    /// array is sized by MAX_COUNT.
    /// </summary>
    public void ImportAudioFile()
    {
        gameAudioClips = new AudioClip[(int)SOUNDS.MAX_COUNT];
        gameXml = new XmlDocument();
        TextAsset xmlContent = Resources.Load("Data/" + XML) as TextAsset;
        gameXml.LoadXml(xmlContent.text);
        XmlNodeList audioClips = gameXml.GetElementsByTagName("AudioClip");
        // counter advances once per AudioClip element even when the element has no English child.
        // That keeps later clips lined up with their SOUNDS index and leaves a null in the skipped
        // slot.
        int counter = 0;
        foreach (XmlNode node in audioClips)
        {

            XmlNodeList clips = node.ChildNodes;

            foreach (XmlNode child in clips)
            {
                if (child.Name == "English")
                {
                    gameAudioClips[counter] = Resources.Load<AudioClip>("Audio/Labyrinth/" + child.InnerXml);
                }
            }
            counter++;
        }
    }
    #endregion

    #region DuringMovement

    void updateMove()
    {
        if (walkingSomewhere)
        {
            switch (walkingDirection)
            {
                case Direction.North:
                    // The camera moves until it reaches the next room's grid position, then snaps
                    // exactly onto it to remove frame overshoot.
                    if (Camera.main.transform.position.y < (currentRoom.Position.y + 1) * paintScript.distance)
                    {
                        Vector3 temp = Camera.main.transform.position;
                        temp.y += Time.deltaTime * walkingSpeed;
                        Camera.main.transform.position = temp;
                    }
                    else
                    {
                        Vector3 temp = new Vector3(currentRoom.Position.x * paintScript.distance,
                            (currentRoom.Position.y + 1) * paintScript.distance,
                            Camera.main.transform.position.z);

                        Camera.main.transform.position = temp;

                        updateRoom();
                    }
                    break;
                case Direction.East:
                    if (Camera.main.transform.position.x < (currentRoom.Position.x + 1) * paintScript.distance)
                    {
                        Vector3 temp = Camera.main.transform.position;
                        temp.x += Time.deltaTime * walkingSpeed;
                        Camera.main.transform.position = temp;
                    }
                    else
                    {
                        Vector3 temp = new Vector3((currentRoom.Position.x + 1) * paintScript.distance,
                            currentRoom.Position.y * paintScript.distance,
                            Camera.main.transform.position.z);

                        Camera.main.transform.position = temp;

                        updateRoom();
                    }
                    break;
                case Direction.South:
                    if (Camera.main.transform.position.y > (currentRoom.Position.y - 1) * paintScript.distance)
                    {
                        Vector3 temp = Camera.main.transform.position;
                        temp.y -= Time.deltaTime * walkingSpeed;
                        Camera.main.transform.position = temp;
                    }
                    else
                    {
                        Vector3 temp = new Vector3(currentRoom.Position.x * paintScript.distance,
                            (currentRoom.Position.y - 1) * paintScript.distance,
                            Camera.main.transform.position.z);

                        Camera.main.transform.position = temp;

                        updateRoom();
                    }
                    break;
                case Direction.West:
                    if (Camera.main.transform.position.x > (currentRoom.Position.x - 1) * paintScript.distance)
                    {
                        Vector3 temp = Camera.main.transform.position;
                        temp.x -= Time.deltaTime * walkingSpeed;
                        Camera.main.transform.position = temp;
                    }
                    else
                    {
                        Vector3 temp = new Vector3((currentRoom.Position.x - 1) * paintScript.distance,
                            currentRoom.Position.y * paintScript.distance,
                            Camera.main.transform.position.z);

                        Camera.main.transform.position = temp;

                        updateRoom();
                    }
                    break;
            }

        }

        // If the reader's footstep time runs out before the camera arrives, the move ends anyway.
        // updateRoom clears walkingSomewhere, so this does not fire a second time in the same
        // frame.
        if (walkingSomewhere && !reader.isPlaying && reader.getTime() <= 0)//failsafe
        {
            updateRoom();
        }
    }

    void updateRoom()
    {
        switch (walkingDirection)
        {
            case Direction.North:
                currentRoom = currentRoom.North;
                break;
            case Direction.East:
                currentRoom = currentRoom.East;
                break;
            case Direction.South:
                currentRoom = currentRoom.South;
                break;
            case Direction.West:
                currentRoom = currentRoom.West;
                break;
        }

        // resetRoom still needs walkingDirection here, so it is reset to None only afterwards.
        paintScript.resetRoom(currentRoom, walkingDirection);
        paintScript.paintRoomRed(currentRoom);

        walkingDirection = Direction.None;

        if (tutorialMovement == false)
        {
            TransitionToState(GameState.Standing);
        }
        else
        {
            tutorialMovement = false;
            TransitionToState(GameState.Tutorial3);
        }

        // This is cleared last, after the state change; moveMaybe ignores input while it is true.
        walkingSomewhere = false;

        UpdateVolumeBasedOnDistance();


    }
    #endregion
    /// <summary>
    /// After idleThreshold (20) seconds with neither the reader nor InfoManager speaking, Update
    /// repeats the current instruction. Any speech resets the count.
    /// </summary>
    void manageIdle()
    {
        if (reader.isPlaying || InfoManager._instance.isPlaying())
        {
            idleTimer = 0;
            return;
        }
        if (idleTimer < idleThreshold)
        {
            idleTimer += Time.deltaTime;
        }
        else
        {
            playIdle = true;
        }
    }

    public void applySettings()
    {
        reader.GetComponent<AudioSource>().volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.VOICE);
        dingSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
    }
    void hitWall()
    {
        wallSource.clip = wallBonk[UnityEngine.Random.Range(0, wallBonk.Length)];
        wallSource.Play();
    }
    IEnumerator vibrate(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (!PauseManager._instance.isPaused && !SettingsManager.settings.isVibrationOff)
        {
        }
    }
    void manageGameState()
    {
        switch (gameState)
        {
            case GameState.Tutorial2:
                // Swipes are accepted once 3 seconds or less of queued audio remain, or once the
                // reader has stopped, so the player can act near the end of the instruction.
                if (reader.getTime() <= 3 || !reader.isPlaying)
                {
                    // East is the only open direction in the tutorial; the other swipes only bump
                    // a wall.
                    if (input.currentInput == LabyrinthInput.PlayerInput.SwipeRight)
                    {
                        input.currentInput = LabyrinthInput.PlayerInput.Null;
                        paintScript.createWalkThroughDoorAt(currentRoom, Direction.East);
                        walkingDirection = Direction.East;
                        walkSomewhere();
                        // This flag sends updateRoom to Tutorial3 instead of Standing. It is set
                        // after walkSomewhere, which is safe because the room change happens on a
                        // later frame.
                        tutorialMovement = true;
                    }

                    if (input.currentInput == LabyrinthInput.PlayerInput.SwipeLeft)
                    {

                        bonkIntoWall(Direction.West);
                        input.currentInput = LabyrinthInput.PlayerInput.Null;
                    }
                    if (input.currentInput == LabyrinthInput.PlayerInput.SwipeUp)
                    {
                        bonkIntoWall(Direction.North);
                        input.currentInput = LabyrinthInput.PlayerInput.Null;
                    }
                    if (input.currentInput == LabyrinthInput.PlayerInput.SwipeDown)
                    {
                        bonkIntoWall(Direction.South);
                        input.currentInput = LabyrinthInput.PlayerInput.Null;
                    }
                }
                break;
            case GameState.Standing:
                totalTimer += Time.deltaTime;
                // gameTimer keeps running whenever the timer is started and the game is not
                // paused, and it resumes from totalTimer on load. totalTimer only grows while
                // Standing or Moving. The time limit uses gameTimer.
                if (gameTimer > 1800)
                {
                    // The state is set directly, without TransitionToState, so the Ending
                    // announcement and high-score check are skipped and only the fail clip plays.
                    gameState = GameState.Ending;
                    reader.stopReading();
                    reader.addToQueue(gameAudioClips[(int)SOUNDS.FAIL]);
                    reader.startReading();
                    ClearSave();
                    Invoke("DelayedLoadMain", reader.getTime());
                    return;
                }
                else
                {
                    moveMaybe();
                }
                if (input.currentInput == LabyrinthInput.PlayerInput.DoubleClick)
                {
                    input.currentInput = LabyrinthInput.PlayerInput.Null;
                    readOpenPassages();
                }
                break;
            case GameState.Moving:
                totalTimer += Time.deltaTime;
                updateMove();
                break;
            case GameState.AdvancingLevel:

                if (musicSource.volume > 0)
                {
                    // Fades by 1/4 per second, so a full volume of 1 reaches 0 in 4 seconds.
                    musicSource.volume -= Time.deltaTime / 4;
                }
                if (eggRoomSource.volume > 0)
                {
                    eggRoomSource.volume -= Time.deltaTime / 4;
                }

                if (reader.getTime() <= 0 && !reader.isPlaying)
                {
                    TransitionToState(GameState.Teleport);
                }
                break;
            case GameState.Teleport:
                if (reader.getTime() <= 0 && !reader.isPlaying)
                {
                    // startExploring moves the state to Standing, so this runs only once per
                    // level.
                    startExploring(false);
                    UpdateVolumeBasedOnDistance();
                }
                break;
            case GameState.EndingDoor:
                if (reader.getTime() <= 0)
                {
                    // The exit flag is cleared so SaveGame and moveMaybe no longer treat this room
                    // as the exit.
                    currentRoom.isExit = false;
                    TransitionToState(GameState.Ending);
                }
                break;
            case GameState.HighScore:
                if (input.currentInput == LabyrinthInput.PlayerInput.DoubleClick)
                {
                    readHighScore();
                    input.currentInput = LabyrinthInput.PlayerInput.Null;
                }
                if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
                {
                    readHighScore();
                }
                break;
        }
    }
    private void playSkipSound()
    {
        dingSource.clip = skipSound;
        dingSource.Play();
    }

    #region Sound Enum
    /// <summary>
    /// The order of these members must match the order of the AudioClip elements in the XML,
    /// because ImportAudioFile fills gameAudioClips by position. Several lookups pick a random clip
    /// between two members, such as CONGRATS_1 to CONGRATS_6, so members inside each such run must
    /// stay next to each other.
    /// </summary>
    private enum SOUNDS : int
    {
        INSTRUCTION = 0,
        FOLLOW_THIS_SOUND,
        INTRO_2A,
        INTRO_2B,
        GOOD_LUCK,
        FINISH_1,
        FINISH_2_A,
        FINISH_2_B,
        FINISH_ALL_2,
        CONGRATS_1,
        CONGRATS_2,
        CONGRATS_3,
        CONGRATS_4,
        CONGRATS_5,
        CONGRATS_6,
        NEXT_1,
        NEXT_2,
        NEXT_3,
        LAST,
        HAHA_1,
        HAHA_2,
        HAHA_3,
        HAHA_4,        
        DIRECTION_NORTH,
        DIRECTION_SOUTH,
        DIRECTION_EAST,
        DIRECTION_WEST,
        PASSAGE_OPEN,
        DOOR_OPEN,
        PASSAGES_OPEN,
        DOORS_OPEN,
        AND,
        FAIL,
        NEW_RECORD,
        HIGHEST_SCORE,
        REPEAT_HIGHSCORE,
        REPEAT_HIGHSCORE_PC,      
        NO_SCORE_SAVED,
        INSTRUCTION_PC,
        INTRO_2A_PC,
        INTRO_2B_PC,
        WELCOME,
        GUIDE,
        MAX_COUNT
    }
    #endregion
}
