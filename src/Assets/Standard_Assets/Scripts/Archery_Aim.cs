/*
 * Shows or hides the Image on the same object by toggling its enabled flag, and Awake must have
 * run before either call.
 */
using UnityEngine;
using UnityEngine.UI;

public class Archery_Aim : MonoBehaviour {

	private Image image;

	void Awake () {
		image = GetComponent<Image>();
	}

	public void showSprite () {
		image.enabled = true;
	}

	public void hideSprite () {
		image.enabled = false;
	}
}
