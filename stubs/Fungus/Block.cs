// Stand-in for Fungus: a Block, a component on its Flowchart's object with a name, an optional
// message it answers and the time it runs once started (0 = it ends at once).
using UnityEngine;

namespace Fungus
{
    public class Block : MonoBehaviour
    {
        public string blockName = "New Block";
        public string message = "";
        public float duration;
        double endsAt;
        bool executing;

        /// <summary>How many times the block was started.</summary>
        public int executionCount { get; private set; }

        public bool IsExecuting() => executing;

        internal bool Execute()
        {
            if (executing) return false;
            executionCount++;
            endsAt = Time.timeExact + duration;
            executing = duration > 0f;
            return true;
        }

        // Ends the block once its duration of scaled time has passed, as a WaitForSeconds would.
        internal override void HostUpdate()
        {
            if (executing && Time.timeExact + 1e-5 >= endsAt) executing = false;
        }
    }
}
