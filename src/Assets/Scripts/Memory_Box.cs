/*
 * Drives a single card in the Memory grid: it turns pointer input into open and hover requests to
 * MemoryGameManager and shows its state through colour. A box starts black and fades toward white.
 * OpenBox turns it red and CloseBox turns it white again. Deactivate turns it black and makes
 * every later handler and call do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class Memory_Box : MonoBehaviour,IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public MemoryGameManager manager;
    public MemoryGameManager.Animal animalStored;
	private Image image;

	public int col;
    public int row;

    public int id;
	
    private bool isOpen;

	/// <summary>
	/// For example, a tap at 0.0s followed by one at 0.3s opens the box. With 0.6s between them,
	/// Update has already reset tapCount, so the second tap only counts as 1.
	/// </summary>
	private float doubleTapThreshold = 0.5f; // in seconds
   
    private int tapCount;
    private float tapTimer;
	
	private Vector3 previousPosition;
	private Vector3 currentPosition;
	
	private bool m_Deactivated;

	private float timeToPlay;


    void Awake()
    {
        image = GetComponent<Image>();

		GetComponent<SmoothColourChange>().SetColour(Color.black);
		GetComponent<SmoothColourChange>().SetTargetColour(Color.white);
    }
	

	/// <summary>
	/// Once deactivated, the timers stop updating.
	/// </summary>
	void Update(){
		if(m_Deactivated) return;
		
		//count time between tapping
		tapTimer += Time.deltaTime;

		// ensure taps are reset to zero when tapping stops
		if(tapTimer > doubleTapThreshold)
		tapCount = 0;


		if(timeToPlay>0){
			timeToPlay -= Time.deltaTime;
		}

	}
	
	
	public void OnPointerClick(PointerEventData eventData)
    {
		if (Input.touchCount > 1) return;
		
		if(m_Deactivated)return;

		if(PauseManager._instance.isPaused) return;

		// On PC a single click opens a closed box, while on touch devices two taps are needed. A
		// box that is already open sends no request.
		if(SettingsManager.settings.isPC){
			if(!isOpen)manager.OpenBox(col, animalStored, id, row);
		}else{
		    tapTimer = 0;
		    tapCount ++;
		    
		    // if the user has tapped on the object twice (has double-clicked it) then report it
		    if (tapCount >= 2 && !isOpen) {
				manager.OpenBox(col, animalStored, id, row);
				tapCount = 0;
		    }
		}
    }
	
	
	public void OnPointerEnter(PointerEventData eventData){
		if (Input.touchCount > 1) return;
		
		if(m_Deactivated)return;
		
		if(PauseManager._instance.isPaused) return;
		
		if(SettingsManager.settings.isPC){
			currentPosition = eventData.position;
			manager.HoverBox(col,row);
		}else {
			// On touch devices, hover is reported only while the primary button or touch is held,
			// as when a finger drags across the grid.
			if(Input.GetMouseButton(0)){
				currentPosition = eventData.position;
				manager.HoverBox(col,row);
			}
		}
		
		
	}
	
	public void OnPointerExit(PointerEventData eventData){
		if (Input.touchCount > 1) return;
	}

    public void OpenBox()
    {
		if(m_Deactivated)return;

		isOpen = true;
		// The open colour is RGB (210, 20, 20) out of 255, a red.
		GetComponent<SmoothColourChange>().SetTargetColour(new Color(210.0f/255.0f, 20.0f/255.0f, 20.0f/255.0f));

    }

    public void CloseBox()
    {
		if(m_Deactivated)return;

		isOpen = false;
		GetComponent<SmoothColourChange>().SetTargetColour(Color.white);

    }
	
	
	public void Deactivate(){
		GetComponent<SmoothColourChange>().SetTargetColour(Color.black);
		m_Deactivated = true;
	}
}
