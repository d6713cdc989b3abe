/*
 * Eases the colour of the Image on the same object towards a target colour once SetTargetColour
 * has started a change, while SetColour jumps to a colour at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmoothColourChange : MonoBehaviour {

	public float speed = 5f;

	private Color targetColour;
	private bool isChanging = false;

	void Update () {
		if (!isChanging)
			return;

		Image image = GetComponent<Image>();
		Color colour = image.color;
		// The clamp stops a long frame from overshooting. With speed 5 and a 0.02 s frame, each
		// channel moves a tenth of the remaining way, and a frame of 0.2 s or more lands on the
		// target. isChanging is never cleared, so Update keeps easing after the target is reached.
		float step = Mathf.Clamp(Time.deltaTime * speed, 0f, 1f);
		image.color = new Color(Mathf.Lerp(colour.r, targetColour.r, step), Mathf.Lerp(colour.g, targetColour.g, step), Mathf.Lerp(colour.b, targetColour.b, step), Mathf.Lerp(colour.a, targetColour.a, step));
	}

	public void SetColour (Color colour) {
		GetComponent<Image>().color = colour;
		targetColour = colour;
	}

	public void SetTargetColour (Color colour) {
		targetColour = colour;
		isChanging = true;
	}
}
