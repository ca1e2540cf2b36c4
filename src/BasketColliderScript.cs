/*
 * Plays this basket's sound on every collision, louder for harder hits.
 */
using UnityEngine;
using Telrolin.Game.Utils;
using Telrolin.ArcadeMachine;

public class BasketColliderScript : MonoBehaviour {
	
    private AudioSource currentAudioSource;

	// Use this for initialization
	void Start ()
	{
        currentAudioSource = GetComponent<AudioSource>();
	}
	
	void OnCollisionEnter (Collision ball) 
    {
            // For example, a relative speed of 50 plays at 0.5.
            currentAudioSource.volume = SingletonInstance<AppData>.Instance.SoundIsOn ? ball.relativeVelocity.magnitude/ 100 : 0;
            currentAudioSource.Play();
	}
}
