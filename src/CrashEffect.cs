/*
 * Fakes a crash: StartCrash runs a coroutine that turns on the sincere object, grabs three
 * screenshots and freezes game time. It then flickers the screenshots on freezeImage for
 * glitchDuration, fades blackImage in over blackDuration, restores timeScale and loads
 * titleSceneName. Every wait after the freeze uses unscaled time, because timeScale 0 would
 * otherwise stall it.
 */
using Fungus;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CrashEffect : MonoBehaviour
{
 
    [Header("UI")]
    [SerializeField] private RawImage freezeImage;       // 静止フレーム表示用
    [SerializeField] private Image blackImage;           // 黒画面用
    [SerializeField] private GameObject sincere;                        // オン・オフするライトオブジェクト
    [Header("設定")]
    [SerializeField] private string titleSceneName = "Title"; // タイトルシーン名
    [SerializeField] private float glitchDuration = 3f;       // 停止時間（秒）
    [SerializeField] private float blackDuration = 3f;        // 黒画面保持時間（秒）

    private Texture2D[] capturedFrames; // 停止用に保存する複数フレーム

    /// <summary>
    /// 外部から呼び出すエントリポイント
    /// </summary>
    public void StartCrash()
    {
        Debug.Log("■■■■■■■■■■■■start CrashEffect■■■■■■■■■■■■");
        StartCoroutine(CrashSequence());
    }

    private IEnumerator CrashSequence()
    {
        // シンシア簡易オン
        sincere.SetActive(true);
        yield return new WaitForEndOfFrame();

        // 複数フレームをキャプチャ
        capturedFrames = new Texture2D[3];
        for (int i = 0; i < 3; i++)
        {
            // ReadPixels reads the finished frame only after WaitForEndOfFrame, so each of the
            // three captures comes from a separate frame.
            yield return new WaitForEndOfFrame();
            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            tex.Apply();
            capturedFrames[i] = tex;
        }

        // フレームを停止
        Time.timeScale = 0f;

        // 静止フレームを表示（交互に切り替えてバグっぽく）
        freezeImage.gameObject.SetActive(true);
        float timer = 0f;
        int index = 0;
        while (timer < glitchDuration)
        {
            freezeImage.texture = capturedFrames[index];
            index++;
            if (index >= capturedFrames.Length)
            {
                // Wrapping to 1 instead of 0 shows frame 0 once and then alternates 1, 2, 1, 2;
                // with a glitchDuration of 3 the loop runs about 60 steps of 0.05 s.
                index = 1;
            }
            timer += 0.05f;
            yield return new WaitForSecondsRealtime(0.05f);
        }

        // == 黒画面フェード ==
        yield return StartCoroutine(FadeToBlack());

        // 時間スケールを戻す
        Time.timeScale = 1f;

        // タイトル画面に戻る
        SceneManager.LoadScene(titleSceneName);
    }
    /// <summary>
    /// 黒画面をフェードインさせるコルーチン
    /// </summary>
    private IEnumerator FadeToBlack()
    {
        blackImage.gameObject.SetActive(true);
        Color c = blackImage.color;
        c.a = 0f;
        blackImage.color = c;

        float timer = 0f;
        while (timer < blackDuration)
        {
            timer += Time.unscaledDeltaTime;
            // Alpha is the elapsed real time over blackDuration, clamped: with 3 s, 1.5 s in gives
            // 0.5. The fade starts from 0 whatever alpha blackImage had before.
            c.a = Mathf.Clamp01(timer / blackDuration);
            blackImage.color = c;
            yield return null;
        }
    }
}
