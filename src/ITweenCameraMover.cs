/*
 * Moves this object to the position and rotation of targets[index] over a given duration using
 * iTween, after checking the index and stopping the previous tween by name.
 */
using UnityEngine;

public class ITweenCameraMover : MonoBehaviour
{
    [Header("移動先（位置・回転の参照）を配列で設定")]
    [SerializeField] private Transform[] targets;

    [Header("iTween名（同時Tweenを上書きしたい時に使う）")]
    [SerializeField] private string tweenName = "ITweenMover_Move";

    public void Move(int index, float duration)
    {
        if (targets == null || targets.Length == 0)
        {
            Debug.LogWarning(name + ": targetsが未設定です。InspectorでTargetsを設定してください。");
            return;
        }

        // Callers such as the zone manager pass their zone index straight through, so targets must
        // line up with those zones.
        if (index < 0 || index >= targets.Length)
        {
            Debug.LogWarning(name + ": indexが範囲外です。index=" + index + ", targets.Length=" + targets.Length);
            return;
        }

        // Position and rotation are read once here, and both tweens run in parallel with the same
        // time and easing; negative durations become 0.
        Transform t = targets[index];
        if (t == null)
        {
            Debug.LogWarning(name + ": targets[" + index + "] が null です。");
            return;
        }

        // 既存Tweenを止め、上書き対象をこのスクリプトで持つ（誰が動かしてるか分かる）
        iTween.StopByName(gameObject, tweenName);

        // 位置
        iTween.MoveTo(
            gameObject,
            iTween.Hash(
                "name", tweenName,
                "position", t.position,
                "time", Mathf.Max(0f, duration),
                "easetype", iTween.EaseType.easeInOutSine
            )
        );

        // 回転
        iTween.RotateTo(
            gameObject,
            iTween.Hash(
                "name", tweenName + "_rot",
                "rotation", t.eulerAngles,
                "time", Mathf.Max(0f, duration),
                "easetype", iTween.EaseType.easeInOutSine
            )
        );
    }
}
