/*
 * FadeTo starts a coroutine that lerps the RawImage on this GameObject toward targetAlpha over
 * duration, with its colour unchanged; a duration of zero or less skips the loop and applies the
 * target at once, and nothing stops a previous fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RawImageFader : MonoBehaviour
{
    public void FadeTo(float targetAlpha, float duration)
    {
        StartCoroutine(FadeCoroutine(targetAlpha, duration));
    }

    private IEnumerator FadeCoroutine(float targetAlpha, float duration)
    {
        RawImage rawImage = GetComponent<RawImage>();
        if (rawImage == null) yield break;

        Color startColor = rawImage.color;
        Color targetColor = new Color(startColor.r, startColor.g, startColor.b, targetAlpha);

        float time = 0f;
        while (time < duration)
        {
            // The last write inside the loop lands short of the target, which the final assignment
            // makes exact.
            rawImage.color = Color.Lerp(startColor, targetColor, time / duration);
            time += Time.deltaTime;
            yield return null;
        }

        rawImage.color = targetColor;
    }
}
