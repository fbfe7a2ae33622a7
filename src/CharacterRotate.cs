/*
 * Turns this object about the vertical axis to face a target, slerping from its starting rotation
 * over the given seconds in a coroutine; a new call stops any turn still in progress.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Turns this object about y to face a target over a given time.
/// </summary>
public class CharacterRotate : MonoBehaviour
{
    private Coroutine rotating;

    public void RotateTargetTo(GameObject target, float duration)
    {
        if (rotating != null)
        {
            StopCoroutine(rotating);
        }
        rotating = StartCoroutine(RotateRoutine(target.transform, duration));
    }

    IEnumerator RotateRoutine(Transform target, float duration)
    {
        Vector3 dir = target.position - transform.position;
        dir.y = 0f;
        // A target at the same horizontal spot gives no direction to look along, so nothing turns.
        if (dir.sqrMagnitude < 0.0001f) yield break;

        Quaternion from = transform.rotation;
        Quaternion to = Quaternion.LookRotation(dir);
        float t = 0f;
        while (t < duration)
        {
            t += Time.deltaTime;
            transform.rotation = Quaternion.Slerp(from, to, t / duration);
            yield return null;
        }
        transform.rotation = to;
    }
}
