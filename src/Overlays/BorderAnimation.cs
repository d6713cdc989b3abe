/*
 * Keeps one border marker that survives scene loads; Play moves it to a screen edge or the mouse
 * position, based on pan and pitch, and fires its Play trigger.
 */
using UnityEngine;

public class BorderAnimation : MonoBehaviour
{
	private Animator anim;
	public GameObject parentCanvas;

	public static BorderAnimation _instance;

	void Awake()
	{
		if (_instance == null) {
			DontDestroyOnLoad (parentCanvas);
			_instance = this;

			anim = GetComponent<Animator> ();
		} else {
			Destroy (gameObject);
		}
	}

	public static void Play(float pan, float pitch)
	{
		float xPos;
		if(pan < -0.9f)
		{
			xPos = 0;
		}
		else if(pan > 0.9f)
		{
			xPos =  Screen.width;
		}
		else
		{
			xPos = Input.mousePosition.x;
		}

		//need to make sure that its enough of a difference to trigger the animation
		pitch = pitch-1;
		float yPos;
		// Pitch arrives in 1..2 from the border check, so after subtracting 1 it runs from 0 at
		// the bottom to 1 at the top; e.g. 1.05 becomes 0.05, below 0.1, so yPos is 0.
		if(pitch < 0.1f)
		{
			yPos =0;
		}
		else if(pitch > 0.9f)
		{
			yPos = Screen.height;
		}
		else
		{
			yPos = Input.mousePosition.y;
		}

		_instance.transform.position = new Vector2 (xPos,yPos);
		_instance.anim.SetTrigger ("Play");
	}
}
