using UnityEngine;

/// <summary>
/// The opening camera: its Animator bool "far" pulls it back.
/// </summary>
public class OpCamAnimSetter : MonoBehaviour
{
    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void farOn()
    {
        animator.SetBool("far", true);
    }

    public void farOff()
    {
        animator.SetBool("far", false);
    }
}
