/*
 * Debug helper: pressing Q applies one point of damage through GameStateManager.DamagePlayer and
 * passes the before and after HP to the LifeUI on the object tagged LifeComponent.
 */
using UnityEngine;

public class PlayerDamageTest : MonoBehaviour
{
    private LifeUI lifeUI;
    private Animator anim;

    void Awake()
    {
        // Tag "LifeComponent" のオブジェクトを探して、中の LifeUI を取得
        GameObject found = GameObject.FindGameObjectWithTag("LifeComponent");

        if (found == null)
        {
            Debug.LogError("Tag: LifeComponent のオブジェクトが見つかりません。");
            return;
        }

        lifeUI = found.GetComponent<LifeUI>();
        anim = found.GetComponent<Animator>();

        if (lifeUI == null)
        {
            Debug.LogError("LifeComponent に LifeUI がアタッチされていません。");
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            DoDamage();
        }
    }

    void DoDamage()
    {
        // When the cooldown or game over blocks the hit, beforeHp equals afterHp and the UI still
        // receives the call.
        var result = GameStateManager.I.DamagePlayer(1);

        // 常に UI は実行する
        lifeUI.DamageAnimation(result.beforeHp, result.afterHp);
    }
}
