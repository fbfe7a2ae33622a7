// Stand-in for Dynamic Bone: the bone-chain component with the force the scripts set. Nothing is
// simulated; the value is only kept.
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
    public Vector3 m_Force;
}
