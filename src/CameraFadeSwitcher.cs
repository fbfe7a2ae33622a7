/*
 * Crossfades between two RawImage views over fadeDuration seconds. Each SwitchCamera call fades
 * the visible image out and the other in, then flips the flag that records which image is showing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CameraFadeSwitcher : MonoBehaviour
{
    public RawImage camAImage;
    public RawImage camBImage;
    public float fadeDuration = 1f;

    private bool isShowingA = true;

    public void SwitchCamera()
    {
        if (isShowingA)
            StartCoroutine(Fade(camAImage, camBImage));
        else
            StartCoroutine(Fade(camBImage, camAImage));

        // The flag flips at once, before the fade ends, so a second call during a fade runs in the
        // opposite direction.
        isShowingA = !isShowingA;
    }

    private IEnumerator Fade(RawImage from, RawImage to)
{
    float t = 0f;
    Color fromColor = from.color;
    Color toColor = to.color;

    // フェード先を最初は透明にする
    toColor.a = 0f;
    to.color = toColor;

    while (t < fadeDuration)
    {
        t += Time.deltaTime;
        // With fadeDuration 1 and 0.25 s frames, alpha runs 0.25, 0.5, 0.75, 1. If fadeDuration is
        // 0, the loop is skipped and only the final alphas are applied.
        float alpha = t / fadeDuration;

        fromColor.a = 1f - alpha;
        toColor.a = alpha;

        from.color = fromColor;
        to.color = toColor;

        yield return null;
    }

    // ちゃんと最終状態にする
    fromColor.a = 0f;
    toColor.a = 1f;
    from.color = fromColor;
    to.color = toColor;
}

}
