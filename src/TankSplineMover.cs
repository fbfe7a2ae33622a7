/*
 * Moves the tank along a spline in stepped bursts and damages the player on contact. StepLoop
 * fires the step trigger and switches targetSpeed between moveSpeed and zero. Update eases
 * currentSpeed toward that target, advances t, and places and orients the tank on the spline.
 * OnPlayerHit updates LifeUI only when GameStateManager reports that damage was applied.
 */
using UnityEngine;
using UnityEngine.Splines;

public class TankSplineMover : MonoBehaviour
{
    [Header("Spline")]
    [SerializeField] private SplineContainer splineContainer;

    [Header("Animator")]
    [SerializeField] private Animator animator;

    [Header("歩行設定")]
    [SerializeField] private float moveSpeed = 0.05f;
    [SerializeField] private float acceleration = 8f;

    [Header("タイミング")]
    [SerializeField] private float stepMoveTime = 0.6f;
    [SerializeField] private float stepWaitTime = 1.0f;
    [SerializeField] private float damageInterval = 2.0f;

    /// <summary>
    /// Normalized spline position, clamped to 0..1, so the tank halts at the spline's end.
    /// </summary>
    private float t;
    private float currentSpeed;
    private float targetSpeed;

    private float nextDamageTime;

    private LifeUI lifeUI;

    private void Awake()
    {
        // An object tagged LifeComponent that has a LifeUI must exist when Awake runs.
        lifeUI = GameObject.FindGameObjectWithTag("LifeComponent").GetComponent<LifeUI>();
    }


    /// <summary>
    /// Trigger から呼ばれる：プレイヤーが接触したとき
    /// </summary>
    public void OnPlayerHit()
    {
        // GameStateManager を使ってダメージを与える
        GameStateManager.DamageResult result =
            GameStateManager.I.DamagePlayer(1);

        if (result.damaged)
        {
            Debug.Log("Playerに接触！");

            // LifeUI を更新
            lifeUI.DamageAnimation(result.beforeHp, result.afterHp);
        }
    }

    private void Start()
    {
        StartCoroutine(StepLoop());
    }

    private System.Collections.IEnumerator StepLoop()
    {
        while (true)
        {
            // アニメーションを開始
            if (animator != null)
            {
                animator.SetTrigger("step");
            }

            // アニメーション開始と同時に移動開始
            targetSpeed = moveSpeed;
            // With the defaults, each cycle is 0.6 s of driving and 1.0 s of standing still.
            yield return new WaitForSeconds(stepMoveTime);

            // 移動停止
            targetSpeed = 0f;

            // 停止中
            yield return new WaitForSeconds(stepWaitTime);
        }
    }

    private void Update()
    {
        if (splineContainer == null)
        {
            return;
        }

        // 移動速度を滑らかに補間
        currentSpeed = Mathf.Lerp(
            currentSpeed,
            targetSpeed,
            Time.deltaTime * acceleration
        );

        // At the full moveSpeed of 0.05, t grows by 0.05 per second, so the whole spline takes
        // about 20 s of moving time.
        t += currentSpeed * Time.deltaTime;
        t = Mathf.Clamp01(t);

        Vector3 position = splineContainer.EvaluatePosition(t);
        Vector3 tangent = splineContainer.EvaluateTangent(t);

        transform.position = position;

        // A near-zero tangent would give no usable direction, so the last heading is kept.
        if (tangent.sqrMagnitude > 0.0001f)
        {
            transform.rotation = Quaternion.LookRotation(tangent.normalized);
        }
    }
}
