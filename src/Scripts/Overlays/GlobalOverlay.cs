/*
 * Runs the four corner overlay buttons (return, info, visibility, settings): hovering plays a
 * whisper on that corner's source, and a second click within the double-click window or a keyboard
 * shortcut runs the button's action. Each frame it also checks whether the mouse is near a screen
 * edge and, if so, plays a panned and pitched ding and a BorderAnimation. The static helpers act
 * on _Instance, which only a singleton's Awake sets. Start takes its corner and border sources
 * from ThreeDCeption._instance, so that object must exist by then.
 */
using Stores;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

public class GlobalOverlay : MonoBehaviour
{
	/// <summary>
	/// Values double as indexes into buttons, sources, overlayImages, hasClicked and clickTimer, so
	/// those arrays must follow this order.
	/// </summary>
	public enum OverlayNum
	{
		Return,
		Info,
		Vis,
		Settings
	};

	public bool isSingleton;



	public AudioClip overlay_whisper_return;
	public AudioClip overlay_whisper_info;
	public AudioClip overlay_whisper_settings;
	public AudioClip overlay_whisper_vis_off;
	public AudioClip overlay_whisper_vis_on;
	public AudioClip overlay_whisper_vis_general;

	public AudioClip overlay_click_info;
	public AudioClip overlay_click_vis;
	public AudioClip overlay_click_return;
	public AudioClip overlay_click_settings;



	public Sprite visualAidsOn;
	public Sprite visualAidsOff;



	public AudioSource[] sources;
	public AudioClip visualAids_On;
	public AudioClip visualAids_Off;
	public GameObject[] buttons;
	public GameObject BlackScreen;

	protected AudioSource audioSource;

	/// <summary>
	/// hasClicked marks a pending first click per overlay, and clickTimer counts the seconds since
	/// it; Update clears the flag once the timer passes doubleClickThreshold.
	/// </summary>
	protected bool[] hasClicked = new bool[4];
	protected float[] clickTimer = new float[4];
	protected float doubleClickThreshold = 0.5f;

	private Image[] overlayImages = new Image[4];

    public GameObject backButton;

	public GameObject backPulse;

    public GameObject settingsButton;
	public GameObject settingsPulse;

	public GameObject infoPulse;

    public GameObject visualAidsPulse;

    public Animator infoAnimator;

	public bool isInfoEnabled = true;

	public AudioClip edgeBounce;
	public bool mouseBorderFlag = false;

    protected AudioSource dingSource;

	/// <summary>
	/// Set by DisableGlobalOverlay; it blocks only the keyboard shortcuts in Update, not the click
	/// timers or the border sound.
	/// </summary>
	private bool isDisabled = false;
    private Vector3 lastMousePos = new Vector3();
	private float startTime;
	/// <summary>
	/// Side of each square corner hit region in pixels, a fifth of the shorter screen side,
	/// computed once in Start.
	/// </summary>
	private float overlaySize;

	public static GlobalOverlay _Instance;

	protected Vector2 bounceDistTick = new Vector2();
	protected Vector2 lastBounceMousePos = new Vector2();

	public static GlobalOverlay Instance()
	{
		return _Instance;
	}

	void Awake()
	{
		//is a singleton so that the dude is not being destroyed and recreated from level to level
		if(isSingleton)
		{
			// The first singleton persists across scene loads, and any later singleton destroys
			// itself; instances with isSingleton false skip this and never set _Instance.
			if (_Instance == null) {
				DontDestroyOnLoad (gameObject);
				_Instance = this;
				startTime = Time.time;
			} else if (_Instance != this && _Instance.isSingleton == true) {
				Destroy (gameObject);
			}
		}
	}
	void Start () {
		audioSource = GetComponent<AudioSource>();

		// Borrows the border source and gives it the edge clip; DetectMouseEdgeCollision later
		// sets its pan, pitch and position before each play.
		dingSource = ThreeDCeption._instance.borderSource;
		dingSource.clip = edgeBounce;

		SetVisibility ();

		// Replaces any Inspector value with ThreeDCeption's corner sources; this must come before
		// SetVolume, which loops over them.
		sources = ThreeDCeption._instance.CornerSources;

		setOverlaySize();

		// Reads the first four buttons, so buttons needs at least four entries in OverlayNum
		// order.
		for(int i=0; i<overlayImages.Length;i++)
		{
			overlayImages[i] = buttons[i].GetComponent<Image>();
		}

		SetVolume ();
	}

	/// <summary>
	/// Reapplies visibility whenever the object is re-enabled; on the first enable this runs before
	/// Start.
	/// </summary>
	void OnEnable()
	{
		SetVisibility ();
	}
	void Update () {

		//if the player has clicked once, start a timer to determine if they are making another click
		for(int i=0; i< hasClicked.Length; i++)
		{
			if (hasClicked[i] == true) {
				if(clickTimer[i] > doubleClickThreshold)
				{
					hasClicked[i] = false;
				}
				else
				{
					clickTimer[i] += Time.deltaTime;
				}
			}
		}

		// Runs before the isDisabled check, so the border ding still works while the overlay is
		// disabled.
		if (SettingsManager.settings.borderSoundOn) {
			DetectMouseEdgeCollision ();
		}

        // Stored before the isDisabled check, so IsOverOverlay stays current even while disabled.
        lastMousePos = Input.mousePosition;

		if (isDisabled)
			return;

		// Shortcuts go through OnDoubleClick, so a key press acts at once like a double-click;
		// Escape/Backspace and S work only while their button is shown, and each branch returns,
		// so at most one shortcut acts per frame.
		if ((Input.GetKeyDown(KeyCode.Escape)|| Input.GetKeyDown(KeyCode.Backspace)) && backButton.activeSelf)
		{
			OnDoubleClick((int)OverlayNum.Return);
			return;
		}

		if (Input.GetKeyDown (KeyCode.S) && settingsButton.activeSelf) {
			OnDoubleClick ((int)OverlayNum.Settings);
			return;
		}

		if (Input.GetKeyDown (KeyCode.V)) {
			OnDoubleClick ((int)OverlayNum.Vis);
			return;
		}

		if (Input.GetKeyDown (KeyCode.I)) {
			OnDoubleClick ((int)OverlayNum.Info);
			return;
		}
	}

    protected virtual void DetectMouseEdgeCollision()
	{

		// Pixel distances from each screen edge; the mouse counts as at the border when any of
		// them is under 20.
		float left = Input.mousePosition.x;
		float right = Screen.width - Input.mousePosition.x;
		float up = Screen.height - Input.mousePosition.y;
        float down = Input.mousePosition.y;

		bounceDistTick.x += Mathf.Abs (left - lastBounceMousePos.x) * Time.deltaTime;
		bounceDistTick.y += Mathf.Abs (down - lastBounceMousePos.y) * Time.deltaTime;

		int boundry = 20;

		if(Mathf.Abs(left) < boundry || Mathf.Abs(right) < boundry || Mathf.Abs(up) < boundry || Mathf.Abs(down) < boundry)
		{
			// Maps x from 0..width to a pan of -1..1 and y to a pitch of 1..2; e.g. the mouse at
			// (0, height/2) gives pan -1 and pitch 1.5.
			float pan = (Input.mousePosition.x / Screen.width); //xpos is between 0 and 1
			float pitch = (Input.mousePosition.y / Screen.height);
			pan = (pan * 2) - 1;
			pitch += 1;

			// The flag makes the ding fire once on entering the border band: it stays set while
			// the mouse stays there and clears on leaving. The ding is placed around the camera,
			// within 8.9 units sideways and 5 units vertically, at z -8.
			if (!mouseBorderFlag && Camera.main != null) {
				float xPos = Camera.main.transform.position.x + Mathf.Lerp(-8.9f,8.9f,pan);
				float yPos = Camera.main.transform.position.y + Mathf.Lerp(-5f,5f,Input.mousePosition.y/Screen.height);
				Vector3 pos = new Vector3(xPos,yPos,-8.0f);


	            dingSource.panStereo = pan;
				dingSource.gameObject.transform.position = pos;
	            dingSource.pitch = pitch;
	            dingSource.Play();

				BorderAnimation.Play(pan,pitch);
			}

			mouseBorderFlag = true;
			lastBounceMousePos = new Vector2(left,down);

		}
		else
		{
			mouseBorderFlag = false;
		}
	}

	/// <summary>
	/// True when the last mouse position is inside any of the four corner squares of side
	/// overlaySize.
	/// </summary>
	public bool IsOverOverlay()
	{
		if (Screen.width > Screen.height) {
			return (lastMousePos.x < overlaySize && lastMousePos.y < overlaySize) || (lastMousePos.x < overlaySize && lastMousePos.y > Screen.height - overlaySize) || (lastMousePos.x > Screen.width - overlaySize && lastMousePos.y < overlaySize) || (lastMousePos.x > Screen.width - overlaySize && lastMousePos.y > Screen.height - overlaySize);
		} else {
			return (lastMousePos.x < overlaySize && lastMousePos.y < overlaySize) || (lastMousePos.x < overlaySize && lastMousePos.y > Screen.height - overlaySize) || (lastMousePos.x > Screen.width - overlaySize && lastMousePos.y < overlaySize) || (lastMousePos.x > Screen.width - overlaySize && lastMousePos.y > Screen.height - overlaySize);
		}
	}

	private void setOverlaySize()
	{
		if (Screen.height > Screen.width) {
			overlaySize = Screen.width * 0.2f;
		} else {
			overlaySize = Screen.height * 0.2f;
		}
	}

	public void OnHover(int whichOverlay)
	{
		if (Input.touchCount > 1) {
			return;
		}

		// Hovers in the first 0.05 s after a level load are ignored, as are all hovers during
		// multi-touch.
		if (Time.timeSinceLevelLoad < 0.05f)
			return;

		OverlayNum overlay = (OverlayNum)whichOverlay;

		switch (overlay) 
		{
			case OverlayNum.Return:
				sources[whichOverlay].clip = overlay_whisper_return;
				break;
			case OverlayNum.Info:
				sources[whichOverlay].clip = overlay_whisper_info;
				break;
			case OverlayNum.Vis:
				sources[whichOverlay].clip = overlay_whisper_vis_general; 
				break;
			case OverlayNum.Settings:
				sources[whichOverlay].clip = overlay_whisper_settings;
				break;
			default:
				break;
		}

		// The whisper starts 0.2 s later; a double-click on return or info, or running Settings,
		// stops it.
		sources[whichOverlay].PlayDelayed(0.2f);
	}

	public void OnClick(int whichOverlay)
	{
		if (Input.touchCount > 1) {
			return;
		}

		// A first click arms the pending flag and resets its timer; a second click while it is
		// still pending runs the action.
		if (hasClicked [whichOverlay]) {
			OnDoubleClick (whichOverlay);

		} else {
			//if the player hasnt double clicked yet
			hasClicked[whichOverlay] = true;
			clickTimer[whichOverlay] = 0.0f;
		}
	}

	/// <summary>
	/// Runs the overlay's action and plays its click sound on audioSource, panned toward that
	/// button's side; info does nothing while disabled, and the pending click is cleared in every
	/// case.
	/// </summary>
	public virtual void OnDoubleClick(int whichOverlay)
	{
        OverlayNum overlay = (OverlayNum)whichOverlay;


		switch (overlay) 
		{
			case OverlayNum.Return:
				Back ();
				sources[whichOverlay].Stop();
				
				audioSource.clip = overlay_click_return;
				audioSource.panStereo = -1;
				audioSource.Play();
				break;
			case OverlayNum.Info:
				
				if(isInfoEnabled)
				{
					sources [whichOverlay].Stop ();

					audioSource.clip = overlay_click_info;	
					audioSource.panStereo = 1;
					audioSource.Play();
					Info ();
				}
				break;
			case OverlayNum.Vis:
				
				audioSource.clip = overlay_click_vis;
				audioSource.panStereo = 0;
				audioSource.Play();

				ToggleVisualAids ();
				break;
			case OverlayNum.Settings:
				Settings ();
				break;
			default:
				break;
		}


		hasClicked [whichOverlay] = false;
	}

	public void ToggleVisualAids()
	{
		// Turning visual aids on during a game also clears visibleBonusFlag, after
		// VisibleBonusManager has updated the bonus.
		SettingsManager.settings.visible = !SettingsManager.settings.visible;
		VisibleBonusManager.ManageBonus();

		if(ScreenManager.Instance().inGame && SettingsManager.settings.visible == true)
		{
			SettingsManager.settings.visibleBonusFlag = false;
		}

		if (SettingsManager.settings.visible) {
			sources[(int)OverlayNum.Vis].clip = visualAids_On;
			overlayImages[(int)OverlayNum.Vis].sprite = visualAidsOn;
			BlackScreen.SetActive(false);
		} else {
			sources[(int)OverlayNum.Vis].clip = visualAids_Off;
			overlayImages[(int)OverlayNum.Vis].sprite = visualAidsOff;
			BlackScreen.SetActive(true);
		}
		sources[(int)OverlayNum.Vis].Play ();

		audioSource.clip = overlay_click_vis;
		audioSource.panStereo = 0;
		audioSource.Play();

	}

	/// <summary>
	/// These static helpers dereference _Instance, so they need a singleton that has already woken.
	/// </summary>
	public static void EnableBackButton()
	{
		_Instance.backButton.SetActive(true);
		_Instance.backPulse.SetActive(true);
	}
	public static void DisableBackButton()
	{
		_Instance.backButton.SetActive(false);
		_Instance.backPulse.SetActive(false);
	}

	public static void EnableSettingsButton()
	{
		_Instance.settingsButton.SetActive (true);
		_Instance.settingsPulse.SetActive (true);
	}
	public static void DisableSettingsButton()
	{
		_Instance.settingsButton.SetActive (false);
		_Instance.settingsPulse.SetActive (false);
	}

	/// <summary>
	/// Click sounds and the border ding use the SFX volume, and the corner whispers use the VOICE
	/// volume.
	/// </summary>
	public static void SetVolume()
	{
		_Instance.audioSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
		_Instance.dingSource.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);

		for (int i = 0; i < _Instance.sources.Length; i++) {
			_Instance.sources[i].volume = SettingsManager.settings.getVolume (SettingsManager.VolumeType.VOICE);
		}
	}

	/// <summary>
	/// A Labyrinth or slot machine on the GameManager-tagged object gets to handle back first; when
	/// a slot machine is present and not paused, only its high score is checked and
	/// ScreenManager.Back is skipped.
	/// </summary>
	public void Back()
	{
		SettingsManager.settings.isSettingsScreen = false;
		GameObject game = GameObject.FindWithTag("GameManager");
		Labyrinth labyrinth = game != null ? game.GetComponent<Labyrinth>() : null;
		SM_GameManager slotMachine = game != null ? game.GetComponent<SM_GameManager>() : null;
		if (labyrinth != null)
			labyrinth.Back();
		//the slot machine says a new high score, then leaves by itself unless it is paused
		if (slotMachine != null) {
			slotMachine.CheckHighScore();
			if (!PauseManager._instance.isPaused)
				return;
		}
		ScreenManager.Back ();
	}

	public void Info()
	{
		InfoManager.ReadInfo();
	}

	public void Settings()
	{
		// Once the settings screen is already open, a repeat press only stops the whisper. In a
		// game it toggles pause instead of loading the SettingsMenu screen.
		sources[(int)OverlayNum.Settings].Stop();
		if(SettingsManager.settings.isSettingsScreen)
		{
			return;
		}
		SettingsManager.settings.isSettingsScreen = true;
		if(ScreenManager.Instance().inGame)
		{
			PauseManager.TogglePause();
		}
		else
		{
			ScreenManager.LoadScreen("SettingsMenu", true);
		}
		audioSource.clip = overlay_click_settings;
		audioSource.panStereo = 1;
		audioSource.Play();
	}

	/// <summary>
	/// Showing or hiding info sets the button, the isInfoEnabled flag used by OnDoubleClick, and
	/// its pulse together.
	/// </summary>
	public static void EnableInfo()
	{
		_Instance.buttons[(int)OverlayNum.Info].SetActive (true);
		_Instance.isInfoEnabled = true;
		_Instance.infoPulse.SetActive(true);
	}

	public static void DisableInfo()
	{
		_Instance.buttons[(int)OverlayNum.Info].SetActive (false);
		_Instance.isInfoEnabled = false;
		_Instance.infoPulse.SetActive (false);
	}

	public void SetVisibility()
	{
		if(SettingsManager.settings.visible)
		{
			BlackScreen.SetActive(false);
			buttons[(int)OverlayNum.Vis].GetComponent<Image>().sprite = visualAidsOn;
		}else{
			BlackScreen.SetActive(true);
			buttons[(int)OverlayNum.Vis].GetComponent<Image>().sprite = visualAidsOff;
		}
	}

	/// <summary>
	/// Shows all buttons and the four pulses and re-enables the shortcuts; DisableGlobalOverlay
	/// reverses this and also stops any info being read.
	/// </summary>
	public static void EnableGlobalOverlay()
	{
		for(int i =0; i< _Instance.buttons.Length; i++)
		{
			_Instance.buttons[i].SetActive(true);
		}
		_Instance.isInfoEnabled = true;
		_Instance.backPulse.SetActive (true);
		_Instance.infoPulse.SetActive (true);
		_Instance.settingsPulse.SetActive (true);
		_Instance.visualAidsPulse.SetActive (true);
		_Instance.isDisabled = false;
	}

	public static void DisableGlobalOverlay()
	{
		_Instance.isDisabled = true;


		for(int i =0; i< _Instance.buttons.Length; i++)
		{
			_Instance.buttons[i].SetActive(false);
		}
		_Instance.isInfoEnabled = false;
		_Instance.backPulse.SetActive (false);
		_Instance.infoPulse.SetActive (false);
		_Instance.settingsPulse.SetActive (false);
		_Instance.visualAidsPulse.SetActive (false);

		InfoManager.StopReading ();
	}

	/// <summary>
	/// Needs overlayImages, which Start fills; while ignored, pointer hits pass through the four
	/// overlay images.
	/// </summary>
	public static void IgnoreRayCast(bool shouldIgnore)
	{
		for(int i=0; i<_Instance.overlayImages.Length; i++)
		{
			_Instance.overlayImages[i].raycastTarget = !shouldIgnore;
		}
	}
		
}
