/*
 * Waits half of splashTime after Start, then loads the scene at build index 1 in the background.
 * The load's completion handler is empty, so the scene switches as soon as Unity finishes loading
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashCanvas : MonoBehaviour {

	public float splashTime;

	private IEnumerator startAfter(float t)
	{
		yield return new WaitForSeconds (t);
		AsyncOperation asyncLoadLevel = SceneManager.LoadSceneAsync(1);
		asyncLoadLevel.completed += delegate {
		};
	}

	// Use this for initialization
	void Start () {
		gameObject.SetActive (true);
		StartCoroutine (startAfter (splashTime/2));
	}
	void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
		Debug.Log("OnSceneLoaded: " + scene.name);
		Debug.Log(mode);
	}

	private IEnumerator DisableInSecs(float secs) {
		yield return new WaitForSeconds(secs);
		gameObject.SetActive (false);
	}
	
}
