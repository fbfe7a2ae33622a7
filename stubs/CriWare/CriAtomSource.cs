// Stand-in for CRI ADX2 (CriWare): a sound source "plays" a cue by keeping its status over time.
// The cue data the real library reads from cue-sheet files (length, sequence markers) is host data
// registered with Host.AddCue; a cue without data plays until Stop. Playback follows unscaled time,
// as real audio does not slow down with Time.timeScale.
using System.Collections.Generic;
using UnityEngine;

namespace CriWare
{
    /// <summary>Handle of one playback; the scripts discard it.</summary>
    public struct CriAtomExPlayback
    {
    }

    public class CriAtomExPlayer
    {
        internal float fadeOutTime;

        /// <summary>From now on a Stop fades out over this many milliseconds before it stops.</summary>
        public void SetFadeOutTime(int ms) => fadeOutTime = ms / 1000f;
    }

    public abstract class CriAtomSourceBase : MonoBehaviour
    {
        public enum Status { Stop, Prep, Playing, PlayEnd }

        public abstract CriAtomExPlayback Play();
    }

    public class CriAtomSource : CriAtomSourceBase
    {
        public string cueName = "";
        public float volume = 1f;
        internal readonly Dictionary<uint, float> aisac = new Dictionary<uint, float>();
        double startedAt, stopAt = -1;  // unscaled times of Play and of a fading Stop's end (-1: none)
        float position;                  // seconds played of the current cue

        public Status status { get; private set; }
        public CriAtomExPlayer player { get; } = new CriAtomExPlayer();

        /// <summary>Starts the cue from its beginning (again, if it was playing).</summary>
        public override CriAtomExPlayback Play()
        {
            status = Status.Playing;
            startedAt = Time.unscaledTimeExact;
            position = 0f;
            stopAt = -1;
            return new CriAtomExPlayback();
        }

        /// <summary>Stops at once, or after the player's fade-out time when one is set.</summary>
        public void Stop()
        {
            if (status == Status.Playing && player.fadeOutTime > 0f)
            {
                if (stopAt < 0) stopAt = Time.unscaledTimeExact + player.fadeOutTime;
                return;
            }
            status = Status.Stop;
            stopAt = -1;
        }

        public void SetAisacControl(uint controlId, float value) => aisac[controlId] = value;

        // Advances playback: raises the markers passed this frame, ends at the cue's length.
        internal override void HostUpdate()
        {
            if (status != Status.Playing) return;
            float from = position;
            position = (float)(Time.unscaledTimeExact - startedAt + 1e-5);
            if (cueName is not null && Host.cues.TryGetValue(cueName, out var cue))
            {
                bool ended = position >= cue.length;
                foreach (var m in cue.markers)
                {
                    if (m.time >= from && (m.time < position || ended && m.time <= cue.length)) CriAtomExSequencer.Raise(m.id, m.tag);
                }
                if (ended)
                {
                    status = Status.PlayEnd;
                    stopAt = -1;
                    return;
                }
            }
            if (stopAt >= 0 && Time.unscaledTimeExact + 1e-5 >= stopAt)
            {
                status = Status.Stop;
                stopAt = -1;
            }
        }
    }
}
