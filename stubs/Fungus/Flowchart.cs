// Stand-in for Fungus: a Flowchart runs its Blocks, which are Block components on its own object
// (the commands inside a block are not rebuilt: a block just runs for its set duration).
using UnityEngine;

namespace Fungus
{
    public class Flowchart : MonoBehaviour
    {
        /// <summary>Starts the named block; false when there is none or it already runs.</summary>
        public bool ExecuteBlock(string blockName)
        {
            Block block = FindBlock(blockName);
            return block != null && block.Execute();
        }

        /// <summary>Starts this flowchart's blocks that answer the message (their Message Received handler).</summary>
        public void SendFungusMessage(string messageName)
        {
            foreach (Block block in GetComponents<Block>())
            {
                if (!string.IsNullOrEmpty(block.message) && block.message == messageName) block.Execute();
            }
        }

        /// <summary>Sends the message to every flowchart in the scene.</summary>
        public static void BroadcastFungusMessage(string messageName)
        {
            foreach (Flowchart flowchart in FindObjectsOfType<Flowchart>()) flowchart.SendFungusMessage(messageName);
        }

        public bool HasExecutingBlocks()
        {
            foreach (Block block in GetComponents<Block>())
            {
                if (block.IsExecuting()) return true;
            }
            return false;
        }

        public Block FindBlock(string blockName)
        {
            foreach (Block block in GetComponents<Block>())
            {
                if (block.blockName == blockName) return block;
            }
            return null;
        }
    }
}
