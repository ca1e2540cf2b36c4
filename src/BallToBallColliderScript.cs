/*
 * Plays a click when another ball hits this object, scaled by impact speed.
 */
using UnityEngine;
using Telrolin.Game.Utils;
using Telrolin.ArcadeMachine;

public class BallToBallColliderScript : MonoBehaviour {

    private AudioSource currentAudioSource;

    private float sound;
	// Use this for initialization
	void Start () {
        currentAudioSource = GetComponent<AudioSource>();
        sound = SingletonInstance<AppData>.Instance.SoundIsOn ? 1 : 0;

        currentAudioSource.volume = sound;
	}

	void OnCollisionEnter (Collision ball) {
        if (ball.gameObject.name == "ball")
        {
            // Volume is the smaller of the sound setting and speed/100; for example, sound on at
            // speed 30 gives 0.3, and sound off always gives 0.
            currentAudioSource.volume = sound < ball.rigidbody.velocity.magnitude / 100 ? sound : ball.rigidbody.velocity.magnitude/100;
            currentAudioSource.Play();
        }
	}
}
