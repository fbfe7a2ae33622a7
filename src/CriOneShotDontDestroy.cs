using CriWare;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a sound that keeps going across scene loads, then destroys itself.
/// </summary>
public class CriOneShotDontDestroy : MonoBehaviour
{
    [SerializeField] private CriAtomSource source; // 再生するサウンド
    [SerializeField] private float fallbackLifetime = 5f; // 最大待機時間（秒）

    private void Reset()
    {
        source = GetComponent<CriAtomSource>();
    }

    private void Awake()
    {
        // シーン遷移後も再生を続ける
        DontDestroyOnLoad(gameObject);
        if (source == null)
        {
            source = GetComponent<CriAtomSource>();
        }
    }

    /// <summary>
    /// 再生して、終了後に自分を破棄する
    /// </summary>
    public void PlayAndAutoDestroy()
    {
        if (source == null)
        {
            Destroy(gameObject);
            return;
        }

        source.Play();
        StartCoroutine(WaitEndThenDestroy());
    }

    private IEnumerator WaitEndThenDestroy()
    {
        float t = 0f;
        // fallbackLifetime caps the wait in case the status never reports the end; unscaled time
        // keeps this working while timeScale is 0.
        while (t < fallbackLifetime)
        {
            t += Time.unscaledDeltaTime;
            // 停止したら終了
            if (source.status == CriAtomSourceBase.Status.Stop || source.status == CriAtomSourceBase.Status.PlayEnd)
            {
                break;
            }
            yield return null;
        }

        Destroy(gameObject);
    }
}
