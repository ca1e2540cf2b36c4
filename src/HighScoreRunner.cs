using UnityEngine;

/// <summary>
/// Plays the attached animation; flag is unused.
/// </summary>
public class HighScoreRunner : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	public void runAnimation (bool flag) {
		GetComponent<Animation>().Play();
	}

}
