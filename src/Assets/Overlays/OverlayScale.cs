/*
 * Resizes the overlay buttons and their pulse images once at Start so each button is a fifth of
 * the shorter screen side, with the reference resolution set to the current screen so canvas units
 * match pixels.
 */
using Stores;
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(CanvasScaler))]
public class OverlayScale : MonoBehaviour {

	private CanvasScaler canvasScaler;

	public RectTransform[] overlayButtons;
	public RectTransform[] pulses;

	private float pulseRatio = 0.64166665f;

	// Use this for initialization
	void Start () {
		canvasScaler = GetComponent<CanvasScaler> ();

		scaleObject ();
	}
	
	private void scaleObject(){
		canvasScaler.referenceResolution = new Vector2 (Screen.width, Screen.height);
		float size;
		if (Screen.width < Screen.height) {
			canvasScaler.matchWidthOrHeight = 0.0f;
			size = 0.2f * Screen.width;
		} else {
			size = 0.2f * Screen.height;
			canvasScaler.matchWidthOrHeight = 1;
		}
		float scale = size/overlayButtons[0].sizeDelta.x;

		for (int i = 0; i < overlayButtons.Length; i++) {
			overlayButtons [i].sizeDelta = new Vector2 (size, size);
		}

		for (int i = 0; i < pulses.Length; i++) {
			float ogSize = pulses [i].sizeDelta.x;
			// Pulses become pulseRatio of the button size, and their positions scale by the same
			// factor as their size; e.g. a 1920x1080 screen gives size 216 and pulse 138.6, so a
			// 100-wide pulse at (50, 50) moves to about (69.3, 69.3).
			pulses [i].sizeDelta = new Vector2 (size * pulseRatio, size * pulseRatio);

			float pulseScale = size * pulseRatio / ogSize;
			pulses [i].anchoredPosition = new Vector2 (pulseScale * pulses [i].anchoredPosition.x, pulseScale * pulses [i].anchoredPosition.y);
		}
	}
}
