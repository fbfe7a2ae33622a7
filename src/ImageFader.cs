/*
 * FadeTo starts a coroutine that moves the Image on this GameObject from its alpha to targetAlpha
 * over duration, keeping RGB and ending on the exact target; earlier fades keep running, so
 * overlapping calls both write each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ImageFader : MonoBehaviour
{
    public void FadeTo(float targetAlpha, float duration)
    {
        StartCoroutine(FadeCoroutine(targetAlpha, duration));
    }

    private IEnumerator FadeCoroutine(float targetAlpha, float duration)
    {
        Image image = GetComponent<Image>();
        if (image == null) yield break;

        Color startColor = image.color;
        Color targetColor = new Color(startColor.r, startColor.g, startColor.b, targetAlpha);

        float time = 0f;
        while (time < duration)
        {
            // t is taken before time advances, so the first frame rewrites the start colour.
            image.color = Color.Lerp(startColor, targetColor, time / duration);
            time += Time.deltaTime;
            yield return null;
        }

        image.color = targetColor;
    }
}
