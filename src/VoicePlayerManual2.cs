/*
 * Behaves the same as VoicePlayerManual: an index chooses one CriAtomSource and its matching
 * subtitle. PlayVoice stops and replays that source, and a tracked coroutine then shows the label
 * until the source's status leaves Playing and Prep; a newer call replaces the coroutine. ShutUp
 * halts the coroutine, stops sources whose status is Playing, and empties and hides the label.
 */
using UnityEngine;
using TMPro;
using CriWare;
using System.Collections;

public class VoicePlayerManual2 : MonoBehaviour
{
    [Header("Atom Source Array")]
    public CriAtomSource[] atomSources;

    [Header("Subtitles Array")]
    public string[] subtitles;

    [Header("Subtitle Text UI")]
    public TextMeshProUGUI subtitleText;

    private Coroutine subtitleCoroutine;

    void Start()
    {
        if (subtitleText == null)
        {
            Debug.LogError("Subtitle Text UI が設定されていません！");
            return;
        }

        // 初期状態で非表示を確実にする
        subtitleText.gameObject.SetActive(false);
        subtitleText.text = string.Empty; // テキストも空にしておく
    }

    public void PlayVoice(int number)
    {
        // The index must fit the shorter array: with 2 sources and 4 subtitles, only 0 and 1 pass.
        if (number < 0 || number >= atomSources.Length || number >= subtitles.Length)
        {
            Debug.LogError($"指定された番号 {number} が有効な範囲外です！");
            return;
        }

        // 再生中の字幕表示コルーチンがあれば停止
        if (subtitleCoroutine != null)
        {
            StopCoroutine(subtitleCoroutine);
        }

        CriAtomSource source = atomSources[number];
        string subtitle = subtitles[number];

        // 再生開始
        source.Stop();
        source.Play();

        // Stored so the next PlayVoice or ShutUp call can stop this coroutine.
        subtitleCoroutine = StartCoroutine(ShowSubtitle(subtitle, source));
    }

    private IEnumerator ShowSubtitle(string subtitle, CriAtomSource source)
    {
        subtitleText.text = subtitle;
        subtitleText.gameObject.SetActive(true);

        // 再生終了まで待機（statusがPlayingまたはPreparingである限り待機）
        while (source.status == CriAtomSource.Status.Playing || source.status == CriAtomSource.Status.Prep)
        {
            // Checked each frame; including Prep keeps the label up while the voice is still
            // preparing to play.
            yield return null;
        }

        subtitleText.gameObject.SetActive(false);
    }

    /// <summary>
    /// 再生中の音声と字幕を停止する
    /// </summary>
    public void ShutUp()
    {
        // 1. 表示・実行中のコルーチンを止める
        if (subtitleCoroutine != null)
        {
            StopCoroutine(subtitleCoroutine);
            subtitleCoroutine = null;
        }

        // 2. 音声を停止する（Playingのもの）
        foreach (var source in atomSources)
        {
            // A source still in Prep is not stopped here.
            if (source != null && source.status == CriAtomSource.Status.Playing)
            {
                source.Stop();
            }
        }

        // 3. 字幕を消す
        subtitleText.text = string.Empty;
        subtitleText.gameObject.SetActive(false);
    }

}
