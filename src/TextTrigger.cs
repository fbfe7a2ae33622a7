/*
 * Starts the fader's sequence with this object's message the first time a Player-tagged collider
 * enters, then ignores later entries, and can also disable its own collider.
 */
using UnityEngine;

public class TextTrigger : MonoBehaviour
{
    [SerializeField] private TMPTextFader fader;

    [TextArea]
    [SerializeField] private string message = "ここにメッセージを入力";

    [SerializeField] private bool destroyAfterUse = true;

    private bool hasTriggered = false;


    private void OnTriggerEnter(Collider other)
    {
        if (!hasTriggered && other.CompareTag("Player"))
        {
            fader.StartFadeSequence(message);
            hasTriggered = true;

            if (destroyAfterUse)
                GetComponent<Collider>().enabled = false;
        }
    }
}
