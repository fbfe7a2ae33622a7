using UnityEngine;

/// <summary>
/// Life icons of the HUD: shows the first afterHp icons and plays "damage" when HP went down.
/// </summary>
public class LifeUI : MonoBehaviour
{
    [SerializeField] private GameObject[] lifeIcons;

    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void DamageAnimation(int beforeHp, int afterHp)
    {
        for (int i = 0; i < lifeIcons.Length; i++)
        {
            lifeIcons[i].SetActive(i < afterHp);
        }

        if (afterHp < beforeHp)
        {
            animator.SetTrigger("damage");
        }
    }
}
