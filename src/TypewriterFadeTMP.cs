/*
 * Types fullText into a TextMeshPro text one character at a time after a start delay. Return or a
 * left click first skips to the full text and, once typing is done, clears the text and broadcasts
 * a Fungus message. PlayTextType resets the flags and starts TypeText, Update reads input every
 * frame, and TypeText sets isCompleted when it finishes.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using Fungus;

public class TypewriterFadeTMP : MonoBehaviour
{
    [Header("Text Settings")]
    public TextMeshProUGUI textMesh;
    [TextArea(2, 5)]
    public string fullText;
    public float typeSpeed = 0.05f;
    public float startDelay = 0f;

    [Header("Fungus Settings")]
    public Flowchart flowchart;
    public string endBlockName = "end";
    public string sendMessage = "start";

    private bool isCompleted = false;
    private bool skipRequested = false;

    void Start()
    {
        textMesh.text = "";  // テキストは最初は空
        textMesh.alpha = 1f; // アルファは常に1
    }

    /// <summary>
    /// PlayableDirector から呼ぶメソッド
    /// </summary>
    public void PlayTextType()
    {
        // Stops an earlier typing run so that two coroutines never append to the same text.
        StopAllCoroutines();

        textMesh.text = "";
        textMesh.alpha = 1f;

        isCompleted = false;
        skipRequested = false;

        StartCoroutine(TypeText());
    }

    void Update()
    {
        // Return / 左クリック
        if (!isCompleted && IsSubmitInput())
        {
            // TypeText checks this flag before each character, so the full text appears within one
            // typeSpeed wait, or at the first character if the press came during the start delay.
            skipRequested = true;
        }
        else if (isCompleted && IsSubmitInput())
        {
            PlayFungusEndEvent();
            // Cleared so that a second press sends nothing more until another PlayTextType run
            // completes.
            isCompleted = false; // 毎回入力で1回限り
        }
    }

    /// <summary>
    /// 文字を1文字ずつ表示するコルーチン
    /// </summary>
    IEnumerator TypeText()
    {
        yield return new WaitForSeconds(startDelay);

        textMesh.text = "";

        foreach (char c in fullText)
        {
            if (skipRequested)
            {
                textMesh.text = fullText;
                break;
            }

            textMesh.text += c;
            yield return new WaitForSeconds(typeSpeed);
        }

        isCompleted = true;
        skipRequested = false;
    }

    void PlayFungusEndEvent()
    {
        if (flowchart == null)
        {
            Debug.LogWarning("Flowchart が設定されていません");
            return;
        }

        ResetText();

        // Only checks that the block exists; the broadcast sends sendMessage, not the block name.
        if (flowchart.FindBlock(endBlockName) != null)
        {
            Flowchart.BroadcastFungusMessage(sendMessage);
        }
        else
        {
            Debug.LogWarning("指定された Block が存在しません: " + endBlockName);
        }
    }

    public void ResetText()
    {
        textMesh.text = "";
    }

    bool IsSubmitInput()
    {
        return Input.GetKeyDown(KeyCode.Return) ||
               Input.GetMouseButtonDown(0);
    }
}
