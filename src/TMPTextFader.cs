/*
 * Shows a message on a TextMeshPro UGUI text by fading it in, holding it for displayDuration, then
 * fading it out. While it fades, the face softness of its material eases from maxSoftness to 0 and
 * back. StartFadeSequence sets the text, restarts the coroutine and plays the sound effect. Each
 * frame the coroutine calls UpdateEffect, which sets alpha and softness together from one value.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using CriWare; //ADX2の再生

/// <summary>
/// TextMeshPro のフェードとソフトネスを制御するクラス
/// </summary>
public class TMPTextFader : MonoBehaviour
{
    private TextMeshProUGUI textMesh;
    private Material textMaterial;

    // Shader プロパティ ID キャッシュ
    private static readonly int FaceSoftnessID = Shader.PropertyToID("_FaceSoftness");

    // 調整値（インスペクタから変更可能）
    [SerializeField] private float fadeDuration = 1.0f;
    [SerializeField] private float displayDuration = 2.0f;
    [SerializeField] private float maxSoftness = 0.5f;

    public CriAtomSource sound;//SE再生用
 
    void Awake()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
        // fontMaterial gives this text its own material instance, so softness changes here do not
        // reach other texts that share the font asset.
        textMaterial = textMesh.fontMaterial;
        SetAlpha(0); // 初期は非表示
    }

    /// <summary>
    /// 任意のメッセージでフェードシーケンスを開始
    /// </summary>
    public void StartFadeSequence(string message)
    {
        textMesh.text = message; 
        // Stops any running sequence first, so a new message restarts the fade from the beginning
        // instead of two fades fighting over the alpha.
        StopAllCoroutines();
        StartCoroutine(FadeInAndOut());


        
        sound.Play(); 
    }

    /// <summary>
    /// フェードインとフェードアウトを制御するコルーチン
    /// </summary>
    private IEnumerator FadeInAndOut()
    {
        float elapsed = 0f;

        // フェードイン
        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            // Progress is elapsed divided by fadeDuration; for example 0.5 s into a 1 s fade gives
            // 0.5, so alpha is 0.5 and softness is 0.25 with maxSoftness 0.5.
            UpdateEffect(elapsed / fadeDuration, true);
            yield return null;
        }

        // 表示
        yield return new WaitForSeconds(displayDuration);

        // フェードアウト
        elapsed = 0f;
        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            UpdateEffect(elapsed / fadeDuration, false);
            yield return null;
        }

        // Ends on an exact 0 whatever value the progress had on the last frame of the loop.
        SetAlpha(0); // 完全に非表示
    }

    /// <summary>
    /// フェードとソフトネスを更新
    /// </summary>
    private void UpdateEffect(float progress, bool fadeIn)
    {
        // フェードイン時: 0→1、フェードアウト時: 1→0
        float t = fadeIn ? progress : 1f - progress;

        // アルファ更新
        SetAlpha(t);

        // ソフトネス更新（フェードインで薄く、安定では 0）
        float softness = Mathf.Lerp(maxSoftness, 0f, t);
        textMaterial.SetFloat(FaceSoftnessID, softness);
    }

    /// <summary>
    /// TextMeshPro のアルファ値を設定
    /// </summary>
    private void SetAlpha(float alpha)
    {
        Color c = textMesh.color;
        c.a = alpha;
        textMesh.color = c;
    }
}
