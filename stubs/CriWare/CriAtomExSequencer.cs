// Stand-in for CRI ADX2 (CriWare): the sequencer's marker callback, raised by CriAtomSource as its
// playback passes each sequence marker of the cue's host data.
namespace CriWare
{
    public static class CriAtomExSequencer
    {
        public struct CriAtomExSequenceEventInfo
        {
            public readonly string tag;
            public uint id;

            internal CriAtomExSequenceEventInfo(uint id, string tag)
            {
                this.id = id;
                this.tag = tag;
            }
        }

        public delegate void EventCallback(ref CriAtomExSequenceEventInfo criAtomExSequenceInfo);

        public static event EventCallback OnCallback;

        internal static void Raise(uint id, string tag)
        {
            var info = new CriAtomExSequenceEventInfo(id, tag);
            OnCallback?.Invoke(ref info);
        }
    }
}
