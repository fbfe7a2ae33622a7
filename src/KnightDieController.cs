/*
 * Holds a legacy Animation on the first frame of its death clip from Start, then plays the clip
 * when Die is called, at most once per object; pressing Return also calls Die.
 */
using UnityEngine;

public class KnightDieController : MonoBehaviour
{
    private Animation anim;
    private bool isDead;

    [SerializeField] private string dieAnimationName = "die_1";

    //死亡アニメーションの反映速さ
    [SerializeField] private float animationSpeed = 1.2f;

    void Awake()
    {
        // Animation コンポーネント取得
        anim = GetComponent<Animation>();
    }

    void Start()
    {
        // Stop and then Sample at time 0 pose the model in the clip's first frame without playing
        // it.
        if (anim != null && anim[dieAnimationName] != null)
        {
            // 停止状態で停めておく
            anim.Stop();
            anim[dieAnimationName].speed = animationSpeed;
            anim[dieAnimationName].time = 0f; // 最初のフレーム
            anim.Sample();                    // 強制的にポーズ適用
        }
    }

    void Update()
    {
        // テスト用（Enter押しで死亡）
        if (Input.GetKeyDown(KeyCode.Return))
        {
            Die();
        }
    }

    // 外部・敵AI・ダメージ処理から呼ばれる
    public void Die()
    {
        if (isDead) return;  // 多重死亡防止
        isDead = true;

        if (anim != null)
        {
            // dieAnimationName must name a clip on the Animation, because it is indexed directly
            // here.
            anim[dieAnimationName].speed = animationSpeed;
            anim.Play(dieAnimationName);
        }
    }
}
