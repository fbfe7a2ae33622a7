/*
 * Moves the object along world X after a delay, easing its speed up from zero to a maximum.
 */
using UnityEngine;
using CriWare;

public class TrainStartMover : MonoBehaviour
{
    [Header("発車開始までの待機時間")]
    [SerializeField] private float delayBeforeStart = 3f;
    [Header("最高速度")]
    [SerializeField] private float maxSpeed = 10f;
    [Header("加速にかける時間")]
    [SerializeField] private float accelerationDuration = 5f;

    private bool isMoving = false;
    private float currentSpeed = 0f;
    private float moveTimer = 0f;
    private CriAtomSource sound;

    // Start is called before the first frame update
    void Start()
    {
        sound = GetComponent<CriAtomSource>();
        // StartMoving runs once, delayBeforeStart seconds later; until then Update returns at
        // once.
        Invoke(nameof(StartMoving), delayBeforeStart);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isMoving) return;

        moveTimer += Time.deltaTime;

        // 0 → 1 に正規化
        float normalized = Mathf.Clamp01(moveTimer / accelerationDuration);

        // 滑らかに増加（EaseInOut）
        float smoothSpeed = Mathf.SmoothStep(0f, 1f, normalized);

        // 現在の速度
        currentSpeed = Mathf.Lerp(0f, maxSpeed, smoothSpeed);

        // x軸方向に移動
        transform.position += Vector3.right * currentSpeed * Time.deltaTime;
    }

    private void StartMoving()
    {
        sound.Play();
        isMoving = true; 
    }
}
