/*
 * Destructible trap whose destruction is stored in GameStateManager under enemyId, so after a
 * reload Start sets the "outed" trigger instead. Hits lower hp, and the lethal hit fires
 * outTriggerName, plays atomSource and records the id. DestroySelf is not called from here.
 */
using UnityEngine;
using CriWare;
using Fungus;

public class Destructible_torabasami : MonoBehaviour, IDamageable
{
    [Header("死亡/破壊演出")]
    public Animator animator;
    public CriAtomSource atomSource;

    public int hp = 3;

    [SerializeField] string enemyId;//死亡1回で大丈夫

    public string outTriggerName = "out";

    bool isDestroyed = false;

    void Start()
    {
        if (GameStateManager.I != null && GameStateManager.I.IsEnemyKilled(enemyId))
        {
            animator.SetTrigger("outed");
        }
    }

    void Awake()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        if (atomSource == null)
        {
            atomSource = GetComponent<CriAtomSource>();
        }


    }

    public void TakeDamage(int amount, Vector3 hitPoint, GameObject attacker)
    {
        // Two guards stop repeats: isDestroyed within this instance, and the killed set across
        // reloaded instances that share the same enemyId.
        if (isDestroyed) return;

        // すでに記録済みなら再度壊さない（多重起動防止用）
        if (GameStateManager.I != null && GameStateManager.I.IsEnemyKilled(enemyId))
            return;

        hp -= amount;
        if (hp <= 0)
        {
            isDestroyed = true;


            // Animator トリガー
            if (animator != null && !string.IsNullOrEmpty(outTriggerName))
            {
                animator.SetTrigger(outTriggerName);
            }
            else
            {
                // A missing animator or empty trigger name only logs a warning; the sound and the
                // kill record still happen.
                Debug.LogWarning(name + ": Animator か Trigger名が未設定です。");
            }

            // CriAtomSource の再生
            if (atomSource != null)
            {
                atomSource.Play();
            }
            else
            {
                Debug.LogWarning(name + ": CriAtomSource が見つかりません。");
            }

            // ここで「死亡済み」を記録
            GameStateManager.I?.MarkEnemyKilled(enemyId);
        }
    }

    // Animation Event などで呼び出して自身を消す場合に使用可能
    public void DestroySelf()
    {
        Destroy(gameObject);
    }


}
