using UnityEngine;

public class SM_SoundManager : MonoBehaviour
{
	public AudioSource[] sources;

	public void setVolume(float volume)
	{
		for(int i = 0; i < sources.Length; i++)
		{
			sources[i].volume = volume;
		}
	}
}
