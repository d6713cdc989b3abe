/*
 * Runs an audio-driven archery game in which the player draws a bow, listens to a looping tone
 * that pans and fades with the reticle's position, and releases to shoot. Each frame, Update turns
 * mouse, touch or keyboard input into one ArcheryPlayerInput value, and manageGameState acts on it
 * according to the current GameState. Narrated intro and tutorial steps move forward through the
 * changeState coroutine, while a round moves through the pullBow and hit coroutines. The round,
 * score and shot fields are shared by Update, these coroutines and Invoke callbacks. Progress is
 * written to SaveLoadManager after every shot, so a CONTINUE launch rebuilds the round through
 * LoadGame and ResumeRound.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Implements IRepeater and ISkipper so that RepeatInstruction and QuitTutorial can be reached
/// through those interfaces, as manageRepeat does for the repeat prompt.
/// </summary>
public class ArcheryGameManager : MonoBehaviour, IRepeater, ISkipper
{
	/// <summary>
	/// Recomputed every frame by getPlayerInput, with Null when nothing happened. LeftBorder means
	/// a touch was lifted close to a screen edge on a non-PC device.
	/// </summary>
	public enum ArcheryPlayerInput {
		Null,
		Pressed,
		SwipeDown,
		Released,
		LeftBorder
	}
	/// <summary>
	/// manageGameState only reacts in HighScore, RoundWaitForPull and WelcomeIntro. The other
	/// states are moved along by coroutines, Invoke calls or interface calls.
	/// </summary>
	private enum GameState {
		Tutorial_Draw_Bow,
		Tutorial_Listen_Target,
		Tutorial_Shoot,
		FirstTimeIntro,
		WelcomeIntro,
		RoundStart,
		RoundWaitForPull,
		ShotFinish,
		RoundFinish,
		HighScore,
		GameOver,
		Win
	}
	private enum Direction {
		Left,
		Right
	}
	/// <summary>
	/// Released goes to Pulling when pullBow starts, and Pulling goes to Aiming once the draw clip
	/// has finished. A release or a cancel returns the bow to Released.
	/// </summary>
	private enum BowState {
		Released, 
		Pulling, 
		Aiming
	}
	private bool overlay = false;
	public bool isPC = false;
	public float baseSpeed = 1;
	/// <summary>
	/// Subtracted inside moveAim's speed formula to shape how much faster the reticle moves over
	/// the centre than near the edges.
	/// </summary>
	private float minSpeed = 0.5f;
	private float speed;
	/// <summary>
	/// These defaults are replaced in Start by the local x positions of minXTransform and
	/// maxXTransform.
	/// </summary>
	private float minX = -350;
	private float maxX = 350;
	private ArcheryPlayerInput currentInput;
	private Direction direction;
	private GameState state;
	private NumberReader reader;
	private ArcherySoundManager sounds;
	private Archery_Aim archery_Aim;
	public RectTransform aim;							//Reticle
	private Vector2 nextPosition;
	private Vector2 startPosition;
	public RectTransform maxXTransform;
	public RectTransform minXTransform;
	/// <summary>
	/// Seconds of steady aim before shaking begins. stopMoving resets the countdown on every frame
	/// the bow is not aiming.
	/// </summary>
	public float timeToShake;
	private float shakeTimer;
	public float shakeMultiplier;
	public float shakeFrequency;
	private float curY;
	/// <summary>
	/// Caps the shake amplitude in shakeReticule and also scales the pitch change in changePitch.
	/// </summary>
	public float maxY;
	
	//Audio
	private AudioSource sfxSource;
	private AudioSource targetSource;
	private AudioSource releaseSource;
	/// <summary>
	/// An untyped queue that can hold AudioClip items, float pauses in seconds and bool items.
	/// playSfxQueue consumes it and getSfxQueueTime measures it.
	/// </summary>
	private Queue sfxQueue = new Queue();
	/// <summary>
	/// The target tone's starting pitch, captured in Start. changePitch offsets every later pitch
	/// from this value.
	/// </summary>
	private float defPitch;
	public float maxPitchChange;
	private BowState bowState;
	
	//Round
	public int[] pointsRequirement;						//score required to complete the round index = round
	private int totalScore;								//the sum of currentScore accumulated from all rounds
	private int round;									//round count
	/// <summary>
	/// After each shot it is decremented and then used as the index into previousShots, so three
	/// shots use indices 2, 1 and 0 in that order.
	/// </summary>
	private int shotsLeft = 3;							//how many shots left
	private int currentScore = 0;						//current score of this round
	
	private bool isPlayingSfx;							//if sfx is playing
	public float idleThreshold = 10f;					//idle threshold
	private float idleTime;
	private bool hasContinue;							//if you can use continue
	private float currentVolume = 1f;					//default volume
	/// <summary>
	/// Seconds of silence, with neither narration nor info playing, before manageRepeat replays the
	/// current instruction.
	/// </summary>
	private float repeatThreshold = 25f;				//repeat threshold
	private float repeatTime;
	/// <summary>
	/// Used only in the HighScore state, where a second tap within this many seconds of the first
	/// re-reads the score.
	/// </summary>
	private float doubleClickThreshold = 0.5f;			//if click twice within this threshold, clicked will be filled stright away
	private float pullStartTime;
	private bool hasClicked;
	private float clickTimer;
	public Text scoreText;								//high score ui thing
	public GameObject[] gameElements;					//list of game elements
	public GameObject highScoreObject;					//UI object that shows high score data. off and on for reading high score
	//Highscore
	private HighScore highScore;						//this game's high score
	
	//UI
	public Text roundText;
	public Text requiredPointText;
	public SmoothColourChange[] m_ShotsLeft;
	public GameObject[] previousShots;
	
	//-----------------------swipe detection
	public float angleRange = 30;						//Threshold for detecting the swipe angle
	public float minSwipeDist = 100;					//Minimum swipe distance
	private Vector2 xAxis = new Vector2(1, 0);
	private Vector2 yAxis = new Vector2(0, 1);
	
	//--------------------scoring
	private float scoreDistance = 16;					//the distance per scoring ring

	//Visible bonus multiplier
	private bool visibleBonus = true;

	//Speaking manager
	private Vector3 lastMousePos;
	private float waitTime;

	//navigation
	private Vector2 previousMousePosition;
	public ArcheryChatter chatter;
	private bool isWelcome;
	
	//------------------ audio methods ------------------------
	private void playCancelPullSound (float time) {
		sfxSource.Stop();
		releaseSource.Stop();
		float ratio = Mathf.Max(0, 1 - time / sfxSource.clip.length);
		if (sfxSource.clip == sounds.bow_draw_01) {
			releaseSource.clip = sounds.bow_cancel_01;
		}
		else if (sfxSource.clip == sounds.bow_draw_02) {
			releaseSource.clip = sounds.bow_cancel_02;
		}
		else if (sfxSource.clip == sounds.bow_draw_03) {
			releaseSource.clip = sounds.bow_cancel_03;
		}
		else if (sfxSource.clip == sounds.bow_draw_04) {
			releaseSource.clip = sounds.bow_cancel_04;
		}
		releaseSource.time = 0;
		releaseSource.Play();
		releaseSource.time = ratio * releaseSource.clip.length;
	}

	/// <summary>
	/// The integer form of Random.Range excludes its upper bound, so 0 to 3 selects one of the four
	/// release clips.
	/// </summary>
	private void playRandomReleaseSound () {
		sfxSource.Stop();
		int randomNum = Random.Range(0, 4);
		switch (randomNum) {
			case 0:
				sfxSource.clip = sounds.bow_release_01;
				break;
			case 1:
				sfxSource.clip = sounds.bow_release_02;
				break;
			case 2:
				sfxSource.clip = sounds.bow_release_03;
				break;
			case 3:
				sfxSource.clip = sounds.bow_release_04;
				break;
		}
		sfxSource.Play();
	}

	/// <summary>
	/// sfxSource keeps the chosen draw clip, which lets pullBow wait for its length and lets
	/// playCancelPullSound match it to a cancel clip.
	/// </summary>
	private void playRandomPullSound () {
		sfxSource.Stop();
		int randomNum = Random.Range(0, 4);
		switch (randomNum) {
			case 0:
				sfxSource.clip = sounds.bow_draw_01;
				break;
			case 1:
				sfxSource.clip = sounds.bow_draw_02;
				break;
			case 2:
				sfxSource.clip = sounds.bow_draw_03;
				break;
			case 3:
				sfxSource.clip = sounds.bow_draw_04;
				break;
		}
		sfxSource.Play();
	}

	/// <summary>
	/// Adds the time left in the current clip to the length of every queued clip and every float
	/// pause. Bool items add nothing. Returns 0 only when the queue is empty and nothing is flagged
	/// as playing.
	/// </summary>
	private float getSfxQueueTime () {
		float time = 0;
		if (sfxQueue.Count == 0 && !isPlayingSfx) {
			return time;
		}
		else {
			time += sfxSource.clip.length;
			time -= sfxSource.time;
			foreach (var item in sfxQueue) {
				if (item is AudioClip) {
					AudioClip clip = (AudioClip)item;
					time += clip.length;
				}
				else if (item is float) {
					time += (float)item;
				}
			}
		}
		return time;
	}

	/// <summary>
	/// Resetting isPlayingSfx lets the next run of playSfxQueue start playing again.
	/// </summary>
	private void clearSfxQueue () {
		sfxSource.Stop();
		sfxQueue.Clear();
		isPlayingSfx = false;
	}

	//-------------------------------------------------------------------------
	void IRepeater.RepeatInstruction () {
		reader.stopReading();
		switch (state) {
			case GameState.RoundWaitForPull:
				readRequirements();
				break;
			case GameState.Tutorial_Draw_Bow:
				StopAllCoroutines();
				StartTutorial();
				break;
			case GameState.Tutorial_Listen_Target:
				StopAllCoroutines();
				StartTutorial();
				break;
			case GameState.Tutorial_Shoot:
				StopAllCoroutines();
				StartTutorial();
				break;
			case GameState.FirstTimeIntro:
				GlobalOverlay.DisableInfo();
				if (isPC) {
					reader.addToQueue(sounds.Archery_1_Instruction_alternative_1_pc);
				}
				else {
					reader.addToQueue(sounds.Archery_1_Instruction_alternative_1);
				}
				reader.addPause(0.5f);
				reader.startReading();
				CancelInvoke("StartRound");
				Invoke("StartRound", reader.getTime());
				break;
			case GameState.GameOver:
				CancelInvoke("back");
				reader.addToQueue(sounds.Archery_Game_Over);
				reader.addToQueue(sounds.General_Games_Your_Final_Score);
				reader.readNumber(totalScore);
				reader.addToQueue(sounds.Archery_Points);
				if (checkHighScore()) {
					reader.addToQueue(sounds.General_Games_New_Highscore);
				}
				ClearSave();
				reader.startReading();
				Invoke("back", reader.getTime());
				break;
			case GameState.HighScore:
				readHighScore();
				break;
			case GameState.Win:
				CancelInvoke("back");
				reader.addToQueue(sounds.Archery_Final_Win);
				reader.addPause(0.5f);
				reader.addToQueue(sounds.General_Games_Your_Final_Score);
				reader.readNumber(totalScore);
				reader.addToQueue(sounds.Archery_Points);
				if (checkHighScore()) {
					reader.addToQueue(sounds.General_Games_New_Highscore);
				}
				reader.startReading();
				ClearSave();
				Invoke("back", reader.getTime());
				break;
			case GameState.WelcomeIntro:
				StopCoroutine("changeState");
				startWelcome();
				break;
			case GameState.ShotFinish:
				StopAllCoroutines();
				// Stopping all coroutines before restarting ResumeRound prevents an earlier
				// ResumeRound or hit from running at the same time.
				StartCoroutine("ResumeRound");
				break;
		}
	}

	/// <summary>
	/// Works only while isWelcome is true, which NEW_GAME sets and StartRound clears, so a second
	/// call does nothing. changeState is stopped so that it does not later call skipToNext and
	/// start the round a second time.
	/// </summary>
	void ISkipper.QuitTutorial ()
	{
		if (isWelcome) {
			sfxSource.clip = sounds.skipSound;
			sfxSource.Play();
			reader.stopReading();
			StopCoroutine("changeState");
			StartRound();
			CancelInvoke("StartRound");
		}
	}

//--------------------------- start -----------------------
	private void Start () {
		reader = GameObject.FindWithTag("NumberReader").GetComponent<NumberReader>();
		sounds = GameObject.FindWithTag("SoundManager").GetComponent<ArcherySoundManager>();
		sfxSource = gameObject.AddComponent<AudioSource>();
		targetSource = gameObject.AddComponent<AudioSource>();
		releaseSource = gameObject.AddComponent<AudioSource>();
		defPitch = targetSource.pitch;
		archery_Aim = aim.GetComponent<Archery_Aim>();
		targetSource.clip = sounds.location_sound_loop_inverted_sin;
		targetSource.loop = true;
		bowState = BowState.Released;
		
		applySettings();
		chatter.FadeIn();
		initializeHighScore();
		
		showAim(false);
		minX = minXTransform.localPosition.x;
		maxX = maxXTransform.localPosition.x;

		// Replaces the empty placeholder that initializeHighScore built with the stored score for
		// this game.
		highScore = SaveLoadManager.LoadScore(SaveLoadManager.Games.ARCHERY);

		// The launch mode picks the entry point. A NEW_GAME plays the short welcome when the intro
		// has been heard before, and otherwise plays the full first-time intro.
		// NEW_GAME_FROM_TUTORIAL starts a round straight away, with round still at its default of
		// 0.
		switch (SettingsManager.settings.state) {
			case SettingsManager.GameState.CONTINUE:
				activateGameElement();
				LoadGame();
				break;
			case SettingsManager.GameState.NEW_GAME:
				VisibleBonusManager.ResetBonus(SaveLoadManager.Games.ARCHERY);
				isWelcome = true;
				activateGameElement();
				ClearSave();
				if (SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.ARCHERY]) {
					startWelcome();
				}
				else {
					StartFirstTimeIntro();
				}
				break;
			case SettingsManager.GameState.TUTORIAL:
				StartTutorial();
				break;
			case SettingsManager.GameState.HIGH_SCORE:
				ShowHighScore(true);
				readHighScore();
				break;
			case SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL:
				VisibleBonusManager.ResetBonus(SaveLoadManager.Games.ARCHERY);
				ClearSave();
				StartRound();
				break;
		}
		// In visible mode the bonus is turned off for this session. The shared flag is also
		// cleared unless this is the tutorial.
		if (SettingsManager.settings.visible) {
			if (SettingsManager.settings.state != SettingsManager.GameState.HIGH_SCORE) {
				visibleBonus = false;
				if (SettingsManager.settings.state != SettingsManager.GameState.TUTORIAL) {
					VisibleBonusManager.VisibleBonusFlag[(int)SaveLoadManager.Games.ARCHERY] = false;
				}
			}
		}
	}
//-------------------------------------------------

	private void Update () {
		if (!PauseManager._instance.isPaused) {
			getPlayerInput();
			manageGameState();
		}
	}
	
	//Tutorial --------------------
	public void StartTutorial () {
		GlobalOverlay.DisableInfo();
		state = GameState.Tutorial_Draw_Bow;
		reader.stopReading();
		reader.addToQueue(sounds.TrumpetCharge);
		reader.addToQueue(sounds.Archery_1_Welcome);
		reader.addPause(0.5f);
		if (isPC) {
			reader.addToQueue(sounds.Archery_1_Instructions_Draw_Bow_1_pc);
		}
		else {
			reader.addToQueue(sounds.Archery_1_Instructions_Draw_Bow_1);
		}
		reader.addPause(0.5f);
		reader.startReading();
		waitTime = reader.getTime();
		StartCoroutine("changeState");
	}
	
	private void targetTutorial () {
		state = GameState.Tutorial_Listen_Target;
		reader.stopReading();
		reader.addToQueue(sounds.Archery_1_Instructions_Targeting);
		reader.startReading();
		waitTime = reader.getTime();
		StartCoroutine("changeState");
	}
	
	private void shootTutorial () {
		state = GameState.Tutorial_Shoot;
		reader.stopReading();
		reader.addPause(0.5f);
		if (isPC) {
			reader.addToQueue(sounds.Archery_Instructions_Shoot_Arrow_pc);
		}
		else {
			reader.addToQueue(sounds.Archery_Instructions_Shoot_Arrow);
		}
		reader.addPause(0.5f);
		reader.startReading();
		waitTime = reader.getTime();
		StartCoroutine("changeState");
	}
	
	/// <summary>
	/// Loads only the saved round and total score, and marks the intro as skippable for later
	/// launches. If a saved game can be continued, it changes the launch mode and leaves the
	/// tutorial screen. Otherwise it clears the save and starts round one.
	/// </summary>
	private void finishIntro () {
		LoadData();
		SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.ARCHERY] = true;
		if (SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.ARCHERY]) {
			SettingsManager.settings.state = SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL;
			ScreenManager.BackFromTutorial();
		}
		else {
			ClearSave();
			StartRound();
		}
	}
	
	// welcome -------------------
	private void startWelcome () {
		GlobalOverlay.DisableInfo();
		state = GameState.WelcomeIntro;
		reader.stopReading();
		reader.addToQueue(sounds.TrumpetCharge);
		reader.addToQueue(sounds.Archery_1_Welcome);
		reader.addPause(0.5f);
		reader.startReading();
		waitTime = reader.getTime();
		StartCoroutine("changeState");
	}
	
	// first time intro---------------
	public void StartFirstTimeIntro () {
		GlobalOverlay.DisableInfo();
		state = GameState.FirstTimeIntro;
		reader.stopReading();
		reader.addToQueue(sounds.TrumpetCharge);
		reader.addToQueue(sounds.Archery_1_Welcome);
		reader.addPause(0.5f);
		if (isPC) {
			reader.addToQueue(sounds.Archery_1_Instruction_alternative_1_pc);
		}
		else {
			reader.addToQueue(sounds.Archery_1_Instruction_alternative_1);
		}
		reader.addPause(0.5f);
		reader.startReading();
		waitTime = reader.getTime();
		updateGameText();
		StartCoroutine("changeState");
	}
	
	//Rounds ------------------
	
	public void StartRound () {
		isWelcome = false;
		if (PauseManager._instance.isPaused) {
			return;
		}
		GlobalOverlay.EnableInfo();
		// Hides the three markers left by the previous round's hits.
		for (int i = 0; i < 3; ++i) {
			previousShots[i].SetActive(false);
		}
		hasContinue = true;
		if (!SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.ARCHERY]) {
			SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.ARCHERY] = true;
		}
		currentScore = 0;
		shotsLeft = 3;
		SaveGame();
		state = GameState.RoundWaitForPull;
		setSpeed();
		reader.stopReading();
		if (round == pointsRequirement.Length - 1) {
			reader.addToQueue(sounds.Archery_Final_Round);
		}
		else {
			reader.addToQueue(sounds.Archery_Round);
			reader.readNumber(round + 1);
		}
		reader.addPause(0.4f);
		addRandomNeed();
		reader.readNumber(pointsRequirement[round]);
		reader.addToQueue(sounds.Archery_Points);
		reader.startReading();
		updateGameText();
	}

	//a method that switches scene between archery and high score, so you don't have to change the current instruction
	public void ShowHighScore (bool hasToShow) {
		if (hasToShow) {
			for (int i = 0; i < gameElements.Length; ++i) {
				gameElements[i].SetActive(false);
			}
			state = GameState.HighScore;
			highScoreObject.SetActive(true);
			updateHighScoreText();
			readHighScore();
		}
		else {
			highScoreObject.SetActive(false);
		}
	}

	//high score = [score 1,score 2...]
	private void initializeHighScore () {
		long[] scores = new long[1];
		float[] times = new float[1];
		highScore = new HighScore(scores, times);
	}
	
	//if current score > high score, update and return true, otherwise, return false.
	private bool checkHighScore () {
		long[] scores = highScore.gameScores;
		bool hasNewHighScore = false;
		if (scores[0] == 0 && totalScore > 0) {
			scores[0] = totalScore;
			hasNewHighScore = true;
			highScore.gameScores = scores;
		}
		if (totalScore > scores[0]) {
			scores[0] = totalScore;
			hasNewHighScore = true;
			highScore.gameScores = scores;
		}
		if (hasNewHighScore) {
			SaveGame();
		}
		return hasNewHighScore;
	}

	//updates the text on high score screen
	private void updateHighScoreText () {
		long[] scores = highScore.gameScores;
		if (scores[0] != 0) {
			if (scores[0] == 1) {
				scoreText.text = string.Empty + scores[0] + " POINT";
			}
			else {
				scoreText.text = string.Empty + scores[0] + " POINTS";
			}
		}
		else {
			scoreText.text = "There is no high score\n for this game yet.";
		}
	}
	
	//reads high score, serves archery only
	private void readHighScore () {
		reader.stopReading();
		if (highScore.gameScores[0] > 0) {
			reader.addToQueue(sounds.Highscores_The_highiest);
			reader.readNumber(highScore.gameScores[0]);
			reader.addToQueue(sounds.Archery_Points);
			if (isPC) {
				reader.addToQueue(sounds.Highscores_Double_Tap_Repeat_PC);
			}
			else {
				reader.addToQueue(sounds.Highscores_Double_Tap_Repeat);
			}
		}
		else {
			reader.addToQueue(sounds.NoHighscoreSavedForThisGame);	
		}
		reader.startReading();
	}
	//----------------------------------------Save Load------------------------------------
	
	public void LoadData () {
		round = SaveLoadManager._instance.Archery_level;
		totalScore = SaveLoadManager._instance.Archery_totalScore;
	}

	//you can use this method to load data at any point of the game.
	public void LoadGame () {
		round = SaveLoadManager._instance.Archery_level;
		totalScore = SaveLoadManager._instance.Archery_totalScore;
		currentScore = SaveLoadManager._instance.archery_currentScore;
		shotsLeft = SaveLoadManager._instance.archery_ShotsLeft;
		StartCoroutine("ResumeRound");
	}
	
	//save game when you get to game start, after a round is completed, and when you have new high score.
	public void SaveGame () {
		SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.ARCHERY] = hasContinue;
		SaveLoadManager._instance.archery_currentScore = currentScore;
		SaveLoadManager._instance.archery_ShotsLeft = shotsLeft;
		SaveLoadManager._instance.Archery_level = round;
		SaveLoadManager._instance.Archery_totalScore = totalScore;
		SaveLoadManager.SaveGame(SaveLoadManager.Games.ARCHERY, highScore);
	}
	
	//clear saved data when completing and game
	public void ClearSave () {
		hasContinue = false;
		SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.ARCHERY] = hasContinue;
		SaveLoadManager._instance.Archery_level = 0;
		SaveLoadManager._instance.Archery_totalScore = 0;
		SaveLoadManager._instance.archery_currentScore = 0;
		SaveLoadManager._instance.archery_ShotsLeft = 0;
		SaveLoadManager.SaveGame(SaveLoadManager.Games.ARCHERY, highScore);
	}
	
	//depending on the round, get speed. speed increases as the round increases
	private void setSpeed () {
		speed = baseSpeed * 0.3f * round + baseSpeed;
	}
	
	//apply settings
	public void applySettings () {
		isPC = SettingsManager.settings.isPC;
		reader.GetComponent<AudioSource>().volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.VOICE);
		sfxSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
		targetSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
		chatter.SetVolume();
	}
	
	//Activate game element, used when continue
	private void activateGameElement () {
		for (int i = 0; i < gameElements.Length; ++i) {
			gameElements[i].SetActive(true);
		}
	}
	
	/*
	* instruction is random, to add more variety to the game.
	*/
	private void addRandomNeed () {
		int randomNum = Random.Range(0, 2);
		switch (randomNum) {
			case 0:
				reader.addToQueue(sounds.Archery_You_Need_1);
				break;
			case 1:
				reader.addToQueue(sounds.Archery_You_Need_2);
				break;
		}
	}

	/*
	* if the direction of the reticle if out of bounds, you need to reverse the direction.
	*/
	private void setDirection () {
		if (aim.localPosition.x < minX) {
			direction = Direction.Right;
		}
		if (aim.localPosition.x > maxX) {
			direction = Direction.Left;
		}
	}
	
	/*
	* this method is what moves the aiming reticle from left to right.
	*/
	private void moveAim () {
		if (!targetSource.isPlaying) {
			targetSource.Play();
		}
		changeVolume();
		changePitch();
		//speed * 1.5f - minSpeed, is how much faster this function is than the minimum speed.
		float curSpeed = ((speed * 1.5f - minSpeed) * Mathf.Cos((Mathf.PI * aim.anchoredPosition.x) / Mathf.Abs(maxX - minX))) + speed;
		curSpeed = (direction == Direction.Left)? -curSpeed : curSpeed;
		
		//this method moves the reticle left to right depending on direction.
		aim.anchoredPosition = new Vector2(aim.anchoredPosition.x + curSpeed, aim.anchoredPosition.y);
	}
	
	/// <summary>
	/// At y = maxY the pitch is defPitch + 2 × maxPitchChange, and a negative y lowers the pitch by
	/// the same proportion.
	/// </summary>
	private void changePitch () {
		float aimRatio = aim.anchoredPosition.y / maxY * 2;
		targetSource.pitch = defPitch + aimRatio * maxPitchChange;
	}
	
	/// <summary>
	/// Pan is x / maxX, and volume falls linearly from full at the centre to zero at |x| = maxX.
	/// For example, x = 175 with maxX = 350 gives a pan of 0.5 and half the SFX volume.
	/// </summary>
	private void changeVolume () {
		float volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
		float curX = aim.anchoredPosition.x;
		targetSource.panStereo = curX / maxX;
		if (curX < 0) {
			curX *= -1;
		}
		float ratio = 1 - curX / maxX;
		targetSource.volume = volume * ratio;
	}
	
	/// <summary>
	/// Runs on every frame that is not spent aiming. It resets the shake countdown and amplitude,
	/// so each aim starts steady for timeToShake seconds.
	/// </summary>
	private void stopMoving () {
		targetSource.Stop();
		shakeTimer = timeToShake;
		curY = 0;
	}
	
	//depending on the min and max, the x position of aim is assigned in a random position.
	private void randomAimPosition () {
		float randomX = Random.Range(minX, maxX);
		aim.anchoredPosition = new Vector2(randomX, 0);
	}
	
	//-------------------- BowAction ------------------
	private IEnumerator pullBow () {
		bowState = BowState.Pulling;
		clearSfxQueue();
		playRandomPullSound();
		pullStartTime = Time.time;
		yield return new WaitForSeconds(sfxSource.clip.length);
		if (state == GameState.WelcomeIntro && bowState == BowState.Pulling && SaveLoadManager._instance.skippable[(int)SaveLoadManager.Games.ARCHERY]) {
			bowState = BowState.Aiming;
			chatter.FadeOut();
			CancelInvoke("StartRound");
			StartRound();
			randomAimPosition();
			showAim(true);
		}
		else if (bowState == BowState.Pulling) {
			if (state == GameState.RoundWaitForPull || state == GameState.RoundStart) {
				bowState = BowState.Aiming;
				chatter.FadeOut();
				randomAimPosition();
				showAim(true);
			}
		}
	}
	
	//stop release coroutine if you want to cancel it
	private void cancelRelease () {
		playCancelPullSound(Time.time - pullStartTime);
		showAim(false);
	}
	
	//if the bow is released while aiming, hit
	private void releaseBow () {
		showAim(false);
		bowState = BowState.Released;
		playRandomReleaseSound();
		chatter.FadeIn();
	}
	
	//play score depending on distance from middle
	private IEnumerator hit () {
		state = GameState.ShotFinish;
		float distance = Vector2.Distance(aim.anchoredPosition, new Vector2(0, 0));
		shotsLeft--;
		// Marks where this shot landed. The marker becomes visible below only if the shot scored.
		previousShots[shotsLeft].GetComponent<RectTransform>().anchoredPosition = new Vector3(aim.anchoredPosition.x, aim.anchoredPosition.y, 0);
		yield return new WaitForSeconds(sfxSource.clip.length);
		int scoreEarned = 0;
		if (distance > scoreDistance * 13) {
			yield return new WaitForSeconds(0.8f);
			sfxSource.clip = sounds.missEggs[Random.Range(0,sounds.missEggs.Length)];
		}
		else if (distance > scoreDistance * 11) {
			yield return new WaitForSeconds(0.8f);
			sfxSource.clip = sounds.miss[Random.Range(0,sounds.miss.Length)];
		}
		else if (distance > scoreDistance * 9) {
			sfxSource.clip = sounds.hits[Random.Range(0,sounds.hits.Length)];
			scoreEarned = 1;
		}
		else if (distance > scoreDistance * 8) {
			sfxSource.clip = sounds.hits[Random.Range(0,sounds.hits.Length)];
			scoreEarned = 2;
		}
		else if (distance > scoreDistance * 7) {
			sfxSource.clip = sounds.hits[Random.Range(0,sounds.hits.Length)];
			scoreEarned = 3;
		}
		else if (distance > scoreDistance * 6) {
			sfxSource.clip = sounds.hits[Random.Range(0,sounds.hits.Length)];
			scoreEarned = 4;
		}
		else if (distance > scoreDistance * 5) {
			sfxSource.clip = sounds.hits[Random.Range(0,sounds.hits.Length)];
			scoreEarned = 5;
		}
		else if (distance > scoreDistance * 4) {
			sfxSource.clip = sounds.hits[Random.Range(0,sounds.hits.Length)];
			scoreEarned = 6;
		}
		else if (distance > scoreDistance * 3) {
			sfxSource.clip = sounds.hits[Random.Range(0,sounds.hits.Length)];
			scoreEarned = 7;
		}
		else if (distance > scoreDistance * 2) {
			sfxSource.clip = sounds.hits[Random.Range(0,sounds.hits.Length)];
			scoreEarned = 8;
		}
		else if (distance > scoreDistance) {
			sfxSource.clip = sounds.hits[Random.Range(0,sounds.hits.Length)];
			scoreEarned = 9;
		}
		else {
			sfxSource.clip = sounds.hits[Random.Range(0,sounds.hits.Length)];
			scoreEarned = 10;
		}
		sfxSource.Play();
		yield return new WaitForSeconds(1f);
		if (scoreEarned > 0) {
			previousShots[shotsLeft].SetActive(true);
		}
		yield return new WaitForSeconds(0.5f);
		reader.stopReading();
		
		// currentScore takes the points before any bonus doubling, so the round requirement is
		// always checked against undoubled points.
		currentScore += scoreEarned;
		if (scoreEarned == 0) {
			reader.addPause(0.8f);
			int random = Random.Range(0, 3);
			switch (random) {
				case 0:
					reader.addToQueue(sounds.Archery_Miss_1);
					break;
				case 1:
					reader.addToQueue(sounds.Archery_Miss_2);
					break;
				case 2:
					reader.addToQueue(sounds.Archery_Miss_3);
					break;
			}
		}
		else if (scoreEarned <= 9) {
			reader.readNumber(scoreEarned);
			if (scoreEarned == 1) {
				reader.addToQueue(sounds.Archery_Point);
			}
			else {
				reader.addToQueue(sounds.Archery_Points);
			}
			// The running total is spoken only after the second and third shots, since after the
			// first shot it would equal the points just read.
			if (shotsLeft != 2) {
				reader.addPause(0.5f);
				reader.addToQueue(sounds.Archery_You_Got);
				reader.readNumber(currentScore);
				reader.addToQueue(currentScore == 1 ? sounds.Archery_Point : sounds.Archery_Points);
			}
		}
		else {
			// A perfect shot also queues a cheer clip on the separate SFX queue, restarting
			// playSfxQueue so the queue is read again.
			StopCoroutine("playSfxQueue");
			int random = Random.Range(0, sounds.cheerEggs.Length);
			sfxQueue.Enqueue(sounds.cheerEggs[random]);
			StartCoroutine("playSfxQueue");
			random = Random.Range(0, 4);
			switch (random) {
				case 0:
					reader.addToQueue(sounds.Archery_Special_Number_10_random_1);
					break;
				case 1:
					reader.addToQueue(sounds.Archery_Special_Number_10_random_2);
					break;
				case 2:
					reader.addToQueue(sounds.Archery_Special_Number_10_random_3);
					reader.readNumber(10);
					reader.addToQueue(sounds.Archery_Points);
					break;
				case 3:
					reader.addToQueue(sounds.Archery_Special_Number_10_random_4);
					reader.readNumber(10);
					reader.addToQueue(sounds.Archery_Points);
					break;
			}
			if (shotsLeft != 2) {
				reader.addPause(0.5f);
				reader.addToQueue(sounds.Archery_You_Got);
				reader.readNumber(currentScore);
				reader.addToQueue(currentScore == 1 ? sounds.Archery_Point : sounds.Archery_Points);
			}
		}
		//indicate how many points are needed
		reader.addPause(0.25f);
		// Picks one of the two "you need" lines with roughly equal odds, using the float form of
		// Random.Range.
		reader.addToQueue(Random.Range(0, 1f) > 0.5f ? sounds.Archery_You_Need_1 : sounds.Archery_You_Need_2);
		reader.readNumber(pointsRequirement[round]);
		reader.addToQueue(sounds.Archery_Points);

		//indicate how many shots are left
		if (shotsLeft == 2) {
			reader.addPause(0.5f);
			reader.addToQueue(sounds.Archery_2_Shots_Left);
			reader.startReading();
			state = GameState.RoundWaitForPull;
		}
		if (shotsLeft == 1) {
			reader.addPause(0.5f);
			reader.addToQueue(sounds.Archery_1_Shot_Left);
			reader.startReading();
			state = GameState.RoundWaitForPull;
		}
		// Only totalScore receives the doubled value. For example, 7 points with the bonus adds 7
		// to currentScore and 14 to totalScore.
		if (visibleBonus && VisibleBonusManager.VisibleBonusFlag[(int)SaveLoadManager.Games.ARCHERY]) {
			scoreEarned *= 2;
		}
		totalScore += scoreEarned;
		updateGameText();
		
		//save
		hasContinue = true;
		SaveGame();
		
		// When all shots are used, the round is passed if currentScore reaches the requirement.
		// Passing the last round wins the game, passing any other round moves on to the next one,
		// and falling short ends the game. Each branch waits for its narration, then waits for any
		// pause to end before it acts.
		if (shotsLeft == 0) {
			if (pointsRequirement[round] <= currentScore) {
				reader.addPause(0.5f);
				if (round == pointsRequirement.Length - 1) {
					VisibleBonusManager.ResetBonus(SaveLoadManager.Games.ARCHERY);
					state = GameState.Win;
					reader.addToQueue(sounds.Archery_Final_Win);
					reader.addPause(0.5f);
					reader.addToQueue(sounds.General_Games_Your_Final_Score);
					reader.readNumber(totalScore);
					reader.addToQueue(sounds.Archery_Points);
					if (checkHighScore()) {
						reader.addToQueue(sounds.General_Games_New_Highscore);
					}
					reader.startReading();
					ClearSave();
					yield return new WaitForSeconds(reader.getTime());
					while (PauseManager._instance.isPaused) {
						yield return null;
					}
					back();
				}
				else {
					//instructions for pass round, next level
					reader.addToQueue(sounds.TrumpetCharge);
					roundEndAchievement(round);
					reader.addPause(0.5f);
					reader.startReading();
					round++;
					shotsLeft = 3;
					currentScore = 0;
					yield return new WaitForSeconds(reader.getTime());
					while (PauseManager._instance.isPaused) {
						yield return null;
					}
					StartRound();
				}
			}
			else {
				state = GameState.GameOver;
				reader.addToQueue(sounds.Archery_Game_Over);
				reader.addToQueue(sounds.boo[Random.Range(0, sounds.boo.Length)]);
				reader.addToQueue(sounds.General_Games_Your_Final_Score);
				reader.addPause(0.3f);
				reader.readNumber(totalScore);
				reader.addToQueue(sounds.Archery_Points);
				if (checkHighScore()) {	
					reader.addToQueue(sounds.General_Games_New_Highscore);
				}
				reader.startReading();
				ClearSave();
				VisibleBonusManager.ResetBonus(SaveLoadManager.Games.ARCHERY);
				yield return new WaitForSeconds(reader.getTime());
				while (PauseManager._instance.isPaused) {
					yield return null;
				}
				back();
			}
		}
	}
	
	/// <summary>
	/// Announces the round, the score so far, the points needed and the shots left. With no shots
	/// left nothing is read, and the state becomes ShotFinish so that ResumeRound's outcome branch
	/// can decide what happens next.
	/// </summary>
	private void readRequirements () {
		reader.stopReading();
		if (shotsLeft > 0) {
			if (round == pointsRequirement.Length - 1) {
				reader.addToQueue(sounds.Archery_Final_Round);
			}
			else {
				reader.addToQueue(sounds.Archery_Round);
				reader.readNumber(round + 1);
			}

			reader.addToQueue(sounds.Archery_You_Got);
			reader.readNumber(currentScore);
			reader.addToQueue(currentScore == 1 ? sounds.Archery_Point : sounds.Archery_Points);

			reader.addPause(0.25f);
		}

		if (shotsLeft > 0) {
			reader.addPause(0.25f);
			reader.addToQueue(Random.Range(0, 1f) > 0.5f ? sounds.Archery_You_Need_1 : sounds.Archery_You_Need_2);
			reader.readNumber(pointsRequirement[round]);
			reader.addToQueue(sounds.Archery_Points);
		}

		//indicate how many shots are left
		if (shotsLeft == 3) {
			reader.addToQueue(sounds.Archery_3_Shots_Left);
		}
		if (shotsLeft == 2) {
			reader.addToQueue(sounds.Archery_2_Shots_Left);
		}
		if (shotsLeft == 1) {
			reader.addToQueue(sounds.Archery_1_Shot_Left);
		}
		if (shotsLeft > 0) {
			reader.startReading();
			state = GameState.RoundWaitForPull;
		}
		else {
			state = GameState.ShotFinish;
		}
		updateGameText();
	}
	
	// resume round
	private IEnumerator ResumeRound () {
		setSpeed();
		readRequirements();
		if (shotsLeft == 0) {
			if (pointsRequirement[round] <= currentScore) {
				if (round == pointsRequirement.Length - 1) {
					VisibleBonusManager.ResetBonus(SaveLoadManager.Games.ARCHERY);
					state = GameState.Win;
					reader.addToQueue(sounds.Archery_Final_Win);
					reader.addPause(0.5f);
					reader.addToQueue(sounds.General_Games_Your_Final_Score);
					reader.readNumber(totalScore);
					reader.addToQueue(sounds.Archery_Points);
					if (checkHighScore()) {
						reader.addToQueue(sounds.General_Games_New_Highscore);
					}
					reader.startReading();
					ClearSave();
					yield return new WaitForSeconds(reader.getTime());
					while (PauseManager._instance.isPaused) {
						yield return null;
					}
					back();
				}
				else {
					//instructions for pass round, next level
					reader.addToQueue(sounds.TrumpetCharge);
					roundEndAchievement(round);
					reader.addPause(0.5f);
					reader.startReading();
					round++;
					yield return new WaitForSeconds(reader.getTime());
					while (PauseManager._instance.isPaused) {
						yield return null;
					}
					StartRound();
				}
			}
			else {
				state = GameState.GameOver;
				reader.addToQueue(sounds.Archery_Game_Over);
				reader.addToQueue(sounds.boo[Random.Range(0, sounds.boo.Length)]);
				reader.addToQueue(sounds.General_Games_Your_Final_Score);
				reader.addPause(0.3f);
				reader.readNumber(totalScore);
				reader.addToQueue(sounds.Archery_Points);
				if (checkHighScore()) {	
					reader.addToQueue(sounds.General_Games_New_Highscore);
				}
				reader.startReading();
				ClearSave();
				VisibleBonusManager.ResetBonus(SaveLoadManager.Games.ARCHERY);
				yield return new WaitForSeconds(reader.getTime());
				while (PauseManager._instance.isPaused) {
					yield return null;
				}
				back();
			}
		}
	}

	//leave the game screen unless paused
	private void back () {
		if (!PauseManager._instance.isPaused) {
			ScreenManager.Back();
		}
	}

	/// <summary>
	/// The argument is the zero-based index of the round just passed. Indices 2, 5 and 6 queue an
	/// extra comment, and all others queue nothing.
	/// </summary>
	private void roundEndAchievement (int whichRound) {
		switch (whichRound) {
			case 2:
				reader.addToQueue(sounds.Archery_Round_3_achievement_comment);
				break;
			case 5:
				reader.addToQueue(sounds.Archery_Round_6_achievement_comment);
				break;
			case 6:
				reader.addToQueue(sounds.Archery_Round_9_achievement_comment);
				break;
		}
	}
	
	//when idle
	private void playIdle() {
		reader.stopReading();
		int randomNum = Random.Range(0, 3);
		switch (randomNum) {
			case 0:
				reader.addToQueue(sounds.Archery_no_action_random_1);
				break;
			case 1:
				reader.addToQueue(sounds.Archery_no_action_random_2);
				break;
			case 2:
				reader.addToQueue(sounds.Archery_no_action_random_3);
				break;
		}
		reader.startReading();
	}
	
	/// <summary>
	/// Stops any pending changeState first, so a manual advance is not followed by a second, timed
	/// one. States other than those listed are ignored.
	/// </summary>
	private void skipToNext () {
		StopCoroutine("changeState");
		switch (state) {
			case GameState.Tutorial_Draw_Bow:
				targetTutorial();
				break;
			case GameState.Tutorial_Listen_Target:
				shootTutorial();
				break;
			case GameState.Tutorial_Shoot:
				finishIntro();
				break;
			case GameState.WelcomeIntro:
				StartRound();
				break;
			case GameState.FirstTimeIntro:
				StartRound();
				break;
		}
	}
	
	/// <summary>
	/// waitTime is read when the coroutine starts, and each step sets it just before starting this
	/// coroutine. If the game is paused when the wait ends, the coroutine ends without advancing.
	/// </summary>
	private IEnumerator changeState () {
		yield return new WaitForSeconds(waitTime);
		if (!PauseManager._instance.isPaused) {
			skipToNext();
		}
	}
	
	//-------------------------- sfx queue ---------------------------------
	private IEnumerator playSfxQueue () {
		while (sfxQueue.Count > 0 && !isPlayingSfx) {
			if (sfxQueue.Peek() is AudioClip) {
				sfxSource.clip = sfxQueue.Dequeue() as AudioClip;
				sfxSource.Play();
				isPlayingSfx = true;
				yield return new WaitForSeconds(sfxSource.clip.length);
			}
			else if (sfxQueue.Peek() is bool) {
				sfxQueue.Dequeue();	
			}
			else if (sfxQueue.Peek() is float) {
				float waitTime = (float)sfxQueue.Dequeue();
				yield return new WaitForSeconds(waitTime);
			}
		}
		if (sfxQueue.Count == 0) {
			isPlayingSfx = false;
		}
	}
	
	//--------------------- uielements -------------------------
	//if isShowing = true, show else hide
	private void showAim (bool isShowing) {
		if (isShowing) {
			archery_Aim.showSprite();	
		}
		else {
			archery_Aim.hideSprite();
		}
	}

	private void fadeChatter (bool shouldChatter) {
		if (shouldChatter) {
		}
	}
	
	//------------------------------------------------------------ multi touch -----------------------------------------------------------
	private void manageGameState () {
		switch (state) {
			case GameState.HighScore:
				overlay = GlobalOverlay.Instance().IsOverOverlay();
				// Double tap: the first lift records its position and starts the timer. A second
				// lift within minTapRadius re-reads the score. A second lift farther away becomes
				// the new first tap and ends this frame's handling early.
				if (Input.GetMouseButtonUp(0) && !overlay) {
					if (!hasClicked) {
						SettingsManager.settings.firstTapPosition = Input.mousePosition;
						hasClicked = true;
						clickTimer = 0;
					}
					else {
						if (Vector2.Distance(SettingsManager.settings.firstTapPosition, Input.mousePosition) > SettingsManager.minTapRadius) {
							SettingsManager.settings.firstTapPosition = Input.mousePosition;
							return;
						}
						else {
							hasClicked = false;
							readHighScore();
						}
					}
				}
				if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return)) {
					readHighScore();
				}
				manageDoubleClick();
				manageRepeat();
				break;
			case GameState.RoundWaitForPull:
				manageRepeat();
				shakeReticule();
				// The order of these checks matters. A release while aiming calls releaseBow,
				// which sets Released before hit starts, so the cancel branch below is skipped. A
				// release during the draw cancels the draw instead.
				if (currentInput == ArcheryPlayerInput.SwipeDown && bowState == BowState.Released) {
					StartCoroutine("pullBow");
				}
				if (currentInput == ArcheryPlayerInput.Released && bowState == BowState.Aiming) {
					releaseBow();
					StartCoroutine("hit");
				}
				// A lift near the screen edge always takes this branch, even while aiming, so it
				// drops the draw without firing a shot.
				if ((currentInput == ArcheryPlayerInput.Released && bowState == BowState.Pulling) || currentInput == ArcheryPlayerInput.LeftBorder) {
					bowState = BowState.Released;
					StopCoroutine("pullBow");
					cancelRelease();
				}
				if (currentInput == ArcheryPlayerInput.Released && bowState != BowState.Released) {
					releaseBow();
				}
				// The reticle moves only while aiming. On every other frame stopMoving resets the
				// shake delay.
				if (bowState == BowState.Aiming) {
					setDirection();
					moveAim();
				}
				else {
					stopMoving();
				}
				// Idle time counts only when there is no input and no narration or info is
				// playing. After idleThreshold seconds, 10 by default, an idle prompt plays and
				// the count starts again.
				if (currentInput == ArcheryPlayerInput.Null && !reader.isPlaying && !InfoManager._instance.isPlaying()) {
					idleTime += Time.deltaTime;
				}
				else {
					idleTime = 0;
				}
				if (idleTime > idleThreshold) {
					playIdle();
					idleTime = 0;
				}
				break;
			// During the welcome the player may draw the bow. What happens after a full draw is
			// decided in pullBow.
			case GameState.WelcomeIntro:
				if (currentInput == ArcheryPlayerInput.SwipeDown && bowState == BowState.Released) {
					StartCoroutine("pullBow");
				}
				if (currentInput == ArcheryPlayerInput.Released && bowState == BowState.Pulling) {
					bowState = BowState.Released;
					StopCoroutine("pullBow");
					cancelRelease();
				}
				break;
		}
	}
	/// <summary>
	/// Input from more than one touch is ignored. Holding the button anywhere outside the overlay
	/// yields SwipeDown on every frame. On non-PC devices, a lift outside the central 90% of the
	/// screen on either axis yields LeftBorder: on a screen 1000 wide, x = 30 gives 0.03, which is
	/// below 0.05. Key checks come last and override the mouse result, with SwipeDown only on the
	/// frame Space or Return is pressed and Released on the frame it is let go.
	/// </summary>
	private void getPlayerInput () {
		currentInput = ArcheryPlayerInput.Null;
		if (Input.touchCount > 1) {
			return;
		}
		previousMousePosition = Input.mousePosition;
		overlay = GlobalOverlay.Instance().IsOverOverlay();
		if (Input.GetMouseButton(0) && !overlay) {
			currentInput = ArcheryPlayerInput.SwipeDown;
		}
		if (Input.GetMouseButtonUp(0)) {
			if (!SettingsManager.settings.isPC) {
				if (previousMousePosition.x / Screen.width > 0.95f || previousMousePosition.x / Screen.width < 0.05f||
				    previousMousePosition.y / Screen.height > 0.95f || previousMousePosition.y / Screen.height < 0.05f) {
					currentInput = ArcheryPlayerInput.LeftBorder;
				}
				else {
					currentInput = ArcheryPlayerInput.Released;
				}
			}
			else {
				currentInput = ArcheryPlayerInput.Released;
			}
		}
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return)) {
			currentInput = ArcheryPlayerInput.SwipeDown;
		}
		if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Return)) {
			currentInput = ArcheryPlayerInput.Released;
		}
	}
	
	/*
	* this method shakes the aiming reticule before firing
	*/
	private void shakeReticule () {
		shakeTimer -= Time.deltaTime;
		if (shakeTimer <= 0) {
			if (curY <= 0) {
				curY = 0.1f;
			}
			curY += curY * shakeMultiplier * Time.deltaTime;
			if (curY >= maxY) {
				curY = maxY;
			}
			aim.anchoredPosition = new Vector2(aim.anchoredPosition.x, Mathf.Sin(-shakeTimer * shakeFrequency) * curY);
		}
	}

//------------------------------------- ui update -----------------------------------------
	private void updateGameText () {
		switch (state) {
			//clear display
			case GameState.Tutorial_Draw_Bow:
				roundText.text = string.Empty;
				break;
			case GameState.WelcomeIntro:
				roundText.text = string.Empty;
				break;
			case GameState.Tutorial_Listen_Target:
				roundText.text = string.Empty;
				break;
			case GameState.Tutorial_Shoot:
				roundText.text = string.Empty;
				break;
			case GameState.FirstTimeIntro:
				roundText.text = string.Empty;
				break;

			//show round number, points needed, and points earned
			case GameState.RoundStart:
				roundText.text = string.Empty + (round + 1);
				updateShotsLeftColor();
				requiredPointText.text = string.Empty + currentScore + "/" + pointsRequirement[round];
				break;
			case GameState.RoundWaitForPull:
				roundText.text = string.Empty + (round + 1);
				updateShotsLeftColor();
				requiredPointText.text = string.Empty + currentScore + "/" + pointsRequirement[round];
				break;
			case GameState.ShotFinish:
				roundText.text = string.Empty + (round + 1);
				updateShotsLeftColor();
				requiredPointText.text = string.Empty + currentScore + "/" + pointsRequirement[round];
				break;
			case GameState.RoundFinish:
				roundText.text = string.Empty + (round + 1);
				updateShotsLeftColor();
				requiredPointText.text = string.Empty + currentScore + "/" + pointsRequirement[round];
				break;
		}
	}
	
	/// <summary>
	/// Icon 2 stays white while at least one shot remains, icon 1 while two remain and icon 0 while
	/// three remain, and spent icons turn grey. For example, with shotsLeft at 1, only icon 2 is
	/// white.
	/// </summary>
	private void updateShotsLeftColor () {
		if (shotsLeft > 0) {
			m_ShotsLeft[2].SetTargetColour(Color.white);
		}
		else {
			m_ShotsLeft[2].SetTargetColour(new Color(55f / 255f, 55f / 255f, 55f / 255f));
		}
		if (shotsLeft > 1) {
			m_ShotsLeft[1].SetTargetColour(Color.white);
		}
		else {
			m_ShotsLeft[1].SetTargetColour(new Color(55f / 255f, 55f / 255f, 55f / 255f));
		}
		if (shotsLeft > 2) {
			m_ShotsLeft[0].SetTargetColour(Color.white);
		}
		else {
			m_ShotsLeft[0].SetTargetColour(new Color(55f / 255f, 55f / 255f, 55f / 255f));
		}
	}

	/// <summary>
	/// Drops a pending first tap once doubleClickThreshold seconds have passed without a second
	/// tap.
	/// </summary>
	private void manageDoubleClick () {
		if (hasClicked) {
			if (clickTimer > doubleClickThreshold) {
				hasClicked = false;
			}
			else {
				clickTimer += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Narration or info playback resets the silence timer. After repeatThreshold seconds of
	/// silence, the instruction is replayed through a component on this object that implements
	/// IRepeater.
	/// </summary>
	private void manageRepeat () {
		if (InfoManager._instance.isPlaying() || reader.isPlaying) {
			repeatTime = 0;
			return;
		}
		if (repeatTime < repeatThreshold) {
			repeatTime += Time.deltaTime;
		}
		else {
			repeatTime = 0;
			GetComponent<IRepeater>().RepeatInstruction();
		}
	}
}
