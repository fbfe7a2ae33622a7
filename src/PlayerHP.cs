/*
 * Float HP held on one persistent instance. It clamps damage and healing to the range 0 to maxHP,
 * reports each change through OnHPChanged, and raises OnDeath once when HP reaches zero.
 */
using UnityEngine;

public class PlayerHP : MonoBehaviour
{
    public static PlayerHP Instance; // シンプルなシングルトン
    [Header("HP設定")]
    public float maxHP = 100f;
    public float currentHP;

    public System.Action<float> OnHPChanged; // HP変化イベント
    public System.Action OnDeath;            // HP0イベント

    private bool isDead = false;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject); // シーン移動しても残す
            currentHP = maxHP;
            OnHPChanged?.Invoke(currentHP); // 初期HPを通知
        }
        else
        {
            Destroy(gameObject); // 複製は削除
        }
    }

    public void TakeDamage(float damage)
    {
        // Nothing in this class clears isDead, so after death both TakeDamage and Heal return
        // immediately.
        if (isDead) return;

        currentHP -= damage;
        currentHP = Mathf.Clamp(currentHP, 0f, maxHP);
        OnHPChanged?.Invoke(currentHP);

        // Overkill also lands here, because the clamp turns any negative result into exactly 0.
        if (currentHP <= 0f)
        {
            isDead = true;
            OnDeath?.Invoke(); // HP0イベント発火
        }
    }

    public void Heal(float amount)
    {
        if (isDead) return;

        currentHP += amount;
        currentHP = Mathf.Clamp(currentHP, 0f, maxHP);
        OnHPChanged?.Invoke(currentHP);
    }
}
