/*
 * Only holds the game's clips, set in the inspector, and has no behaviour.
 */
using UnityEngine;

public class HuntSoundManager : MonoBehaviour {

    public AudioClip[] gameAudioClips;
}
