using CriWare;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the volume of the CriAtomSource on the same object; only one fade runs at a time.
/// </summary>
[RequireComponent(typeof(CriAtomSource))]
public class CriAtomSourceFader : MonoBehaviour
{
    [Header("デフォルトフェード時間")]
    [SerializeField] private float defaultFadeTime = 1.0f; // デフォルトのフェード時間(秒)

    private CriAtomSource atomSource; // CRI Atom Source
    private Coroutine fadeCoroutine; // フェードのコルーチン

    private void Awake()
    {
        atomSource = GetComponent<CriAtomSource>();
    }
    /// <summary>
    /// フェードインを実行します。
    /// 音量を0から1に変化させます。
    /// </summary>
    public void FadeIn()
    {
        FadeIn(defaultFadeTime);
    }

    /// <summary>
    /// フェードインを実行します。
    /// 音量を0から1に変化させます。
    /// </summary>
    /// <param name="duration">フェードイン時間</param>
    public void FadeIn(float duration)
    {
        StartFade(1f, duration);
    }

    /// <summary>
    /// フェードアウトを実行します。
    /// 音量を現在から0に変化させます。
    /// </summary>
    public void FadeOut()
    {
        FadeOut(defaultFadeTime);
    }

    /// <summary>
    /// フェードアウトを実行します。
    /// 音量を現在から0に変化させます。
    /// </summary>
    /// <param name="duration">フェードアウト時間</param>
    public void FadeOut(float duration)
    {
        StartFade(0f, duration);
    }

    /// <summary>
    /// フェード処理を開始します。
    /// </summary>
    /// <param name="targetVolume">目標の音量</param>
    /// <param name="duration">フェードにかける時間</param>
    private void StartFade(float targetVolume, float duration)
    {
        // 既存のフェードを停止
        if (fadeCoroutine != null) { StopCoroutine(fadeCoroutine); }
        // Stopping the previous fade first keeps two coroutines from writing the volume against
        // each other.
        fadeCoroutine = StartCoroutine(FadeRoutine(targetVolume, duration));
    }

    /// <summary>
    /// 音量を変更するコルーチン
    /// </summary>
    /// <param name="targetVolume">目標の音量</param>
    /// <param name="duration">フェードにかける時間</param>
    private IEnumerator FadeRoutine(float targetVolume, float duration)
    {
        // The fade starts from the current volume, so a fade cut off halfway continues from where
        // it stopped.
        float startVolume = atomSource.volume;
        float time = 0f;

        // A duration of 0 or less skips the loop and sets the target volume at once, avoiding a
        // divide by zero.
        while (time < duration)
        {
            // Scaled deltaTime is used, so the fade stalls while Time.timeScale is 0.
            time += Time.deltaTime;
            atomSource.volume = Mathf.Lerp(startVolume, targetVolume, time / duration);
            yield return null;
        }

        atomSource.volume = targetVolume;
        fadeCoroutine = null;

    }
}
