/*
 * Plays this object's sound on each collision, louder for faster impacts and silent while the
 * app's sound setting is off.
 */
using Telrolin.ArcadeMachine;
using Telrolin.Game.Utils;
using UnityEngine;

public class MachineBehindColliderScript : MonoBehaviour
{
    private AudioSource currentAudioSource;

    private void Start()
    {
        currentAudioSource = GetComponent<AudioSource>();
    }

    void OnCollisionEnter(Collision ball)
    {
        // Impact speed divided by 20 sets the volume, so a speed of 10 gives 0.5.
        currentAudioSource.volume = SingletonInstance<AppData>.Instance.SoundIsOn ? ball.relativeVelocity.magnitude / 20 : 0f;
        currentAudioSource.Play();
    }
}
