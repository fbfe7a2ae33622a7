/*
 * Scrolls the vertical texture offset of several renderers by spinAmount per Spin call, eased by
 * speedCurve over spinDuration. Start caches the materials, and Spin restarts the coroutine. Each
 * frame, SpinRoutine adds the curve's change to the shared offsetY, which ApplyOffset writes to
 * every material.
 */
using UnityEngine;

public class TankTrackScroll : MonoBehaviour
{
    [Header("対象Renderer")]
    [SerializeField] private Renderer[] targetRenderers;

    [Header("1回の回転時間")]
    [SerializeField] private float spinDuration = 1.0f;

    [Header("1回の回転量")]
    [SerializeField] private float spinAmount = 1.0f;

    [Header("速度カーブ(Tween)")]
    [SerializeField]
    private AnimationCurve speedCurve =
 AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    private Material[] materials;
    private float offsetY;
    private Coroutine spinCoroutine;

    private void Start()
    {
        materials = new Material[targetRenderers.Length];

        for (int i = 0; i < targetRenderers.Length; i++)
        {
            // Renderer.material gives each renderer its own material instance, so the shared asset
            // is left unchanged.
            materials[i] = targetRenderers[i].material;
        }
    }

    /// <summary>
    /// 1回転分だけスクロールさせる
    /// 再度呼ばれても滑らかにつながる
    /// </summary>
    public void Spin()
    {
        if (spinCoroutine != null)
        {
            StopCoroutine(spinCoroutine);
        }

        spinCoroutine = StartCoroutine(SpinRoutine());
    }

    private System.Collections.IEnumerator SpinRoutine()
    {
        float timer = 0f;
        float previousValue = 0f;

        // 1回分のスクロール
        while (timer < spinDuration)
        {
            timer += Time.deltaTime;

            float normalized = Mathf.Clamp01(timer / spinDuration);
            float curveValue = speedCurve.Evaluate(normalized);

            // Summing curve differences makes a full run add (curve(1) − curve(0)) × spinAmount,
            // which is 1 with the defaults. A restart drops the unfinished part but keeps offsetY,
            // so the scroll continues from where it stopped.
            float delta =
                (curveValue - previousValue) * spinAmount;

            previousValue = curveValue;

            offsetY += delta;
            // Keeps offsetY within a single texture repeat.
            offsetY %= 1f;

            ApplyOffset();
            yield return null;
        }

        spinCoroutine = null;
    }


    private void ApplyOffset()
    {
        Vector2 offset = new Vector2(0f, offsetY);

        foreach (var mat in materials)
        {
            mat.mainTextureOffset = offset;
        }
    }
}
