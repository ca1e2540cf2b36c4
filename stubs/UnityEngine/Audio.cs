// Stand-in for the Unity engine's audio: AudioSource, AudioClip and AudioListener. No sound is
// made; a source keeps what it last played, and each play is recorded ("sound").
namespace UnityEngine
{
    /// <summary>A sound asset; only its name matters here.</summary>
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float _volume = 1f;
        public bool loop;

        /// <summary>Kept between 0 and 1, as the engine does.</summary>
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }

        /// <summary>For the host: the clip this source last played (Play or PlayOneShot), and at what volume.</summary>
        public AudioClip LastPlayed;
        public float LastVolume;

        public void Play() => Played(clip, volume);

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale) => Played(clip, volume * volumeScale);

        void Played(AudioClip c, float v)
        {
            LastPlayed = c;
            LastVolume = v;
            EngineHost.Record("sound", $"{name} plays {(c != null ? c.name : "nothing")} at volume {v:0.##}");
        }
    }

    public class AudioListener : Behaviour
    {
        /// <summary>The volume of everything heard (0 to 1).</summary>
        public static float volume = 1f;

        static void HostReset() => volume = 1f;
    }
}
