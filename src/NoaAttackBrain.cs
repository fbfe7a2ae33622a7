using UnityEngine;

/// <summary>
/// Noah's attack brain; Destructible_Noah makes it stagger and turns it off at death.
/// </summary>
public class NoaAttackBrain : MonoBehaviour
{
    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void StartStagger()
    {
        animator.SetTrigger("stagger");
    }
}
