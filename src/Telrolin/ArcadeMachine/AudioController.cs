/*
 * Plays the game's sound effects through the AudioSource on the same object, which is fetched once
 * when the singleton wakes. Each play method checks AppData's SoundIsOn first and returns silently
 * when sound is off, so callers need no mute handling of their own.
 */
using Telrolin.Game.Utils;
using UnityEngine;

namespace Telrolin.ArcadeMachine
{
    public class AudioController : SingletonInstance<AudioController>
    {
        public AudioClip SoundButtonClick;
        public AudioClip SoundMachineBounce;
        public AudioClip SoundBallBounce;
        public AudioClip SoundDrop;
        private AudioSource _source;

        protected override void PersonalAwake()
        {
            _source = GetComponent<AudioSource>();
        }

        public void PlayMachineBackSound()
        {
            if (!SingletonInstance<AppData>.Instance.SoundIsOn)
                return;

            _source.PlayOneShot(SoundMachineBounce);
        }

        public void PlayBounceSound()
        {
            if (!SingletonInstance<AppData>.Instance.SoundIsOn)
                return;

            _source.PlayOneShot(SoundBallBounce);
        }

        public void PlayDropSound(float v)
        {
            if (!SingletonInstance<AppData>.Instance.SoundIsOn)
                return;

            // v is the volume scale passed to PlayOneShot, where 1 is full volume.
            _source.PlayOneShot(SoundDrop, v);
        }

        public void PlayButtonClick()
        {
            if (!SingletonInstance<AppData>.Instance.SoundIsOn)
                return;

            _source.PlayOneShot(SoundButtonClick);
        }
    }
}
