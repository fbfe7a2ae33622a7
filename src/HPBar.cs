/*
 * Health bar that eases its Image fill toward a target value. TakeDamage lowers and clamps
 * targetHP, Update lerps displayHP toward it each frame, and the first drop to zero runs a Fungus
 * block once.
 */
using Fungus;
using UnityEngine;
using UnityEngine.UI;

public class HPBar : MonoBehaviour
{
    public Image barImage;          // HPバー画像
    public float maxHP = 100f;      // 最大HP
    public float currentHP = 100f;  // 現在HP
    public float speed = 3f;        // 減る速さ

    private float targetHP;
    private float displayHP;

    [Header("HP0時に呼び出すFungus Flowchart")]
    public Flowchart fungusFlowchart;       // 呼び出すFungus FL
    public string blockName = "OnHPZero";  // Flowchart内のブロック名

    private bool isDead = false; // 死亡状態（HP0以下チェック用）

    void Start()
    {
        targetHP = currentHP;
        displayHP = currentHP;
    }

    /// <summary>
    /// The lerp closes a fixed share of the gap each frame: at 60 fps with speed 3, t is 0.05, so
    /// the bar covers 5% of the remaining gap per frame.
    /// </summary>
    void Update()
    {
        // HPをスムーズに減らすアニメーション
        displayHP = Mathf.Lerp(displayHP, targetHP, Time.deltaTime * speed);

        // Imageのfillに反映
        barImage.fillAmount = displayHP / maxHP;
    }

    // 外部から攻撃を受けて呼び出す
    public void TakeDamage(float damage)
    {
        targetHP -= damage; // HPを減らす
        targetHP = Mathf.Clamp(targetHP, 0f, maxHP);

        // HPが0以下になったときに指定したブロックを実行
        if (targetHP <= 0f && !isDead)
        {
            isDead = true;
            if (fungusFlowchart != null && !string.IsNullOrEmpty(blockName))
            {
                fungusFlowchart.ExecuteBlock(blockName);
            }
        }
    }
}
