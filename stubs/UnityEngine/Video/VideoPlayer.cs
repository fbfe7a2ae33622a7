// Part of the Unity engine stand-in: VideoPlayer. The clip is host data: its frame count and frame
// rate are the [SerializeField] fields m_FrameCount and m_FrameRate (set them with Host.Set); the
// target texture is m_TargetTexture. No picture is decoded; the frame index follows time.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event EventHandler started;

        [SerializeField] ulong m_FrameCount = 0;
        [SerializeField] float m_FrameRate = 30f;
        [SerializeField] bool m_Looping;
        [SerializeField] RenderTexture m_TargetTexture = null;
        bool m_Preparing, m_Prepared, m_Playing, m_StartPending;
        double m_Time;
        long m_Frame = -1;
        Texture m_Texture;

        public bool isLooping
        {
            get => m_Looping;
            set => m_Looping = value;
        }

        public bool isPlaying => m_Playing;
        public long frame => m_Frame;
        public ulong frameCount => m_FrameCount;
        public RenderTexture targetTexture => m_TargetTexture;

        // The picture: null until the first frame, then the target texture (or one of its own).
        public Texture texture => m_Texture;

        // prepareCompleted follows on the next frame.
        public void Prepare()
        {
            if (!m_Prepared) m_Preparing = true;
        }

        public void Play()
        {
            if (m_Playing) return;
            m_Playing = m_StartPending = true;
        }

        public void Pause() => m_Playing = false;

        internal override void HostUpdate()
        {
            if (m_Preparing)
            {
                m_Preparing = false;
                m_Prepared = true;
                prepareCompleted?.Invoke(this);
            }
            if (!m_Playing) return;
            if (m_StartPending)
            {
                m_StartPending = false;
                m_Prepared = true;
                m_Texture ??= m_TargetTexture ? m_TargetTexture : new RenderTexture(Screen.width, Screen.height, 0);
                m_Frame = (long)(m_Time * m_FrameRate);
                started?.Invoke(this);
                return;
            }
            m_Time += Time.deltaTime;
            double length = m_FrameCount / (double)m_FrameRate;
            if (m_Time < length)
            {
                m_Frame = (long)(m_Time * m_FrameRate);
                return;
            }
            // The end of the clip: the last frame stays, then it stops (a later Play starts over)
            // or, when looping, goes on from the first frame.
            m_Frame = (long)m_FrameCount - 1;
            loopPointReached?.Invoke(this);
            m_Time = 0;
            if (!m_Looping) m_Playing = false;
            else if (m_Playing) m_Frame = 0;
        }
    }
}
