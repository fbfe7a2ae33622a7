/*
 * Types an array of pages into a TextMeshPro text one character at a time. Return or a left click
 * skips the current page to its full text or, once the page is done, moves to the next page. After
 * the last page it clears the text and broadcasts a Fungus message. PlayTextType starts from page
 * 0, Update handles input only while isPlaying is set, and ResetText stops everything.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using Fungus;

public class TypewriterMultiPageTMP : MonoBehaviour
{
    [Header("Text Settings")]
    public TextMeshProUGUI textMesh;
    [TextArea(2, 5)]
    public string[] fullTexts;
    public float typeSpeed = 0.02f;
    public float startDelay = 0.5f;

    [Header("Fungus Settings")]
    public Flowchart flowchart;
    public string sendMessage = "start";

    private int currentIndex = 0;
    private bool isCompleted = false;
    private bool skipRequested = false;
    private bool isPlaying = false;

    void Start()
    {
        textMesh.text = "";
        textMesh.alpha = 1f;
    }

    public void PlayTextType()
    {
        StopAllCoroutines();

        textMesh.text = "";
        textMesh.alpha = 1f;

        currentIndex = 0;
        isCompleted = false;
        skipRequested = false;
        isPlaying = true;

        // With an empty array nothing types and isCompleted stays false, so input only sets the
        // skip flag and the end message is never sent.
        if (fullTexts.Length > 0)
        {
            StartCoroutine(TypeText(fullTexts[currentIndex]));
        }
    }

    void Update()
    {
        if (!isPlaying) return;

        if (!isCompleted && IsSubmitInput())
        {
            skipRequested = true;
        }
        else if (isCompleted && IsSubmitInput())
        {
            NextPage();
        }
    }

    void NextPage()
    {
        // With 3 pages, for example, the press after page index 2 makes currentIndex 3 and takes
        // the end branch.
        currentIndex++;

        if (currentIndex < fullTexts.Length)
        {
            StopAllCoroutines();
            textMesh.text = "";

            isCompleted = false;
            skipRequested = false;

            StartCoroutine(TypeText(fullTexts[currentIndex]));
        }
        else
        {
            textMesh.text = "";
            PlayFungusEndEvent();
            isPlaying = false;
        }
    }

    IEnumerator TypeText(string text)
    {
        // startDelay is waited before every page, not only the first.
        yield return new WaitForSeconds(startDelay);

        textMesh.text = "";

        foreach (char c in text)
        {
            if (skipRequested)
            {
                textMesh.text = text;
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

        Flowchart.BroadcastFungusMessage(sendMessage);
    }

    bool IsSubmitInput()
    {
        return Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0);
    }

    /// <summary>
    /// Playableから呼ぶ
    /// </summary>
    public void ResetText()
    {
        StopAllCoroutines();
        textMesh.text = "";
        isPlaying = false;
    }
}
