/*
 * Destructible enemy whose death is remembered across scenes in GameStateManager's killed-enemy
 * set, keyed by enemyId. On load it sets the "outed" trigger if the id is already recorded.
 * Otherwise hits reduce hp, and the lethal hit pushes the Rigidbody, starts a Fungus block, fires
 * the out trigger, plays a sound and records the id.
 */
using UnityEngine;
using CriWare;
using Fungus;

public class Destructible_Hizyouhashigo : MonoBehaviour, IDamageable
{
    [Header("死亡/破壊演出")]
    public Animator animator;
    public CriAtomSource atomSource;

    public int hp = 3;

    /// <summary>
    /// Objects given the same enemyId share one killed record.
    /// </summary>
    [SerializeField]  string enemyId;//死亡1回で大丈夫

    public string outTriggerName = "out";

    bool isDestroyed = false;

    [Header("死亡時イベント")]
    [SerializeField] Flowchart deathFlowchart;              // 開始する Fungus Flowchart
    [SerializeField] string deathBlockName = "start";       // 開始するブロック名
    [Header("吹き飛び設定")]
    [SerializeField] Rigidbody rb;
    [SerializeField] Vector3 deathForce = new Vector3(0f, 5f, -3f);//上下奥

    void Start()
    {
        // Unity runs Awake before Start, so animator may already have been filled from this
        // GameObject by this point.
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

        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        
    }

    public void TakeDamage(int amount, Vector3 hitPoint, GameObject attacker)
    {
        Debug.Log("■■■■■■■■■■■■■■■■■■■■■■■■■");

        // isDestroyed guards this instance, while the killed-set check below also blocks a new
        // instance of an already recorded enemy after a scene reload.
        if (isDestroyed) return;

        // すでに記録済みなら再度壊さない（多重起動防止用）
        if (GameStateManager.I != null && GameStateManager.I.IsEnemyKilled(enemyId))
            return;

        hp -= amount;


        if (hp <= 0)
        {
            // Without GameStateManager.I, the kill is still held in isDestroyed but is not added
            // to the shared set at the end of this branch.
            isDestroyed = true;


            if (rb != null)
            {
                // AddForce works in world space, so the default (0, 5, -3) pushes up and toward
                // world -Z as a single impulse.
                rb.AddForce(deathForce, ForceMode.Impulse);
            }


            // ここで Fungus の会話スタート
            StartDeathConversation();



            // Animator トリガー
            if (animator != null && !string.IsNullOrEmpty(outTriggerName))
            {
                animator.SetTrigger(outTriggerName);
            }
            else
            {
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

    void StartDeathConversation()
    {
        Debug.Log("■■■■■■■■■■■■■■■■■■■■■■■■■");

        if (deathFlowchart == null) return;
        if (string.IsNullOrEmpty(deathBlockName)) return;

        deathFlowchart.ExecuteBlock(deathBlockName);
    }

    // Animation Event などで呼び出して自身を消す場合に使用可能
    public void DestroySelf()
    {
        Destroy(gameObject);
    }


}
