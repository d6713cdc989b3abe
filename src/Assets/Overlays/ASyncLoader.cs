/*
 * Starts an additive async load of sceneToLoad as soon as the component wakes and instantiates
 * every prefab in objectToLoad; the loadGame coroutine waits on that operation, then sets
 * allowSceneActivation.
 */
using Stores;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

using UnityEngine.SceneManagement;

public class ASyncLoader : MonoBehaviour
{
	public GameObject[] objectToLoad;
	public string sceneToLoad;

	private AsyncOperation loader;

	void Awake ()
	{
		//starts loading
		loader = SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);

		for (int i = 0; i < objectToLoad.Length; i++) {
			Instantiate (objectToLoad [i]);
		}
	}

	IEnumerator loadGame()
	{
		yield return loader;

		//activates it
		loader.allowSceneActivation = true;
	}
}
