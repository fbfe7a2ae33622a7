/*
 * Fades a video into view. Awake makes the RawImage transparent and hooks prepareCompleted, and
 * PlayVideo only starts preparation. The handler then plays the clip and starts a coroutine that
 * waits for a video texture before raising alpha from 0 to 1 over fadeDuration seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System.Collections;

[RequireComponent(typeof(RawImage))]
[RequireComponent(typeof(VideoPlayer))]
public class VideoFadeIn : MonoBehaviour
{
    [Header("フェード設定")]
    public float fadeDuration = 0.5f;

    private RawImage rawImage;
    private VideoPlayer videoPlayer;

    private void Awake()
    {
        // コンポーネント取得
        rawImage = GetComponent<RawImage>();
        videoPlayer = GetComponent<VideoPlayer>();

        // 初期状態は透明
        Color c = rawImage.color;
        // Only alpha is zeroed; the image's colour tint is kept.
        c.a = 0f;
        rawImage.color = c;

        // prepareCompleted イベント登録
        videoPlayer.prepareCompleted += OnVideoPrepared;
    }

    public void PlayVideo()
    {
        videoPlayer.Prepare();
    }

    private void OnVideoPrepared(VideoPlayer vp)
    {
        vp.Play();
        StartCoroutine(WaitForFirstFrame());
    }

    private IEnumerator WaitForFirstFrame()
    {
        // 最初のフレームが描画されるのを待つ
        while (videoPlayer.texture == null)
        {
            yield return null;
        }

        // 再生開始後に fadeDuration 秒でフェードイン
        yield return StartCoroutine(FadeIn());
    }

    private IEnumerator FadeIn()
    {
        float elapsed = 0f;
        Color c = rawImage.color;

        // With fadeDuration 0 or less, the loop is skipped and the image turns opaque at once
        // without dividing by zero.
        while (elapsed < fadeDuration)
        {
            // Uses scaled deltaTime: at time scale 0.5, a 0.5 s fade takes 1 real second.
            elapsed += Time.deltaTime;
            c.a = Mathf.Clamp01(elapsed / fadeDuration);
            rawImage.color = c;
            yield return null;
        }

        // 完全不透明に
        c.a = 1f;
        rawImage.color = c;
    }
}
