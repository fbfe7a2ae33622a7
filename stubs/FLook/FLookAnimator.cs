// Stand-in for FImpossible's Look Animator: only the target field the scripts set; no head turning
// is simulated.
using UnityEngine;

namespace FIMSpace.FLook
{
    public class FLookAnimator : MonoBehaviour
    {
        public Transform ObjectToFollow;
    }
}
