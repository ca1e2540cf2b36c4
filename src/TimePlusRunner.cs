/*
 * Plays the default clip of the attached Animation component; runAnimation does not use its flag.
 */
using UnityEngine;
using UnityEngine.UI;


public class TimePlusRunner : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
		
		public void runAnimation (bool flag) {
		GetComponent<Animation>().Play();
		}
		
	
}
