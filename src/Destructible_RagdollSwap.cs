/*
 * Gives an enemy hit points and swaps it for a ragdoll when they run out. TakeDamage lowers hp,
 * and Die starts a Fungus block, records enemyId as killed in GameStateManager, spawns the ragdoll
 * and destroys this object. Start checks that record, so an enemy killed earlier becomes a ragdoll
 * as soon as it loads.
 */
using Fungus;
using UnityEngine;

public class Destructible_RagdollSwap : MonoBehaviour, IDamageable
{

    // 敵を倒したら GameState に保存する
    [SerializeField] private string enemyId; // 敵のID
    [Header("HP")] public int hp = 3;

    [Header("ラグドール")] [SerializeField] private GameObject ragdollPrefab;

    [SerializeField] private string deathBlockName = "start";

    [Header("死亡時イベント")]
    [SerializeField] private Flowchart deathFlowchart;

    private bool isDestroyed = false;

    void Start()
    {
        Debug.Log($"{this.name} enemyId={enemyId}");
        if (GameStateManager.I != null)
        {
            Debug.Log($"IsKilled={GameStateManager.I.IsEnemyKilled(enemyId)}");
        }
        // 敵を倒した記録が残ってたら消えた状態でスタート
        if (GameStateManager.I != null && GameStateManager.I.IsEnemyKilled(enemyId))
        {
            SpawnRagdoll(null);
            Destroy(gameObject);
        }
    }

    public void TakeDamage(int amount, Vector3 hitPoint, GameObject attacker)
    {
        Debug.Log("TakeDamage呼ばれた: " + enemyId);
        // isDestroyed blocks a second Die in the same frame, since Destroy takes effect only at
        // frame end.
        if (isDestroyed)
        {
            return;
        }


        // 倒した扱いになってたら以降のダメージ無効
        if (GameStateManager.I != null && GameStateManager.I.IsEnemyKilled(enemyId))
        {
            Debug.Log("すでに倒された扱いで無効");
            return;
        }

        // hp is not clamped: 3 hp hit for 5 drops to -2 and still dies once.
        hp -= amount;
        Debug.Log($"HP: {hp}");
        if (hp <= 0)
        {
            Die(attacker);
        }
    }

    private void Die(GameObject attacker)
    {
        StartDeathConversation();
        isDestroyed = true;

        // 倒したを GameState に保存
        GameStateManager.I?.MarkEnemyKilled(enemyId);

        SpawnRagdoll(attacker);
        Destroy(gameObject);
    }

    private void StartDeathConversation()
{
    if (deathFlowchart == null)
    {
        return;
    }
    if (string.IsNullOrEmpty(deathBlockName))
    {
        return;
    }

    deathFlowchart.ExecuteBlock(deathBlockName);
}

    private void SpawnRagdoll(GameObject attacker)
    {
        if (ragdollPrefab == null)
        {
            Debug.LogWarning(name + ": ragdollPrefab が未設定です。");
            return;
        }

        // ラグドールを同じ位置に生成
        GameObject rd = Instantiate(ragdollPrefab, transform.position, transform.rotation);

        // 吹っ飛び方向
        Vector3 direction;
        // With no attacker, as when called from Start, the push goes along this object's forward.
        if (attacker != null)
        {
            direction = (transform.position - attacker.transform.position).normalized;
        }
        else
        {
            direction = transform.forward;
        }

        // Example: an attacker straight behind gives (0,0,1). Adding up 0.4 and jitter
        // (0.1,0,-0.2) gives (0.1,0.4,0.8), of length 0.9, which normalizes to about
        // (0.11,0.44,0.89).
        direction += Vector3.up * Random.Range(0.2f, 0.6f);
        direction += new Vector3(Random.Range(-0.3f, 0.3f), 0f, Random.Range(-0.3f, 0.3f));
        direction.Normalize();

        float upward = Random.Range(9f, 21f);

        Rigidbody[] rbs = rd.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rb in rbs)
        {
            // Every rigidbody gets the same impulse of 9 to 21 along that direction, so lighter
            // parts fly faster.
            rb.AddForce(direction * upward, ForceMode.Impulse);
        }
    }
}
