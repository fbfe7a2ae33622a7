// Part of the Unity engine stand-in: the host part for the outside libraries' stand-ins. It holds
// the data the real libraries read from files the project lacks (CRI cue sheets) and clears their
// static state on Reset.
using System.Collections.Generic;
using System.Linq;
using CriWare;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly Dictionary<string, (float length, (float time, uint id, string tag)[] markers)> cues =
            new Dictionary<string, (float, (float, uint, string)[])>();

        /// <summary>CRI cue data: the cue's length in seconds and its sequence markers (time, id, tag).</summary>
        public static void AddCue(string cueName, float length, params (float time, uint id, string tag)[] markers) =>
            cues[cueName] = (length, markers.OrderBy(m => m.time).ToArray());

        /// <summary>The AISAC control value last set on the source (0 when never set).</summary>
        public static float GetAisacControl(CriAtomSource source, uint controlId) =>
            source.aisac.TryGetValue(controlId, out float value) ? value : 0f;

        // Static event subscribers (CriAtomExSequencer, WriterSignals) stay: the scripts unsubscribe
        // themselves when Reset destroys them.
        static partial void ResetLibraries()
        {
            cues.Clear();
            Initiate.running = null;
        }
    }
}
