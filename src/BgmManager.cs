/*
 * Keeps one BGM player alive across scene loads by wrapping a CriAtomSource behind a static
 * instance. Instance creates that player from a Resources prefab on first use, and Awake destroys
 * any later copies. Play only restarts the source when the cue changes or nothing is playing.
 * FadeOutAndDestroy sets a fade time, stops the sound, waits out the fade, then clears the static
 * reference and destroys the object. The isFading flag makes repeated fade requests no-ops.
 */
using System.Collections;
using UnityEngine;
using CriWare;

public class BgmManager : MonoBehaviour
{
    private static BgmManager instance;

    public static BgmManager Instance
    {
        get
        {
            if (instance == null)
            {
                // シーン上に置いてないなら生成して拾う（運用を楽にする）
                var prefab = Resources.Load<BgmManager>("BgmManager");
                // If no prefab named "BgmManager" exists under Resources, the getter returns null,
                // so callers must check the result.
                if (prefab != null)
                {
                    // Instantiate runs the copy's Awake, which also registers it as the instance.
                    instance = Instantiate(prefab);
                }
            }
            return instance;
        }
    }

    [SerializeField] private CriAtomSource bgmSource;
    private bool isFading;

    void Awake()
    {
        // すでに存在するなら自分を消す
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        if (bgmSource == null)
        {
            bgmSource = GetComponent<CriAtomSource>();
        }
    }

    // 同じキューが鳴ってないときだけ再生（毎秒PlayOneShot地獄を防ぐ）
    public void Play(string cueName)
    {
        if (bgmSource == null)
            return;

        if (bgmSource.status == CriAtomSource.Status.Playing &&
            bgmSource.cueName == cueName)
        {
            return;
        }

        // A different cue, or a source that is not playing, comes here; stopping first ends the
        // old cue before the new name is set.
        bgmSource.Stop();
        bgmSource.cueName = cueName;
        bgmSource.Play();
    }

    public void Stop()
    {
        if (bgmSource == null)
            return;

        bgmSource.Stop();
    }

    public void FadeOutAndDestroy(float fadeSeconds)
    {
        if (isFading)
            return;

        StartCoroutine(FadeOutCoroutine(fadeSeconds));
    }

    private IEnumerator FadeOutCoroutine(float fadeSeconds)
    {
        // The flag is never cleared because the object is destroyed at the end of this coroutine.
        isFading = true;

        if (bgmSource != null)
        {
            // The fade time is given in milliseconds, so 1.5 seconds becomes 1500; it is set
            // before Stop so that the stop fades.
            int fadeMs = Mathf.RoundToInt(fadeSeconds * 1000f);
            bgmSource.player.SetFadeOutTime(fadeMs);

            bgmSource.Stop();
        }

        // フェードの時間だけ待つ
        yield return new WaitForSeconds(fadeSeconds);

        // 消える瞬間に自分の登録を外す（Destroyからのシーンロード用）
        instance = null;
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // エディタ停止などで破棄される時にstatic参照を放置すると面倒になるので消す
        if (instance == this)
        {
            instance = null;
        }
    }
}
