/*
 * Keeps a border source and four corner AudioSources on one object that survives scene loads. Any
 * later copy destroys itself, and the first stays as _instance.
 */
using UnityEngine;

public class ThreeDCeption : MonoBehaviour
{
	public static ThreeDCeption _instance;

	public AudioSource borderSource;
	public AudioSource[] CornerSources = new AudioSource[4];

	void Awake()
	{
		if (_instance == null) {
			DontDestroyOnLoad (gameObject);
			_instance = this;
		} else if (_instance != this) {
			Destroy (gameObject);
		}
	}
}
