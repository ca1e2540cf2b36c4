/*
 * Keeps one persistent audio player for the click and cash sounds. The first instance to wake
 * caches its AudioSource, registers itself as Instance and survives scene loads, while any later
 * copy destroys its own GameObject. Sounds play through PlayOneShot, so overlapping clicks do not
 * cut each other off.
 */
using UnityEngine;
using Telrolin.Game.Utils;

namespace BasketBall
{
    public class AudioControllerOld : MonoBehaviour
    {
        private static AudioControllerOld instance;
        public AudioClip soundClick, soundCash;
        public static AudioControllerOld Instance
        {
            get
            {
                return instance;
            }
        }

        public AudioSource AudioSource { get; set; }

        void Awake()
        {
            if (instance == null)
            {
                this.AudioSource = GetComponent<AudioSource>();
                instance = GetComponent<AudioControllerOld>();
                DontDestroyOnLoad(this.gameObject);

            }
            else
            {
                Destroy(gameObject);
            }

        }


        public void PlayClick()
        {
            this.AudioSource.PlayOneShot(soundClick);
        }

        public void PlayCashSound()
        {
            this.AudioSource.PlayOneShot(soundCash);
        }

    }
}
