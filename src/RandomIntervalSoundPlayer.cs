/*
 * Plays a CRI Atom source again and again, with a random pause before each play, from one
 * coroutine. StartPlaying and StopPlaying both check the stored coroutine reference, so repeated
 * starts never run two loops at once.
 */
using UnityEngine;
using CriWare;
using System.Collections;

public class RandomIntervalSoundPlayer : MonoBehaviour
{
    [Header("再生するサウンド")]
    [SerializeField] private CriAtomSource atomSource;

    [Header("再生間隔（秒）")]
    [SerializeField] private float minInterval = 3f;
    [SerializeField] private float maxInterval = 6f;

    [Header("開始時に自動再生するか")]
    [SerializeField] private bool playOnStart = true;

    /// <summary>
    /// Null while no loop runs; StopPlaying clears it so that a later StartPlaying can begin a
    /// fresh loop.
    /// </summary>
    private Coroutine playCoroutine;

    private void Start()
    {
        if (playOnStart)
        {
            StartPlaying();
        }
    }

    public void StartPlaying()
    {
        if (playCoroutine == null)
        {
            playCoroutine = StartCoroutine(PlayRoutine());
        }
    }

    public void StopPlaying()
    {
        if (playCoroutine != null)
        {
            StopCoroutine(playCoroutine);
            playCoroutine = null;
        }
    }

    private IEnumerator PlayRoutine()
    {
        while (true)
        {
            // Float Random.Range includes both ends, so with the defaults each wait is 3 to 6
            // seconds, and the first play also comes only after such a wait.
            float waitTime = Random.Range(minInterval, maxInterval);
            yield return new WaitForSeconds(waitTime);

            if (atomSource != null)
            {
                atomSource.Play();
            }
        }
    }
}
