using Stores;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// One source per SOURCE_QUEUE value, taken from this object's AudioSource components in order,
	/// so it needs at least four.
	/// </summary>
	private AudioSource[] audioSources = new AudioSource[4];

	private static AudioManager _Instance;


	public GameObject fadeObject;


	/// <summary>
	/// The three queues stay in step: each enqueue adds a clip, pan and pitch, and Update dequeues
	/// all three together.
	/// </summary>
	private static Queue[] audioClipQueues = new Queue[4];
	private static Queue[] stereoPanQueue = new Queue[4];
	private static Queue[] pitchQueue = new Queue[4];


	public static AudioManager Instance()
	{
		return _Instance;
	}

	void Awake()
	{
		//if there isnt an existing instance of the manager set this one to it
		if (_Instance != null && _Instance != this) {
			Destroy(gameObject);
			return;
		}

		_Instance = this;

		DontDestroyOnLoad (gameObject);

		for (int i = 0; i < 4; i++) {
			audioClipQueues [i] = new Queue ();
			stereoPanQueue[i] = new Queue();
			pitchQueue[i] = new Queue();
		}
	}

    /// <summary>
    /// Takes a clip, the audio source you want to play it on, and the bool of whether or not in wants to check if the desired source is playing.
    /// </summary>
    /// <param name="queue"></param>
    /// <param name="clip"></param>
    /// <param name="onlyIfNotPlaying"></param>
	public static void EnqueueAudioClip(SOURCE_QUEUE queue, AudioClip clip, bool onlyIfNotPlaying)
	{
		EnqueueAudioClip (queue, clip, onlyIfNotPlaying, 0.0f, 1.0f);
	}

	public static void EnqueueAudioClip(SOURCE_QUEUE queue, AudioClip clip, bool onlyIfNotPlaying, float stereoPan)
	{
		EnqueueAudioClip (queue, clip, onlyIfNotPlaying, stereoPan,1.0f);
	}

	/// <summary>
	/// Applies to the source directly and lasts only until the next queued clip starts with its own
	/// pan and pitch.
	/// </summary>
	public static void SetQueuePitch(SOURCE_QUEUE queue, float pitch)
	{
		_Instance.audioSources [(int)queue].pitch = pitch;
	}
	public static void SetQueuePan(SOURCE_QUEUE queue, float pan)
	{
		_Instance.audioSources [(int)queue].panStereo = pan;
	}

	public static void EnqueueAudioClip(SOURCE_QUEUE queue, AudioClip clip, bool onlyIfNotPlaying, float stereoPan, float pitch)
	{
		//if the only if not playing b is true - and the raget soruce clip is playing dont re que
		if (onlyIfNotPlaying && _Instance.audioSources [(int)queue].isPlaying)
			return;

		audioClipQueues [(int)queue].Enqueue (clip);
		//will store a value for the stereo pan of the current audio clip
		stereoPanQueue [(int)queue].Enqueue (stereoPan);
		pitchQueue [(int)queue].Enqueue (pitch);
	}

	public static bool QueueIsPlaying(SOURCE_QUEUE queue)
	{
		// Counts as playing while clips wait, even on a frame where the source is idle between
		// clips.
		return audioClipQueues [(int)queue].Count != 0 || _Instance.audioSources [(int)queue].isPlaying;
	}
	
	public static void StopPlaying(SOURCE_QUEUE queue)
	{
		if (_Instance.audioSources [(int)queue].isPlaying)
			_Instance.audioSources [(int)queue].Stop ();
	}

	public static void WipeQueue(SOURCE_QUEUE queue)
	{
		if (_Instance.audioSources [(int)queue] == null) {
			Debug.Log(queue.ToString());
		}
		if (_Instance.audioSources [(int)queue].isPlaying)
			_Instance.audioSources [(int)queue].Stop ();

		// Clip, pan and pitch queues are emptied together so they stay aligned.
		_Instance.audioSources [(int)queue].clip = null;
		audioClipQueues [(int)queue].Clear ();
		stereoPanQueue [(int)queue].Clear ();
		pitchQueue[(int)queue].Clear();
	}

	void Start ()
	{

		for (int i = 0; i < audioSources.Length; i++) {
			audioSources [i] = GetComponents<AudioSource> () [i];
		}
		// Runs after the loop because UpdateVolume reads the filled array through _Instance.
		UpdateVolume ();
	}

	void Update ()
	{
		// An idle source takes the next clip, so clips play back to back, at most one new start
		// per source per frame.
		for (int i = 0; i < 4; i++) {
			if (audioSources [i].isPlaying == false && audioClipQueues[i].Count > 0) {
				audioSources [i].clip = audioClipQueues [i].Dequeue () as AudioClip;
				audioSources [i].panStereo = (float)stereoPanQueue [i].Dequeue ();
				audioSources [i].pitch = (float)pitchQueue [i].Dequeue ();
				audioSources [i].Play ();
			}
		}
	}

    public static void UpdateVolume()
    {
        // Only VOICE and SFX get volumes here; other sources keep theirs.
        _Instance.audioSources[(int)SOURCE_QUEUE.VOICE].volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.VOICE);
        _Instance.audioSources[(int)SOURCE_QUEUE.SFX].volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
    }
    public static void UpdateVolume(SOURCE_QUEUE audioType, int newVolume)
    {
        if ((int) audioType < _Instance.audioSources.Length) 
        {
            // newVolume is on a ten-step scale: 7 gives 0.7. Indexes past the array are ignored.
            _Instance.audioSources[(int)audioType].volume = newVolume * 0.1f;
        }
    }
}
