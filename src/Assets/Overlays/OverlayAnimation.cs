/*
 * Sets the isSpeaking bool on the animator of one of four overlay buttons, picked by OverlayType,
 * and remembers the last value per type so a repeat call with the same value leaves the animator
 * alone.
 */
using Stores;
using UnityEngine.UI;
using UnityEngine;

public class OverlayAnimation : MonoBehaviour {

    public Animator back;
    public Animator info;
    public Animator visibility;
    public Animator settings;

    /// <summary>
    /// One flag per OverlayType value 0 to 3, all false at start.
    /// </summary>
    private bool[] isSpeaking = new bool[4];

	public void SetActive(OverlayType type, bool newBool)
    {
        if (isSpeaking[((int)type)] == newBool)
            return;

        switch (type)
        {
            case OverlayType.BACK:
                back.SetBool("isSpeaking", newBool);
                break;
            case OverlayType.INFO:
                info.SetBool("isSpeaking", newBool);
                break;
            case OverlayType.VISIBILITY:
                visibility.SetBool("isSpeaking", newBool);
                break;
            case OverlayType.SETTINGS:
                settings.SetBool("isSpeaking", newBool);
                break;
        }

        isSpeaking[((int)type)] = newBool;
    }
}
