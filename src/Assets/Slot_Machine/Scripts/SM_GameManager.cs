/*
 * Runs an audio-narrated slot machine. It turns touch, mouse and arrow keys into one swipe or
 * click per frame and drives a state machine through the tutorial steps, the welcome, play, high
 * score and game over, speaking feedback through a queued NumberReader. Start finds the managers
 * by tag, loads money and the high score, and picks the entry state from
 * SettingsManager.settings.state. A lever pull runs pullLever, which starts three reel coroutines
 * and stops them left to right by clearing shared flags, then passes the middle row to SM_WinRate
 * and settles money in calculateResult. Money, the continue flag and the high score go to
 * SaveLoadManager after each spin and whenever the save is cleared.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// manageRepeat finds this component through GetComponent&lt;IRepeater&gt;() and calls
/// RepeatInstruction after a long silence.
/// </summary>
public class SM_GameManager : MonoBehaviour, IRepeater, ISkipper
{
	/// <summary>
	/// manageGameState switches on this state. skipToNext moves the tutorial forward one step: pull
	/// lever, then change bet, then winnings table.
	/// </summary>
	public enum Game
	{
		TutorialIntroPullLever,
		TutorialChangeBet,
		TutorialWinningsTable,
		Welcome,
		Game,
		HighScore,
		GameOver
	}

	/// <summary>
	/// Holds at most one gesture per frame. getPlayerInput resets it to Null before classifying, so
	/// a gesture is seen for a single frame only.
	/// </summary>
	private enum PlayerInput
	{
		Null,
		SwipeUp,
		SwipeDown,
		SwipeLeft,
		SwipeRight,
		Click
	}

	public SM_SlotSounds sounds;
	public SM_SoundManager sfx;
	private bool overlay;
	public AudioClip[] ambiences;
	public AudioClip[] leverAudios;
	//	Normal variables.
	private Vector2 xAxis = new Vector2(1, 0);
	private Vector2 yAxis = new Vector2(0, 1);
	/// <summary>
	/// The tolerance in degrees around each axis within which a swipe counts as left, right, up or
	/// down.
	/// </summary>
	public float angleRange = 45;
	/// <summary>
	/// The minimum swipe length in screen pixels. minSpeed is in pixels per second over the whole
	/// press-to-release interval.
	/// </summary>
	public float minSwipeDist = 100;
	public float minSpeed = 1000;
	/// <summary>
	/// Double-tap state: the first release sets hasClicked, and manageDoubleClick clears it once
	/// clickTimer passes doubleClickThreshold seconds.
	/// </summary>
	private bool hasClicked = false;
	private float clickTimer = 0;
	private float doubleClickThreshold = 0.5f;
	/// <summary>
	/// The shown code keeps this a power of ten from 1 to 100000. changeBet multiplies or divides
	/// by 10, and reduceBet and StartTutorial set powers of ten directly.
	/// </summary>
	private int bet = 1;
	public long money = 100;
	public Text betText;
	public Text moneyText;
	public Text statusText;
	public SM_Slot[] leftSlots;
	public SM_Slot[] middleSlots;
	public SM_Slot[] rightSlots;
	public AudioSource betAudio;
	public AudioSource spinAudio;
	public AudioSource leverAudio;
	public AudioSource winAudio;
	public AudioSource stopAudio;
	/// <summary>
	/// Seconds between one reel stopping and the next in pullLever. It is also the wait before the
	/// payline is read.
	/// </summary>
	public float interval = 0.5f;
	/// <summary>
	/// Seconds between reel steps while a reel coroutine is spinning.
	/// </summary>
	private float spinSpeed = 0.2f;
	private float idleTimer = 0;
	private float idleThreshold = 30;
	private bool whatWillYouDoPlayed = false;
	private int currentIdle = 0;
	private Vector2 startPosition;
	private float startTime;

	//	References.
	private SM_WinRate winManager;
	private SM_VoiceManager voiceManager;
	/// <summary>
	/// One flag per money threshold in checkMileStone, from 1000 up to 100000000. StartGame resets
	/// all five.
	/// </summary>
	private bool[] milestones = new bool[5];
	/// <summary>
	/// isSpinning blocks bet changes, the winnings table and new pulls during a spin. The three
	/// per-reel flags are the loop conditions of the spin coroutines.
	/// </summary>
	private bool isSpinning;
	private bool isLeftSpinning;
	private bool isMidSpinning;
	private bool isRightSpinning;
	private int winMultiplier;
	private NumberReader reader;

	/// <summary>
	/// Seconds of silence counted by manageRepeat. When the count reaches repeatThreshold, the
	/// current instruction is spoken again.
	/// </summary>
	private float repeatTime = 0;
	private float repeatThreshold = 25;

	public Game currentState;
	private PlayerInput currentInput;
	//	Slot's variables.
	private SlotType[] leftReel;
	private SlotType[] rightReel;
	private SlotType[] middleReel;

	public bool isPC;
	public bool skippable;

	/// <summary>
	/// Written to SaveLoadManager by SaveGame. StartGame sets it to true, and ClearSave and
	/// gameOver set it to false.
	/// </summary>
	private bool hasContinue;

	public GameObject m_WinningsDisplayPrefab;
	public RectTransform m_Holder;

	public Text highScoreText;
	public GameObject highScoreObject;
	private HighScore highScore;
	/// <summary>
	/// Counts calls to readHighScore. Only the first reading adds the hint about repeating.
	/// </summary>
	private int numHighScoreRepeated = 0;

	/// <summary>
	/// Stops any speech and re-queues the prompt for the current state, using the PC variant when
	/// isPC is set. In Welcome, HighScore and GameOver the reader is stopped and nothing new is
	/// queued.
	/// </summary>
	void IRepeater.RepeatInstruction()
	{
		reader.stopReading();

		switch(currentState)
		{
			case Game.Game:
			{
				reader.addToQueue(voiceManager.you_Now_Have);
				// readNumber speaks the value. The noun that follows is singular only when money
				// is exactly 1.
				reader.readNumber(money);
				if(money == 1)
				{
					reader.addToQueue(voiceManager.coin);
				}
				else
				{
					reader.addToQueue(voiceManager.coins);
				}
				reader.startReading();
				break;
			}
			case Game.TutorialChangeBet:
			{
				if(isPC)
				{
					reader.addToQueue(voiceManager.slot_Instructions_3_pc);
				}
				else
				{
					reader.addToQueue(voiceManager.slot_Instructions_3);
				}
				reader.startReading();
				break;
			}
			case Game.TutorialIntroPullLever:
			{
				if(isPC)
				{
					reader.addToQueue(voiceManager.slot_Instructions_1_pc);
				}
				else
				{
					reader.addToQueue(voiceManager.slot_Instructions_1);
				}
				reader.startReading();
				break;
			}
			case Game.TutorialWinningsTable:
			{
				if(isPC)
				{
					reader.addToQueue(voiceManager.slot_Instructions_4_pc);
				}
				else
				{
					reader.addToQueue(voiceManager.slot_Instructions_4);
				}
				reader.startReading();
				break;
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		// The three lookups must come first, because every later step in Start uses reader or
		// voiceManager.
		winManager = GameObject.FindWithTag("WinManager").GetComponent<SM_WinRate>();
		voiceManager = GameObject.FindWithTag("Voice").GetComponent<SM_VoiceManager>();
		reader = GameObject.FindWithTag("NumberReader").GetComponent<NumberReader>();
		betText.text = Sol.FormatNumber(bet);
		moneyText.text = Sol.FormatNumber(money);
		spinAudio.clip = sounds.spin_sound;

		// The reels must be filled before any spin coroutine indexes them.
		initializeSlots();
		ShowHighScore(false);

		// loadGame sets the saved money, which only CONTINUE keeps; the tutorial and welcome paths
		// reset money to 100. applySettings sets isPC, which the prompts queued below depend on.
		loadGame();
		applySettings();
		// Picks a random ambience only when none is loaded, so an ambience already playing carries
		// over.
		if(AmbienceManager._instance.GetComponent<AudioSource>().clip == null)
		{
			AudioClip ambience = ambiences[Random.Range(0, ambiences.Length)];
			AmbienceManager.ChangeAmbience(ambience);
		}

		switch(SettingsManager.settings.state)
		{
			// Resumes play with the money loaded above.
			case SettingsManager.GameState.CONTINUE:
			{
				StartGame();
				break;
			}
			case SettingsManager.GameState.NEW_GAME:
			{
				// The first new game runs the tutorial and then marks the game skippable, so later
				// new games go straight to the welcome.
				ClearSave();
				skippable = SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.SLOT_MACHINE];
				if(skippable)
				{
					startWelcome();
				}
				else
				{
					StartTutorial();
					SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.SLOT_MACHINE] = true;
				}
				break;
			}
			case SettingsManager.GameState.TUTORIAL:
			{
				StartTutorial();
				break;
			}
			case SettingsManager.GameState.WINNINGS_TABLE:
			{
				playWinningsTable();
				break;
			}
			case SettingsManager.GameState.HIGH_SCORE:
			{
				ShowHighScore(true);
				break;
			}
			case SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL:
			{
				ClearSave();
				startWelcome();
				break;
			}
		}
		// Sets the arrow visibility for the starting bet and money.
		updateSlotArrows();
	}

	// Update is called once per frame
	void Update ()
	{
		// While paused, input, the repeat timer and the state machine are all frozen. The spin
		// sound is stopped every paused frame, and pullLever restarts it after resume if the right
		// reel is still spinning.
		if(!PauseManager._instance.isPaused)
		{
			getPlayerInput();
			manageRepeat();
			manageGameState();
		}
		if(PauseManager._instance.isPaused)
		{
			spinAudio.Stop();
		}
	}

	/// <summary>
	/// Replaces the stored best with a single zero entry, which readHighScore treats as no score,
	/// and saves.
	/// </summary>
	public void ClearHighScore()
	{
		long[] gameScores = new long[1];
		float[] timers = new float[1];
		highScore = new HighScore(gameScores, timers);
		SaveGame();
	}

	/// <summary>
	/// Saving here also writes the current money and high score, not only the cleared continue
	/// flag.
	/// </summary>
	public void ClearSave()
	{
		hasContinue = false;
		SaveGame();
	}

	/// <summary>
	/// Counts up only while neither InfoManager nor the reader is playing, and any speech resets
	/// the count. After 25 quiet seconds, for example, the prompt repeats and the count starts
	/// again from zero.
	/// </summary>
	private void manageRepeat()
	{
		if(InfoManager._instance.isPlaying() || reader.isPlaying)
		{
			repeatTime = 0;
		}
		else
		{
			if(repeatTime < repeatThreshold)
			{
				repeatTime += Time.deltaTime;
			}
			else
			{
				repeatTime = 0;
				gameObject.GetComponent<IRepeater>().RepeatInstruction();
			}
		}
	}

	private void readHighScore()
	{
		numHighScoreRepeated++;
		reader.stopReading();
		// A stored score of 0 means nothing has been recorded yet.
		if(highScore.gameScores[0] > 0)
		{
			reader.addToQueue(voiceManager.highestScore);
			reader.readNumber(highScore.gameScores[0]);
			if(highScore.gameScores[0] == 1)
			{
				reader.addToQueue(voiceManager.coin);
			}
			else
			{
				reader.addToQueue(voiceManager.coins);
			}
			if(numHighScoreRepeated <= 1)
			{
				if(isPC)
				{
					reader.addToQueue(voiceManager.repeatHighScore_pc);
				}
				else
				{
					reader.addToQueue(voiceManager.repeatHighScore);
				}
			}
		}
		else
		{
			reader.addToQueue(voiceManager.noScoreSaved);
		}
		reader.startReading();
	}

	/// <summary>
	/// Each entry overwrites the text, so the last entry decides what is shown. With the
	/// single-entry array used here, that is gameScores[0], and a zero shows the no-score message.
	/// </summary>
	private void updateHighScoreText()
	{
		long[] gameScores = highScore.gameScores;

		for(int i = 0; i < gameScores.Length; i++)
		{
			if(gameScores[i] != 0)
			{
				if(gameScores[0] == 1)
				{
					highScoreText.text = string.Empty + gameScores[i] + "\nCOIN";
				}
				else
				{
					highScoreText.text = string.Empty + gameScores[i] + "\nCOINS";
				}
			}
			else
			{
				highScoreText.text = "There is no high score\nfor this game yet.";
			}
		}
	}

	/// <summary>
	/// When shown, the game elements are hidden and HighScore becomes the state that handles input.
	/// When hidden, only the panel is turned off.
	/// </summary>
	public void ShowHighScore(bool hasToShow)
	{
		if(hasToShow)
		{
			for(int i = 0; i < gameElements.Length; i++)
			{
				gameElements[i].SetActive(false);
			}
			currentState = Game.HighScore;
			highScoreObject.SetActive(true);
			readHighScore();
		}
		else
		{
			highScoreObject.SetActive(false);
			return;
		}
	}

	public void loadGame()
	{
		highScore = SaveLoadManager.LoadScore(SaveLoadManager.Games.SLOT_MACHINE);
		// LoadScore returning null is treated as no save, and a single zero score is used instead.
		if(highScore == null)
		{
			long[] gameScores = new long[1];
			float[] timers = new float[1];
			highScore = new HighScore(gameScores, timers);
		}
		updateHighScoreText();

		money = SaveLoadManager._instance.slotMoney;
		moneyText.text = Sol.FormatNumber(money);
	}

	/// <summary>
	/// The flags and money are set on the SaveLoadManager instance first, so the SaveGame call that
	/// follows persists them along with highScore.
	/// </summary>
	public void SaveGame()
	{
		SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.SLOT_MACHINE] = hasContinue;
		SaveLoadManager._instance.slotMoney = money;
		SaveLoadManager.SaveGame(SaveLoadManager.Games.SLOT_MACHINE, highScore);
	}

	/// <summary>
	/// Records a new best only above both the old best and the starting 100 coins. With an old best
	/// of 0, ending on 100 records nothing, while ending on 101 saves and announces a new best.
	/// Either way, DelayedBack runs after reader.getTime() seconds.
	/// </summary>
	public void CheckHighScore()
	{
		long[] gameScores = highScore.gameScores;
		reader.stopReading();
		if(money > gameScores[0] && money > 100)
		{
			gameScores[0] = money;
			highScore.gameScores = gameScores;
			SaveGame();
			reader.addToQueue(voiceManager.newHighScore);
			reader.startReading();
		}
		Invoke("DelayedBack", reader.getTime());
	}

	/// <summary>
	/// Starts the tutorial with fixed values of 100 coins and a bet of 10, whatever was loaded, and
	/// disables the info overlay until StartGame turns it back on.
	/// </summary>
	public void StartTutorial()
	{
		GlobalOverlay.DisableInfo();
		money = 100;
		bet = 10;
		updateBet(bet);
		updateMoney(money);
		for(int i = 0; i < gameElements.Length; i++)
		{
			gameElements[i].SetActive(true);
		}
		currentState = Game.TutorialIntroPullLever;
		reader.stopReading();
		reader.addToQueue(voiceManager.welcome);
		if(isPC)
		{
			reader.addToQueue(voiceManager.slot_Instructions_1_pc);
		}
		else
		{
			reader.addToQueue(voiceManager.slot_Instructions_1);
		}
		reader.startReading();
	}

	/// <summary>
	/// Resets money to 100 but leaves bet as it was. When arriving from the tutorial no welcome is
	/// spoken, so waitTime comes only from whatever the reader still holds.
	/// </summary>
	private void startWelcome()
	{
		currentState = Game.Welcome;
		money = 100;
		updateMoney(money);
		for(int i = 0; i < gameElements.Length; i++)
		{
			gameElements[i].SetActive(true);
		}
		reader.stopReading();
		if(SettingsManager.settings.state != SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL)
		{
			reader.addPause(1f);
			reader.addToQueue(voiceManager.welcome);
			reader.addPause(0.5f);
			reader.startReading();
		}
		// changeState reads waitTime, so it must be set before the coroutine starts. After the
		// wait, skipToNext moves from Welcome into StartGame.
		waitTime = reader.getTime();
		StartCoroutine("changeState");
	}

	/// <summary>
	/// Enters play with the current money and announces it. It also marks the tutorial skippable
	/// for later new games and clears the milestones, so they can be announced again.
	/// </summary>
	public void StartGame()
	{
		GlobalOverlay.EnableInfo();
		hasContinue = true;
		reader.stopReading();
		reader.addToQueue(voiceManager.you_Now_Have);
		reader.readNumber(money);
		if(money == 1)
		{
			reader.addToQueue(voiceManager.coin);
		}
		else
		{
			reader.addToQueue(voiceManager.coins);
		}
		reader.startReading();
		SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.SLOT_MACHINE] = true;
		for(int i = 0; i < gameElements.Length; i++)
		{
			gameElements[i].SetActive(true);
		}
		currentState = Game.Game;
		milestones = new bool[5];
	}

	/// <summary>
	/// Each entry is the multiplier voice and a spoken number, followed by the symbol sounds it
	/// applies to. For example, two E symbols pay 50 and three C symbols pay 1000.
	/// </summary>
	public void playWinningsTable()
	{
		reader.stopReading();

		reader.addToQueue(voiceManager.winningsTable);
		reader.addPause(0.5f);
		reader.addToQueue(voiceManager.multiplier);
		reader.readNumber(2);
		reader.addToQueue(sounds.E);
		reader.addPause(0.5f);
		reader.addToQueue(voiceManager.multiplier);
		reader.readNumber(50);
		reader.addToQueue(sounds.E);
		reader.addToQueue(sounds.E);
		reader.addPause(0.5f);
		reader.addToQueue(voiceManager.multiplier);
		reader.readNumber(10000);
		reader.addToQueue(sounds.E);
		reader.addToQueue(sounds.E);
		reader.addToQueue(sounds.E);
		reader.addPause(0.5f);
		reader.addToQueue(voiceManager.multiplier);
		reader.readNumber(5);
		reader.addToQueue(sounds.A);
		reader.addToQueue(sounds.A);
		reader.addToQueue(sounds.A);
		reader.addPause(0.5f);
		reader.addToQueue(voiceManager.multiplier);
		reader.readNumber(25);
		reader.addToQueue(sounds.B);
		reader.addToQueue(sounds.B);
		reader.addToQueue(sounds.B);
		reader.addPause(0.5f);
		reader.addToQueue(voiceManager.multiplier);
		reader.readNumber(1000);
		reader.addToQueue(sounds.C);
		reader.addToQueue(sounds.C);
		reader.addToQueue(sounds.C);
		reader.addPause(0.5f);
		reader.addToQueue(voiceManager.multiplier);
		reader.addToQueue(sounds.D);
		reader.addToQueue(sounds.D);
		reader.addToQueue(sounds.D);
		reader.startReading();

		// Only when opened directly from the menu does this return to the main screen, 2 seconds
		// after the queued speech.
		if(SettingsManager.settings.state == SettingsManager.GameState.WINNINGS_TABLE)
		{
			Invoke("DelayedBack", reader.getTime() + 2);
		}
	}

	/// <summary>
	/// Skips loading the main screen while paused.
	/// </summary>
	void DelayedBack()
	{
		if(!PauseManager._instance.isPaused)
		{
			ScreenManager.DelayedLoadMain();
		}
	}

	public void applySettings()
	{
		sfx.setVolume(SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX));
		reader.GetComponent<AudioSource>().volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.VOICE);
		isPC = SettingsManager.settings.isPC;
	}

	/// <summary>
	/// Plays the lever sound and pauses the reader for that clip's length, so the praise and next
	/// instructions start only after the lever sound ends.
	/// </summary>
	private void tutorialChangeBet()
	{
		currentState = Game.TutorialChangeBet;
		reader.stopReading();
		leverAudio.Play();
		reader.addPause(leverAudio.clip.length);
		reader.addToQueue(voiceManager.good);
		reader.addPause(0.5f);
		reader.addToQueue(voiceManager.slot_Instructions_2);
		reader.addPause(0.5f);
		if(isPC)
		{
			reader.addToQueue(voiceManager.slot_Instructions_3_pc);
		}
		else
		{
			reader.addToQueue(voiceManager.slot_Instructions_3);
		}
		reader.startReading();
	}

	/// <summary>
	/// Maps the digit count of bet against that of money onto a range from 1 to 1.5. For example,
	/// bet 100 (2) and money 10000 (4) give 1 + 2 × 0.5 / 4 = 1.25. Money below 10 has a count of
	/// 0, which is raised to 1 to avoid dividing by zero.
	/// </summary>
	private float calculatePitch()
	{
		float maxPitch = 1.5f;
		float minPitch = 1f;
		int currentBetLength = bet.ToString().Length - 1;
		int totalMoneyLength = money.ToString().Length - 1;
		if(totalMoneyLength == 0)
		{
			totalMoneyLength = 1;
		}
		return minPitch + (currentBetLength *  (maxPitch - minPitch) / (totalMoneyLength));
	}

	/// <summary>
	/// Maps each power-of-ten bet to a changingBet clip at indices 0 to 5. Any other value falls
	/// back to index 0.
	/// </summary>
	AudioClip getBetSound()
	{
		switch(bet)
		{
			case 1:
			return voiceManager.changingBet[0];
			case 10:
			return voiceManager.changingBet[1];
			case 100:
			return voiceManager.changingBet[2];
			case 1000:
			return voiceManager.changingBet[3];
			case 10000:
			return voiceManager.changingBet[4];
			case 100000:
			return voiceManager.changingBet[5];
			default:
			return voiceManager.changingBet[0];
		}
	}

	/// <summary>
	/// Swiping left divides the bet by 10, down to 1. Any other input multiplies it by 10, up to
	/// 100000, but only while the new bet is at most money. With bet 10 and money 150, a right
	/// swipe gives 100; from 100, it is refused with not-enough-money. Reaching either end plays a
	/// bump sound instead.
	/// </summary>
	private void changeBet()
	{
		if(currentInput == PlayerInput.SwipeLeft)
		{
			if(bet == 1)
			{
				stopAudio.clip = sounds.stopSoundLeft;
				stopAudio.Play();
			}
			else
			{
				int newBet = bet / 10;
				updateBet(newBet);
				reader.stopReading();
				float pitch = calculatePitch();
				stopAudio.clip = getBetSound();
				stopAudio.Play();
				// The reader waits out the bet clip, so the spoken amount follows it rather than
				// overlapping.
				reader.addPause(stopAudio.clip.length);
				reader.addToQueue(voiceManager.betVoice);
				reader.addPause(0.2f);
				reader.readNumber(bet);
				if(bet == 1)
				{
					reader.addToQueue(voiceManager.coin);
				}
				else
				{
					reader.addToQueue(voiceManager.coins);
				}
				reader.startReading();
			}
		}
		else
		{
			if(bet == 100000)
			{
				stopAudio.clip = sounds.stopSoundRight;
				stopAudio.Play();
			}
			else
			{
				if(bet * 10 <= money)
				{
					int newBet = bet * 10;
					updateBet(newBet);

					reader.stopReading();
					stopAudio.clip = getBetSound();
					stopAudio.Play();
					reader.addPause(stopAudio.clip.length);
					reader.addToQueue(voiceManager.betVoice);
					reader.readNumber(bet);
					if(bet == 1)
					{
						reader.addToQueue(voiceManager.coin);
					}
					else
					{
						reader.addToQueue(voiceManager.coins);
					}
					reader.startReading();
				}
				else
				{
					stopAudio.clip = sounds.stopSoundRight;
					stopAudio.Play();
					reader.stopReading();
					reader.addPause(sounds.stopSoundRight.length);
					reader.addToQueue(voiceManager.not_Enough_Money);
					reader.startReading();
				}
			}
		}
		// Keeps the arrows in step with whether another change is possible.
		updateSlotArrows();
	}

	/// <summary>
	/// Waits for the bet confirmation queued just before, using reader.getTime, and holds while
	/// paused. It then stops the reader and speaks the winnings-table instructions.
	/// </summary>
	private IEnumerator tutorialWinningsTable()
	{
		currentState = Game.TutorialWinningsTable;
		while(PauseManager._instance.isPaused)
			yield return null;
		yield return new WaitForSeconds(reader.getTime());
		while(PauseManager._instance.isPaused)
			yield return null;

		reader.stopReading();
		reader.addPause(0.5f);
		reader.addToQueue(voiceManager.excellent);
		reader.addPause(0.5f);
		if(isPC)
		{
			reader.addToQueue(voiceManager.slot_Instructions_4_pc);
		}
		else
		{
			reader.addToQueue(voiceManager.slot_Instructions_4);
		}
		reader.addPause(0.5f);
		reader.addToQueue(voiceManager.slot_Instructions_5);
		reader.startReading();
	}

	/// <summary>
	/// Runs one spin: the lever sound, 0.7 seconds, all three reels started, 3 seconds, left stops,
	/// interval, middle stops, interval, right stops, and a further interval. Every wait also holds
	/// while paused.
	/// </summary>
	private IEnumerator pullLever()
	{
		InfoManager.StopReading();
		GlobalOverlay.DisableInfo();

		leverAudio.clip = leverAudios[Random.Range(0, leverAudios.Length)];
		leverAudio.Play();
		hideSlotArrows();

		if(!SettingsManager.settings.isVibrationOff)
		{
		}

		while(PauseManager._instance.isPaused)
			yield return null;
		yield return new WaitForSeconds(0.7f);
		while(PauseManager._instance.isPaused)
			yield return null;

		isLeftSpinning = true;
		isMidSpinning = true;
		isRightSpinning = true;
		StartCoroutine("spinLeftSlots");
		StartCoroutine("spinMiddleSlots");
		StartCoroutine("spinRightSlots");
		SlotType[] combination = new SlotType[3];
		spinAudio.Play();
		winAudio.clip = sounds.winSounds[winManager.getWinSound()];
		while(PauseManager._instance.isPaused)
			yield return null;
		// Update stops spinAudio each paused frame, so each step after a pause restarts it while
		// the right reel is still turning.
		if(isRightSpinning && !spinAudio.isPlaying)
		{
			spinAudio.Play();
		}
		yield return new WaitForSeconds(3);
		while(PauseManager._instance.isPaused)
			yield return null;
		if(isRightSpinning && !spinAudio.isPlaying)
		{
			spinAudio.Play();
		}
		// Clearing a flag ends that reel's coroutine loop at its next step, up to spinSpeed
		// seconds later.
		isLeftSpinning = false;
		while(PauseManager._instance.isPaused)
			yield return null;
		if(isRightSpinning && !spinAudio.isPlaying)
		{
			spinAudio.Play();
		}
		yield return new WaitForSeconds(interval);
		while(PauseManager._instance.isPaused)
			yield return null;
		if(isRightSpinning && !spinAudio.isPlaying)
		{
			spinAudio.Play();
		}
		isMidSpinning = false;
		while(PauseManager._instance.isPaused)
			yield return null;
		if(isRightSpinning && !spinAudio.isPlaying)
		{
			spinAudio.Play();
		}
		yield return new WaitForSeconds(interval);
		while(PauseManager._instance.isPaused)
			yield return null;
		if(isRightSpinning && !spinAudio.isPlaying)
		{
			spinAudio.Play();
		}
		isRightSpinning = false;
		while(PauseManager._instance.isPaused)
			yield return null;
		spinAudio.Stop();

		// With the default values, interval (0.5) is longer than spinSpeed (0.2). The right reel
		// has therefore settled before the payline is read.
		yield return new WaitForSeconds(interval);
		while(PauseManager._instance.isPaused)
			yield return null;

		// Index 1 of each reel is the middle row, and only that row is scored.
		combination[0] = leftSlots[1].slotType;
		combination[1] = middleSlots[1].slotType;
		combination[2] = rightSlots[1].slotType;

		winManager.setCombination(combination);
		if(winManager.getWinStatus())
		{
			winAudio.clip = sounds.winSounds[winManager.getWinSound()];
			// A result where getWin returns 3 also starts the falling-coins effect.
			if(winManager.getWin() == 3)
			{
				StartCoroutine(vibrateBigWinning(4, 2));
			}
			winAudio.Play();
			while(PauseManager._instance.isPaused)
				yield return null;
			yield return new WaitForSeconds(winAudio.clip.length);
		}

		// isSpinning is cleared only after the win sound and the settlement, so no input can
		// change the bet in between.
		calculateResult();

		isSpinning = false;
		updateSlotArrows();
		GlobalOverlay.EnableInfo();
	}

	/// <summary>
	/// A win adds bet × multiplier; for example, a bet of 10 with 25 adds 250. A loss subtracts the
	/// bet. The state is saved either way.
	/// </summary>
	private void calculateResult()
	{
		if(winManager.getWinStatus())
		{
			winMultiplier = winManager.getMultiplier();
			updateMoney((bet * winMultiplier) + money);
			reader.stopReading();
			reader.addToQueue(voiceManager.winningMoney);
			reader.readNumber(bet * winMultiplier);
			reader.addToQueue(voiceManager.coins);
			reader.addToQueue(voiceManager.you_Now_Have);
			reader.readNumber(money);
			reader.addToQueue(voiceManager.coins);
			// Queued after the balance and before startReading, so any milestone speech follows
			// the new total.
			checkMileStone();
			reader.startReading();

			GameObject winning = Instantiate(m_WinningsDisplayPrefab, transform.position, Quaternion.identity);
			// Passing false keeps the display's own layout values under m_Holder.
			winning.GetComponent<RectTransform>().SetParent(m_Holder, false);
			winning.GetComponent<SM_WinningsDisplay>().Initialize(bet * winMultiplier);
		}
		else
		{
			updateMoney(money - bet);
			// If what is left cannot cover the bet, the bet is cut. For example, money 15 with a
			// lost bet of 10 leaves 5, and the bet becomes 1.
			if(bet > money)
			{
				reduceBet();
			}
			else
			{
				reader.stopReading();
				reader.addToQueue(voiceManager.you_Now_Have);
				reader.readNumber(money);
				reader.addToQueue(voiceManager.coins);
				reader.startReading();
			}
		}
		SaveGame();
	}

	/// <summary>
	/// At zero or below, the game ends. Otherwise the bet becomes 10 to the power of (digits in
	/// money − 1): money 5 gives 1, and money 340 gives 100.
	/// </summary>
	private void reduceBet()
	{
		if(money <= 0)
		{
			StartCoroutine("gameOver");
		}
		else
		{
			string convert = string.Empty + money;
			int length = convert.Length;
			bet = 1;
			for(int i = 0; i < length - 1; i ++)
			{
				bet *= 10;
			}
			reader.stopReading();
			reader.addToQueue(voiceManager.you_Now_Have);
			reader.readNumber(money);
			reader.addToQueue(voiceManager.coins);
			reader.addPause(1);
			reader.addToQueue(voiceManager.betReduced);
			reader.readNumber(bet);
			reader.addToQueue(bet == 1 ? voiceManager.coin : voiceManager.coins);
			reader.startReading();
			updateBet(bet);
		}
	}

	/// <summary>
	/// Announces only the highest threshold newly passed and marks every lower one, so each win
	/// plays at most one milestone. A jump from 500 to 200000, for example, plays milestones[2] and
	/// sets flags 0 to 2.
	/// </summary>
	private void checkMileStone()
	{
		if(!milestones[4] && money > 100000000)
		{
			reader.addToQueue(voiceManager.milestones[4]);
			milestones[0] = true;
			milestones[1] = true;
			milestones[2] = true;
			milestones[3] = true;
			milestones[4] = true;
		}
		else if(!milestones[3] && money > 10000000)
		{
			reader.addToQueue(voiceManager.milestones[3]);
			milestones[0] = true;
			milestones[1] = true;
			milestones[2] = true;
			milestones[3] = true;
		}
		else if(!milestones[2] && money > 100000)
		{
			reader.addToQueue(voiceManager.milestones[2]);
			milestones[0] = true;
			milestones[1] = true;
			milestones[2] = true;
		}
		else if(!milestones[1] && money > 10000)
		{
			reader.addToQueue(voiceManager.milestones[1]);
			milestones[0] = true;
			milestones[1] = true;
		}
		else if(!milestones[0] && money > 1000)
		{
			reader.addToQueue(voiceManager.milestones[0]);
			milestones[0] = true;
		}
	}

	/// <summary>
	/// Keeps the field and its on-screen text in step. The same holds for updateBet.
	/// </summary>
	private void updateMoney(long val)
	{
		money = val;
		moneyText.text = Sol.FormatNumber(money);
	}

	private void updateBet(int val)
	{
		bet = val;
		betText.text = Sol.FormatNumber(bet);
	}

	/// <summary>
	/// Both arrows turn transparent during a spin, and updateSlotArrows restores them afterwards.
	/// </summary>
	private void hideSlotArrows()
	{
		slotArrows[0].color = new Color(0, 0, 0, 0);
		slotArrows[1].color = new Color(0, 0, 0, 0);
	}

	/// <summary>
	/// Index 1 is the raise arrow and index 0 the lower arrow. They mirror changeBet's limits: no
	/// raise past money or 100000, and no lowering below 1.
	/// </summary>
	private void updateSlotArrows()
	{
		if(bet * 10 > money || bet == 100000)
		{
			slotArrows[1].color = new Color(0, 0, 0, 0);
		}
		else
		{
			slotArrows[1].color = Color.white;
		}

		if(bet == 1)
		{
			slotArrows[0].color = new Color(0, 0, 0, 0);
		}
		else
		{
			slotArrows[0].color = Color.white;
		}
	}

	/// <summary>
	/// The three reels share this one array of 17 symbols: 8 A, 5 B, 2 C, 1 D and 1 E.
	/// </summary>
	private void initializeSlots()
	{
		SlotType[] reel = new SlotType[] {
			SlotType.A,
			SlotType.B,
			SlotType.A,
			SlotType.C,
			SlotType.A,
			SlotType.B,
			SlotType.A,
			SlotType.C,
			SlotType.A,
			SlotType.B,
			SlotType.A,
			SlotType.D,
			SlotType.A,
			SlotType.B,
			SlotType.A,
			SlotType.B,
			SlotType.E
		};
		leftReel = reel;
		middleReel = reel;
		rightReel = reel;
	}

	/// <summary>
	/// Clears the continue flag, speaks the loss, waits for that speech plus 1 second (holding
	/// while paused), then leaves the screen.
	/// </summary>
	private IEnumerator gameOver()
	{
		currentState = Game.GameOver;
		ClearSave();
		reader.stopReading();
		reader.addToQueue(voiceManager.lostAllMoney);
		reader.startReading();
		while(PauseManager._instance.isPaused)
			yield return null;
		yield return new WaitForSeconds(reader.getTime() + 1);
		while(PauseManager._instance.isPaused)
			yield return null;
		ScreenManager.Back();
	}

	/// <summary>
	/// The integer Random.Range excludes its upper bound, so the starting index is 0 to 15. On each
	/// step, the middle row shows reel[random], row 0 shows the next symbol and row 2 the previous
	/// one. At random 5, for example, that is reel[5], reel[6] and reel[4], with indices wrapping
	/// around the reel.
	/// </summary>
	private IEnumerator spinLeftSlots()
	{
		int random = Random.Range(0, leftReel.Length - 1);
		int top = random - 1;
		int bot = random + 1;
		if(bot >= leftReel.Length)
		{
			bot = 0;
		}
		if(top < 0)
		{
			top = leftReel.Length - 1;
		}
		while(isLeftSpinning)
		{
			leftSlots[1].changeSlot(leftReel[random]);
			leftSlots[0].changeSlot(leftReel[bot]);
			leftSlots[2].changeSlot(leftReel[top]);
			random ++;
			bot = random + 1;
			top = random - 1;
			if(random < 0)
				random = leftReel.Length - 1;
			if(random == leftReel.Length)
				random = 0;
			if(bot >= leftReel.Length)
				bot = 0;
			if(top < 0)
				top = leftReel.Length - 1;
			while(PauseManager._instance.isPaused)
				yield return null;
			yield return new WaitForSeconds(spinSpeed);
		}
		// Re-applies each slot's current symbol and plays the middle slot's stop sound once the
		// flag is cleared.
		if(!isLeftSpinning)
		{
			leftSlots[0].changeSlot(leftSlots[0].slotType);
			leftSlots[1].changeSlot(leftSlots[1].slotType);
			leftSlots[2].changeSlot(leftSlots[2].slotType);
			leftSlots[1].playSound();
		}
	}

	/// <summary>
	/// Works the same way as the left reel. Its bounds come from leftReel's length, which matches
	/// because all three reels share one array.
	/// </summary>
	private IEnumerator spinMiddleSlots()
	{
		int random = Random.Range(0, leftReel.Length - 1);
		int top = random - 1;
		int bot = random + 1;
		if(top < 0)
		{
			top = leftReel.Length - 1;
		}
		if(bot >= leftReel.Length)
		{
			bot = 0;
		}
		while(isMidSpinning)
		{
			middleSlots[1].changeSlot(middleReel[random]);
			middleSlots[0].changeSlot(middleReel[bot]);
			middleSlots[2].changeSlot(middleReel[top]);
			random ++;
			top = random - 1;
			bot = random + 1;
			if(random < 0)
				random = leftReel.Length - 1;
			if(random == leftReel.Length)
				random = 0;
			if(top < 0)
				top = leftReel.Length - 1;
			if(bot >= leftReel.Length)
				bot = 0;
			while(PauseManager._instance.isPaused)
				yield return null;
			yield return new WaitForSeconds(spinSpeed);
		}
		if(!isMidSpinning)
		{
			middleSlots[0].changeSlot(middleSlots[0].slotType);
			middleSlots[1].changeSlot(middleSlots[1].slotType);
			middleSlots[2].changeSlot(middleSlots[2].slotType);
			middleSlots[1].playSound();
		}
	}

	/// <summary>
	/// The right reel moves the same way. Its stop is the last one before pullLever reads the
	/// payline.
	/// </summary>
	private IEnumerator spinRightSlots()
	{
		int random = Random.Range(0, leftReel.Length - 1);
		int top = random - 1;
		int bot = random + 1;
		if(top < 0)
		{
			top = leftReel.Length - 1;
		}
		if(bot >= leftReel.Length)
		{
			bot = 0;
		}
		while(isRightSpinning)
		{
			rightSlots[1].changeSlot(rightReel[random]);
			rightSlots[0].changeSlot(rightReel[bot]);
			rightSlots[2].changeSlot(rightReel[top]);
			random ++;
			top = random - 1;
			bot = random + 1;
			if(random < 0)
				random = leftReel.Length - 1;
			if(random == leftReel.Length)
				random = 0;
			if(top < 0)
				top = leftReel.Length - 1;
			if(bot >= leftReel.Length)
				bot = 0;
			while(PauseManager._instance.isPaused)
				yield return null;
			yield return new WaitForSeconds(spinSpeed);
		}
		if(!isRightSpinning)
		{
			rightSlots[0].changeSlot(rightSlots[0].slotType);
			rightSlots[1].changeSlot(rightSlots[1].slotType);
			rightSlots[2].changeSlot(rightSlots[2].slotType);
			rightSlots[1].playSound();
		}
	}

	/// <summary>
	/// Plays one of the first four falling-coins clips, then waits howMany × interval seconds while
	/// holding on pause. The call in pullLever, with 4 and 2, waits 8 seconds.
	/// </summary>
	private IEnumerator vibrateBigWinning(int howMany, float interval)
	{
		betAudio.clip = voiceManager.fallingCoins[Random.Range(0, 4)];
		betAudio.Play();
		for(int i = 0; i < howMany; i ++)
		{
			if(!SettingsManager.settings.isVibrationOff)
			{
			}
			while(PauseManager._instance.isPaused)
				yield return null;
			yield return new WaitForSeconds(interval);
		}
	}

	/// <summary>
	/// Set by startWelcome and read by changeState.
	/// </summary>
	private float waitTime;

	/// <summary>
	/// Advances the tutorial one step. From the last step it returns to the menu as
	/// NEW_GAME_FROM_TUTORIAL if a saved game exists, and otherwise starts play. Welcome goes to
	/// StartGame. Other states do nothing.
	/// </summary>
	private void skipToNext()
	{
		switch(currentState)
		{
			case Game.TutorialChangeBet:
			{
				reader.stopReading();
				StartCoroutine("tutorialWinningsTable");
				break;
			}
			case Game.TutorialIntroPullLever:
			{
				tutorialChangeBet();
				break;
			}
			case Game.TutorialWinningsTable:
			{
				StopCoroutine("tutorialWinningsTable");
				if(SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.SLOT_MACHINE])
				{
					SettingsManager.settings.state = SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL;
					ScreenManager.BackFromTutorial();
				}
				else
				{
					StartGame();
				}
				break;
			}
			case Game.Welcome:
			{
				StartGame();
				break;
			}
		}
	}

	private IEnumerator changeState()
	{
		yield return new WaitForSeconds(waitTime);
		skipToNext();
	}

	private void manageGameState()
	{
		switch(currentState)
		{
			case Game.TutorialIntroPullLever:
			{
				if(currentInput == PlayerInput.SwipeDown)
				{
					tutorialChangeBet();
				}
				break;
			}
			case Game.TutorialChangeBet:
			{
				if(currentInput == PlayerInput.SwipeLeft || currentInput == PlayerInput.SwipeRight)
				{
					changeBet();
					StartCoroutine("tutorialWinningsTable");
				}
				break;
			}
			case Game.Game:
			{
				if(currentInput == PlayerInput.SwipeLeft || currentInput == PlayerInput.SwipeRight)
				{
					if(!isSpinning)
					{
						changeBet();
					}
				}
				if(currentInput == PlayerInput.SwipeUp && !isSpinning)
				{
					playWinningsTable();
				}
				if(currentInput == PlayerInput.SwipeDown && !isSpinning)
				{
					// Each real pull resets the count. Three extra pulls during a spin, while the
					// reader reports no time left, play eggs[0].
					numLeverPulled = 0;
					if(money >= bet)
					{
						reader.stopReading();
						isSpinning = true;
						StartCoroutine("pullLever");
					}
					else
					{
						reader.stopReading();
						reader.addToQueue(voiceManager.not_Enough_Money);
						reader.startReading();
					}
				}
				else if (currentInput == PlayerInput.SwipeDown && isSpinning)
				{
					numLeverPulled ++;
					if(numLeverPulled >= 3 && reader.getTime() <= 0)
					{
						reader.stopReading();
						reader.addToQueue(voiceManager.eggs[0]);
						reader.startReading();
						numLeverPulled = 0;
					}
				}

				// A second release within 0.5 seconds and within minTapRadius of the first reads
				// the balance. A second release farther away becomes the new first tap.
				if(Input.GetMouseButtonUp(0) && !GlobalOverlay._Instance.IsOverOverlay())
				{
					if(!hasClicked)
					{
						hasClicked = true;
						clickTimer = 0;
						SettingsManager.settings.firstTapPosition = Input.mousePosition;
					}
					else
					{
						if(Vector2.Distance(SettingsManager.settings.firstTapPosition, Input.mousePosition) > SettingsManager.minTapRadius)
						{
							SettingsManager.settings.firstTapPosition = Input.mousePosition;
							return;
						}
						else
						{
							hasClicked = false;
							reader.stopReading();
							reader.addToQueue(voiceManager.you_Now_Have);
							reader.readNumber(money);
							if(money == 1)
							{
								reader.addToQueue(voiceManager.coin);
							}
							else
							{
								reader.addToQueue(voiceManager.coins);
							}
							reader.startReading();
						}
					}
				}

				// Return also reads the balance, without needing a double tap.
				if(Input.GetKeyDown(KeyCode.Return))
				{
					reader.stopReading();
					reader.addToQueue(voiceManager.you_Now_Have);
					reader.readNumber(money);
					if(money == 1)
					{
						reader.addToQueue(voiceManager.coin);
					}
					else
					{
						reader.addToQueue(voiceManager.coins);
					}
					reader.startReading();
				}

				manageDoubleClick();
				break;
			}
			// Double taps, Space and Return each reread the high score.
			case Game.HighScore:
			{
				if(Input.GetMouseButtonUp(0) && !GlobalOverlay._Instance.IsOverOverlay())
				{
					if(!hasClicked)
					{
						hasClicked = true;
						clickTimer = 0;
						SettingsManager.settings.firstTapPosition = Input.mousePosition;
					}
					else
					{
						if(Vector2.Distance(SettingsManager.settings.firstTapPosition, Input.mousePosition) > SettingsManager.minTapRadius)
						{
							SettingsManager.settings.firstTapPosition = Input.mousePosition;
							return;
						}
						hasClicked = false;
						readHighScore();
					}
				}

				if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
				{
					readHighScore();
				}
				manageDoubleClick();
				break;
			}
			// skipToNext runs first, ending the tutorial, and then the same gesture is applied.
			// Swiping down pulls only if money covers the bet.
			case Game.TutorialWinningsTable:
			{
				if(currentInput == PlayerInput.SwipeLeft || currentInput == PlayerInput.SwipeRight)
				{
					skipToNext();
					changeBet();
				}
				if(currentInput == PlayerInput.SwipeDown)
				{
					skipToNext();
					numLeverPulled = 0;
					if(money >= bet)
					{
						reader.stopReading();
						isSpinning = true;
						StartCoroutine("pullLever");
					}
				}
				if(currentInput == PlayerInput.SwipeUp)
				{
					playWinningsTable();
				}
				break;
			}
		}

		// Returns before the Welcome handling during a first-time new game, while the tutorial is
		// not yet skippable.
		if(SettingsManager.settings.state == SettingsManager.GameState.NEW_GAME && !SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.SLOT_MACHINE])
		{
			return;
		}

		// Any swipe during Welcome starts play, then reruns the state machine so the same swipe
		// also acts in the Game state.
		if(currentState == Game.Welcome)
		{
			if(currentInput == PlayerInput.SwipeDown ||	currentInput == PlayerInput.SwipeUp || currentInput == PlayerInput.SwipeLeft || currentInput == PlayerInput.SwipeRight)
			{
				skipToNext();
				manageGameState();
			}
		}
	}

	int numLeverPulled = 0;

	/// <summary>
	/// More than one touch, or a pointer over the overlay, yields Null. Keys are checked last, so
	/// they override a swipe from the same frame, and Space counts as a lever pull.
	/// </summary>
	private void getPlayerInput()
	{
		if(Input.touchCount > 1)
		{
			currentInput = PlayerInput.Null;
			return;
		}
		else
		{
			currentInput = PlayerInput.Null;
		}
		overlay = GlobalOverlay.Instance().IsOverOverlay();

		if(overlay)
		{
			currentInput = PlayerInput.Null;
			return;
		}

		if(Input.GetMouseButtonDown(0) && !overlay)
		{
			startPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			startTime = Time.time;
		}

		if(Input.GetMouseButtonUp(0) && !overlay)
		{
			float difference = Time.time - startTime;

			Vector2 endPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			Vector2 swipe = endPosition - startPosition;

			// Speed is the straight-line distance over the press time. For example, 300 pixels in
			// 0.2 seconds is 1500 per second, which passes 1000, and 300 also passes the 100-pixel
			// minimum.
			float speed = swipe.magnitude / difference;

			if(speed > minSpeed && swipe.magnitude > minSwipeDist)
			{
				swipe.Normalize();
				float angleOfSwipe = Vector2.Dot(swipe, xAxis);
				angleOfSwipe = Mathf.Acos(angleOfSwipe) * Mathf.Rad2Deg;
				// Within angleRange of +x is right and within it of −x is left. Otherwise the
				// swipe is measured against +y, where Unity screen y grows upward, giving up, or
				// −y, giving down.
				if(angleOfSwipe < angleRange)
				{
					currentInput = PlayerInput.SwipeRight;
				}
				else if((180 - angleOfSwipe) < angleRange && !isSpinning)
				{
					currentInput = PlayerInput.SwipeLeft;
				}
				else
				{
					angleOfSwipe = Vector2.Dot(swipe, yAxis);
					angleOfSwipe = Mathf.Acos(angleOfSwipe) * Mathf.Rad2Deg;
					if(angleOfSwipe < angleRange)
					{
						currentInput = PlayerInput.SwipeUp;
					}
					else if((180 - angleOfSwipe) < angleRange)
					{
						currentInput = PlayerInput.SwipeDown;
					}
				}
			}
			else
			{
				// A release too slow or too short to be a swipe counts as a click.
				currentInput = PlayerInput.Click;
			}
		}

		if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			currentInput = PlayerInput.SwipeLeft;
		}

		if(Input.GetKeyDown(KeyCode.RightArrow))
		{
			currentInput = PlayerInput.SwipeRight;
		}

		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			currentInput = PlayerInput.SwipeUp;
		}

		if(Input.GetKeyDown(KeyCode.DownArrow))
		{
			currentInput = PlayerInput.SwipeDown;
		}

		if(Input.GetKeyDown(KeyCode.Space))
		{
			currentInput = PlayerInput.SwipeDown;
		}
	}

	/// <summary>
	/// Ages the first tap each frame and drops it after doubleClickThreshold seconds, so only quick
	/// second taps count.
	/// </summary>
	private void manageDoubleClick()
	{
		if(hasClicked)
		{
			if(clickTimer > doubleClickThreshold)
			{
				hasClicked = false;
			}
			else
			{
				clickTimer += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// From the tutorial or welcome states, jumps straight into play when the session began as a
	/// new game. When it began as TUTORIAL, this does nothing.
	/// </summary>
	public void QuitTutorial()
	{
		if(currentState != Game.Game && currentState != Game.HighScore && currentState != Game.GameOver)
		{
			if(SettingsManager.settings.state == SettingsManager.GameState.NEW_GAME)
			{
				StartGame();
			}
			else if(SettingsManager.settings.state == SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL)
			{
				StartGame();
			}
			else if(SettingsManager.settings.state == SettingsManager.GameState.TUTORIAL)
			{
			}
		}
	}

	/// <summary>
	/// Shown and hidden together by StartTutorial, startWelcome, StartGame and ShowHighScore.
	/// slotArrows holds the lower arrow at 0 and the raise arrow at 1.
	/// </summary>
	public GameObject[] gameElements;
	public Image[] slotArrows;
}
