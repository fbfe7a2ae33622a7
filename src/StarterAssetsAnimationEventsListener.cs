/*
 * Gives the Animator receivers for footstep and land events; both handlers do nothing.
 */
using UnityEngine;

public class StarterAssetsAnimationEventsListener : MonoBehaviour
{
    void Start()
    {
        
    }

    void OnFootstep(AnimationEvent animationEvent)
    {
    }

    void OnLand(AnimationEvent animationEvent)
    {
    }
}
