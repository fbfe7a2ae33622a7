/*
 * Swings this object's local rotation as a melee attack while the parent's PlayerMove allows it.
 * Pressing the left button while holding the right one starts a swing, and the cursor's screen
 * third picks its pitch band. Each swing turns the opposite way from the last. Update advances a
 * timer, eases the last part of the swing with a cubic curve plus extra downward pitch, and runs a
 * fixed number of box checks inside a progress window to damage IDamageable targets. StartSwing
 * resets the per-swing hit state that DoHitOnce reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlternatingBatSwing : MonoBehaviour
{
    /// <summary>
    /// Found on the parent in Awake and read every Update, so this object needs a parent with
    /// PlayerMove.
    /// </summary>
    private PlayerMove playerMove;

    [Header("スイング設定")]
    public float swingAngle = 240f;
    [Tooltip("上下ランダム幅（Normal / Top / Bottom 共通）")]
    public float verticalRandom = 10f;

    // Top / Bottom 専用の開始角度
    [Header("上下スイング開始角")]
    public float topStartAngle = 40f;
    public float bottomStartAngle = -40f;

    [Header("時間設定")]
    public float swingDuration = 0.25f;
    /// <summary>
    /// The ease starts at progress 1 - easeOutDuration / swingDuration, which is 1 - 0.1 / 0.25 =
    /// 0.6 with the defaults.
    /// </summary>
    public float easeOutDuration = 0.1f;

    [Header("減速時の角度変化")]
    public float downOffsetAngle = 15f;

    // =============================
    // スイングモード
    // =============================
    public enum SwingMode
    {
        Normal,
        TopSwing,
        BottomSwing
    }
    public CriWare.CriAtomSource SwingSound;
    [Header("スイングモード")]
    public SwingMode swingMode = SwingMode.Normal;

    // =============================
    // 攻撃判定
    // =============================
    [Header("攻撃判定")]
    public BoxCollider colliderZone;
    public LayerMask damageMask;
    public int damage = 1;
    public bool hitOncePerSwing = true;

    // =============================
    // 攻撃判定（安定化）
    // =============================
    [Header("攻撃判定（安定化）")]
    public int hitCheckCount = 3;

    /// <summary>
    /// Both window bounds are fractions of swing progress, and the hit checks are spaced evenly
    /// from hitWindowStart.
    /// </summary>
    [Range(0f, 1f)]
    public float hitWindowStart = 0.15f;

    [Range(0f, 1f)]
    public float hitWindowEnd = 0.55f;

    /// <summary>
    /// Reset by StartSwing; once it reaches hitCheckCount, no more checks run this swing.
    /// </summary>
    private int hitChecksDone = 0;

    // =============================
    // ヒットエフェクト
    // =============================
    [Header("ヒットエフェクト")]
    public GameObject hitSparkPrefab;

    // =============================
    // 内部状態
    // =============================
    private bool isSwinging = false;
    private float timer = 0f;
    /// <summary>
    /// Captured once in Start; every frame's swing rotation is applied on top of it.
    /// </summary>
    private Quaternion initialRotation;
    private float targetYaw;
    private float targetPitch;
    /// <summary>
    /// Negated at the end of each StartSwing, so consecutive swings turn in alternate directions.
    /// </summary>
    private int swingDirection = 1;

    private readonly HashSet<int> hitIds = new HashSet<int>();

    // -----------------------------
        void Awake()
        {
            playerMove = transform.parent.GetComponent<PlayerMove>();
        }

    void Start()
    {
        initialRotation = transform.localRotation;
    }

    void Update()
    {
        // 攻撃可能でない場合は何も行わない
        if (!playerMove.guitarAttackEnabled)
        {
            return;
        }
        // =============================
        // スイング開始（右クリック中）
        // =============================
        if (Input.GetMouseButtonDown(0)&&Input.GetMouseButton(1) && !isSwinging)
        {
            // The mode comes from the cursor height at the click, and StartSwing reads it to pick
            // the base pitch.
            swingMode = GetSwingModeByMouseY();
            StartSwing();
        }

        if (!isSwinging) return;

        timer += Time.deltaTime;
        float t = Mathf.Clamp01(timer / swingDuration);

        // =============================
        // スイング中に複数回ヒットチェック
        // =============================
        if (t >= hitWindowStart && t <= hitWindowEnd && hitChecksDone < hitCheckCount)
        {
            // 窓内を N 分割して等間隔にチェック
            float windowLen = Mathf.Max(0.0001f, hitWindowEnd - hitWindowStart);
            // With the defaults the window is 0.4 and the step is about 0.133, so checks fire at t
            // ≈ 0.15, 0.283 and 0.417. At most one check runs per frame, and none run once t
            // passes hitWindowEnd.
            float step = windowLen / hitCheckCount;
            float checkT = hitWindowStart + step * hitChecksDone;

            if (t >= checkT)
            {
                DoHitOnce();
                hitChecksDone++;
            }
        }

        // =============================
        // 終盤の減速イージング
        // =============================
        float easeStart = 1f - (easeOutDuration / swingDuration);
        float progressT;

        // Before easeStart, progress is linear. After it, the rest is remapped: with the defaults
        // at t = 0.8, ease = 0.2 / 0.4 = 0.5 and EaseOutCubic gives 0.875, so progressT = 0.6 +
        // 0.4 × 0.875 = 0.95.
        if (t >= easeStart)
        {
            float ease = (t - easeStart) / (easeOutDuration / swingDuration);
            progressT = Mathf.Lerp(easeStart, 1f, EaseOutCubic(ease));
        }
        else
        {
            progressT = t;
        }

        float yaw = Mathf.Lerp(0f, targetYaw, progressT);
        float pitch = Mathf.Lerp(0f, targetPitch, progressT);

        // --- 減速中は下向きの角度を加える ---
        if (t >= easeStart)
        {
            float downT = (t - easeStart) / (easeOutDuration / swingDuration);
            // With the defaults at t = 0.8, downT is 0.5, so 7.5 degrees are taken off the pitch;
            // the full offset applies at t = 1.
            float down = Mathf.Lerp(0f, downOffsetAngle, downT);
            pitch -= down;
        }

        transform.localRotation = initialRotation * Quaternion.Euler(pitch, yaw, 0f);

        if (t >= 1f)
        {
            // The final pose stays in place; nothing here returns the object to initialRotation.
            isSwinging = false;
        }
    }

    // =============================
    // スイング開始
    // =============================
    void StartSwing()
    {
        hitIds.Clear();
        hitChecksDone = 0;

        if (SwingSound != null)
        {
            SwingSound.Play();
        }
        isSwinging = true;
        timer = 0f;

        // The sign comes from the previous swing's flip, and the flip at the end of this method
        // sets up the next one.
        targetYaw = swingAngle * swingDirection;

        switch (swingMode)
        {
            // Normal → ランダム幅限定
            case SwingMode.Normal:
                targetPitch = Random.Range(-verticalRandom, verticalRandom);
                break;

            // TopSwing は topStartAngle 基準
            case SwingMode.TopSwing:
                targetPitch = topStartAngle + Random.Range(-verticalRandom, verticalRandom);
                break;

            // BottomSwing は bottomStartAngle 基準
            case SwingMode.BottomSwing:
                targetPitch = bottomStartAngle + Random.Range(-verticalRandom, verticalRandom);
                break;
        }

        swingDirection *= -1;
    }

    // =============================
    // 攻撃判定
    // =============================
    void DoHitOnce()
    {
        // Without a box, the swing still animates but deals no damage.
        if (colliderZone == null)
            return;

        Vector3 center = colliderZone.transform.TransformPoint(colliderZone.center);
        // Builds the world-space box from the collider's local center and half size scaled by
        // lossyScale, matching OverlapBox's inputs.
        Vector3 halfExtent = Vector3.Scale(colliderZone.size * 0.5f, colliderZone.transform.lossyScale);
        Quaternion orientation = colliderZone.transform.rotation;

        // Trigger敵も当てる（ベタ踏みの当たり減を防止）
        Collider[] hits = Physics.OverlapBox(
            center,
            halfExtent,
            orientation,
            damageMask,
            QueryTriggerInteraction.Collide
        );

        foreach (var col in hits)
        {
            // IDamageable 取得
            IDamageable damageable = col.GetComponentInParent<IDamageable>();
            if (damageable == null)
                continue;

            // IDamageable を実装している MonoBehaviour の GameObject で判定
            var target = ((MonoBehaviour)damageable).gameObject;
            int enemyId = target.GetInstanceID();

            if (hitOncePerSwing)
            {
                if (hitIds.Contains(enemyId))
                    continue;

                hitIds.Add(enemyId);
            }

            Vector3 hitPosition = col.ClosestPoint(center);
            Debug.Log("■■■■■■■■■■■■■■■■■■■■■■■■■");
            damageable.TakeDamage(damage, hitPosition, gameObject);

            if (hitSparkPrefab != null)
            {
                Vector3 dir = hitPosition - center;
                // The spark points away from the box center; identity is used when the hit point
                // sits on the center.
                Quaternion rot = dir.sqrMagnitude > 0.0001f
                    ? Quaternion.LookRotation(dir.normalized)
                    : Quaternion.identity;

                Instantiate(hitSparkPrefab, hitPosition, rot);
            }
        }
    }

    /// <summary>
    /// Maps 0..1 onto 0..1, fast early and flat at the end; for example, 0.5 gives 1 - 0.125 =
    /// 0.875.
    /// </summary>
    float EaseOutCubic(float t)
    {
        t = Mathf.Clamp01(t);
        return 1f - Mathf.Pow(1f - t, 3f);
    }

    SwingMode GetSwingModeByMouseY()
    {
        float mouseY = Input.mousePosition.y;
        float height = Screen.height;

        // Thirds are measured from the bottom; with a height of 900, y ≥ 600 is TopSwing, 300..600
        // is Normal, and lower is BottomSwing.
        if (mouseY >= height * (2f / 3f))
            return SwingMode.TopSwing;
        else if (mouseY >= height * (1f / 3f))
            return SwingMode.Normal;
        else
            return SwingMode.BottomSwing;
    }
}
