using UnityEngine;

/// <summary>
/// On the player: switches off the procedural leg animation, e.g. while hanged.
/// </summary>
public class LegsAnimatorController : MonoBehaviour
{
    [SerializeField] private Behaviour legsAnimator;

    public void DisableLegsAnimator()
    {
        legsAnimator.enabled = false;
    }
}
