// Stand-in for Fungus: the Say dialog's Writer and the signal it raises when its typing state
// changes (raised by whoever calls WriterSignals.DoWriterState, a test or the example).
using UnityEngine;

namespace Fungus
{
    public enum WriterState { Start, Pause, End }

    public class Writer : MonoBehaviour
    {
    }

    public static class WriterSignals
    {
        public delegate void WriterStateHandler(Writer writer, WriterState writerState);

        public static event WriterStateHandler OnWriterState;

        public static void DoWriterState(Writer writer, WriterState writerState) => OnWriterState?.Invoke(writer, writerState);
    }
}
