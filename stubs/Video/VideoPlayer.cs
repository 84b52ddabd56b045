// Stand-in for UnityEngine.Video: a player that plays its clip for the clip's length in game time
// (UnityEngine.Time) and then raises loopPointReached.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        /// <summary>Length in seconds.</summary>
        public double length { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public VideoClip clip;

        public event EventHandler loopPointReached;

        public bool isPlaying { get; private set; }
        /// <summary>Seconds played of the clip.</summary>
        public double time { get; private set; }

        /// <summary>Plays, or resumes after Pause; without a clip nothing plays.</summary>
        public void Play() { isPlaying = clip != null; }

        public void Pause() { isPlaying = false; }

        private void Update()
        {
            if (!isPlaying)
                return;
            time += Time.deltaTime;
            if (time >= clip.length)
            {
                time = 0;
                isPlaying = false;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
