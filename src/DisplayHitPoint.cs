/*
 * Holding Q keeps the Animator's Open bool true and releasing it sets it false, with one sound for
 * the start of a hold and another for its end. It also logs current and maximum HP from
 * GameManager every frame.
 */
using UnityEngine;

public class DisplayHitPoint : MonoBehaviour
{
    private Animator animator;

    private CRI_SFXManager sfxManager;
    
    private bool state;
    void Start()
    {
        // 自身のGameObjectに付いているAnimatorを取得
        animator = GetComponent<Animator>();

        if (animator == null)
        {
            Debug.LogWarning("Animator component not found on this GameObject.");
        }

        sfxManager = GetComponentInChildren<CRI_SFXManager>();
    }

    void Update()
    {
        if (animator == null)
        {
            return;
        }

        // Qキーが押されているか判定
        if (Input.GetKey(KeyCode.Q))
        {
            // Animatorの設定に合わせて "Open" を true にする
            animator.SetBool("Open", true);

            // state stays true while Q is held, so sound 1 plays only on the first held frame.
            if(!state)
            {
                sfxManager.PlaySFX(1);
            }

            state = true;

        }
      
        if (Input.GetKeyUp(KeyCode.Q))
        {
            // Animatorの設定に合わせて "Open" を false にする
            animator.SetBool("Open", false);

            // Sound 0 plays only for a release that followed a tracked hold.
            if(state)
            {
                sfxManager.PlaySFX(0);
            }

            state = false;

        }
        PlayerData data = GameManager.Instance.playerData;
        Debug.Log(data.currentHP.ToString() + " / " + data.maxHP.ToString());


    }
}
