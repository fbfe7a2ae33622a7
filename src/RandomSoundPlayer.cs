/*
 * Loops forever from Start: it waits a random 3 to 8 seconds by default, sets the flash trigger on
 * the Animator if one is present, then plays the required CriAtomSource.
 */
using System.Collections;
using UnityEngine;
using CriWare;

[RequireComponent(typeof(CriAtomSource))]
public class RandomSoundPlayer : MonoBehaviour
{
    [Header("再生間隔")]
    [SerializeField] private float minInterval = 3f;
    [SerializeField] private float maxInterval = 8f;

    private CriAtomSource atomSource;
    private Animator animator;

    void Awake()
    {
        atomSource = GetComponent<CriAtomSource>();
        // The Animator is optional; if it is missing this stays null and the trigger step is
        // skipped on every pass.
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        StartCoroutine(PlayLoop());
    }

    IEnumerator PlayLoop()
    {
        while (true)
        {
            float waitTime = Random.Range(minInterval, maxInterval);
            yield return new WaitForSeconds(waitTime);

            if (animator != null)
            {
                animator.SetTrigger("flash");
            }

            atomSource.Play();
        }
    }
}
