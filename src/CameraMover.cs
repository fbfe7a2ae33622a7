/*
 * Tweens this object's position and rotation to a target transform over moveDuration, shaped by
 * moveCurve, and plays a sound on each request. A new request stops the running coroutine and
 * starts from the current pose, so moves can be interrupted midway.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake is used.
    /// </summary>
    public static CameraMover Instance;

    [Header("移動設定")]
    public float moveDuration = 1.0f;
    public AnimationCurve moveCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [Header("SE設定（CRI ADX）")]
    public CriWare.CriAtomSource atomSource;

    private Coroutine moveCoroutine;

    void Awake()
    {
        Instance = this;
    }

    public void MoveToTarget(Transform target)
    {
        PlayMoveSound();

        if (moveCoroutine != null)
            StopCoroutine(moveCoroutine);

        moveCoroutine = StartCoroutine(MoveCameraCoroutine(target));
    }

    void PlayMoveSound()
    {
        if (atomSource == null)
            return;

        atomSource.Play();
    }

    System.Collections.IEnumerator MoveCameraCoroutine(Transform target)
    {
        Vector3 startPos = transform.position;
        Quaternion startRot = transform.rotation;

        // The target pose is sampled once, so later movement of the target is not followed.
        Vector3 endPos = target.position;
        Quaternion endRot = target.rotation;

        float time = 0f;

        // With moveDuration at or below 0, the loop is skipped and the end pose is applied at
        // once.
        while (time < moveDuration)
        {
            time += Time.deltaTime;
            float t = time / moveDuration;
            t = moveCurve.Evaluate(t);

            transform.position = Vector3.Lerp(startPos, endPos, t);
            transform.rotation = Quaternion.Lerp(startRot, endRot, t);

            yield return null;
        }

        // The last loop frame can overshoot t = 1, so the exact end pose is written here.
        transform.position = endPos;
        transform.rotation = endRot;
    }
}
