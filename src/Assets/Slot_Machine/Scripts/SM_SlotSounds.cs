using UnityEngine;

public class SM_SlotSounds : MonoBehaviour
{
	public AudioClip spin_sound;
	public AudioClip A;
	public AudioClip B;
	public AudioClip C;
	public AudioClip D;
	public AudioClip E;
	public AudioClip stopSoundLeft;
	public AudioClip stopSoundRight;
	public AudioClip[] winSounds;
}
