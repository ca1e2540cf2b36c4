// Stand-in for UnityEngine.Video.VideoPlayer, the engine's video player. Nothing is shown: Play
// marks it playing, raises started and records the video ("video").
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler started;

        public string url;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            EngineHost.Record("video", $"{name} plays {url}");
            started?.Invoke(this);
        }

        public void Stop() => isPlaying = false;
    }
}
