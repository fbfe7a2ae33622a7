/*
 * Plays a CriAtomSource that survives scene loads and destroys its own GameObject once playback
 * ends, or after a fixed delay when one is set. Awake requires the source on the same object,
 * optionally starts it, and then starts the watching coroutine.
 */
using System.Collections;
using UnityEngine;
using CriWare;

public class CriBgmDontDestroyAutoDestroy : MonoBehaviour
{
    [Header("Awakeで自動再生するならON（CriAtomSource側のPlayOnStartでもOK）")]
    [SerializeField] private bool playOnAwake = true;

    [SerializeField]
    public CriAtomSource atomSource;

    [Header("再生終了を検知できない環境向け：フォールバックでこの秒数後に消す（0なら無効）")]
    [SerializeField] private float fallbackDestroySeconds = 0f;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // This replaces any reference set in the inspector with the component on this object.
        atomSource = GetComponent<CriAtomSource>();
        if (atomSource == null)
        {
            Debug.LogError(name + ": CriAtomSource が見つかりません。プレハブに追加するか、参照を設定してください。");
            Destroy(gameObject);
            return;
        }

        if (playOnAwake)
        {
            atomSource.Play();
        }

        StartCoroutine(WaitForEndAndDestroy());
    }

    private IEnumerator WaitForEndAndDestroy()
    {
        // フォールバック優先（環境差で再生終了が取れないときの保険）
        if (fallbackDestroySeconds > 0f)
        {
            // WaitForSeconds uses scaled time, so a timeScale of 0 delays this destruction.
            yield return new WaitForSeconds(fallbackDestroySeconds);
            Destroy(gameObject);
            yield break;
        }

        // 1フレーム待って再生が始まった後で監視
        yield return null;

        // もし開始直後に止まっているなら、セーフティで少し待つ（呼び出しタイミング事故の保険）
        float safetyWait = 2f;
        // This uses unscaled time, so it waits at most about 2 real seconds; if playback never
        // starts, the next loop ends at once and the object is destroyed.
        while (atomSource.status != CriAtomSource.Status.Playing && safetyWait > 0f)
        {
            safetyWait -= Time.unscaledDeltaTime;
            yield return null;
        }

        // 再生中なら終わるまで待つ
        while (atomSource.status == CriAtomSource.Status.Playing)
        {
            yield return null;
        }

        Destroy(gameObject);
    }
}
