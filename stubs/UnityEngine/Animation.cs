// Part of the Unity engine stand-in: the legacy Animation component, its clips and states, and
// AnimationCurve. No pose is computed: a playing state's time advances by its speed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
    }

    public class AnimationClip : Object
    {
        [SerializeField] float m_Length = 0f;

        public float length => m_Length;
    }

    // Serializable so that Instantiate carries an Animation's clips to the copy.
    [Serializable]
    public sealed class AnimationState
    {
        [SerializeField] internal string name;
        [SerializeField] internal AnimationClip clip;
        internal bool playing;

        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length => clip ? clip.length : 0f;
    }

    public sealed class Animation : Behaviour
    {
        [SerializeField] List<AnimationState> m_States = new List<AnimationState>();

        public AnimationState this[string name] => m_States.Find(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName) =>
            m_States.Add(new AnimationState { name = newName, clip = clip });

        // Stops the others; a state already playing is not rewound.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state is null) return false;
            foreach (AnimationState s in m_States) s.playing = s == state;
            return true;
        }

        public bool IsPlaying(string name) => this[name]?.playing == true;

        // Stopping rewinds, as in Unity.
        public void Stop()
        {
            foreach (AnimationState s in m_States)
            {
                s.playing = false;
                s.time = 0f;
            }
        }

        public void Sample() { }

        // Unity's default wrap mode (Once): at the clip's end the state stops and rewinds.
        internal override void HostUpdate()
        {
            foreach (AnimationState s in m_States)
            {
                if (!s.playing) continue;
                s.time += Time.deltaTime * s.speed;
                if (s.time >= s.length)
                {
                    s.playing = false;
                    s.time = 0f;
                }
            }
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public sealed class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        // Flat ends: 3t^2 - 2t^3 between the two points.
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));

        // Cubic Hermite between neighbouring keys; outside them the end values hold.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time > b.time) continue;
                float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
                return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent +
                    (3f * s2 - 2f * s3) * b.value + (s3 - s2) * dt * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }
}
