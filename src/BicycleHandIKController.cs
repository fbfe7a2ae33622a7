/*
 * Each IK pass moves both hand goals toward their target transforms through smoothed position and
 * rotation, optionally leans the upper body with a look-at toward chestTarget, then caps each
 * hand's distance from the same-side upper leg bone. The smoothed values persist in fields between
 * passes. A zero vector or identity rotation counts as not started and snaps straight to the
 * target.
 */
using UnityEngine;

public class BicycleHandIKController : MonoBehaviour
{
    public Animator animator;

    [Header("Hand Targets")]
    public Transform leftHandTarget;
    public Transform rightHandTarget;


    [Header("Upper body adjustment")]
    // 上半身を少しだけ前に倒すためのターゲット（例：ハンドルと肩の間やや上）
    public Transform chestTarget;

    [Header("IK Settings")]
    public float ikWeight = 1f;

    /// <summary>
    /// Each lerp factor is deltaTime times this rate; at 60 fps a value of 15 closes about a
    /// quarter of the remaining gap per frame.
    /// </summary>
    public float positionLerp = 15f;
    public float rotationLerp = 15f;
    /// <summary>
    /// Overall look-at weight; the body and head weights are fixed at 0.3 and 0.6 below.
    /// </summary>
    public float bodyLookWeight = 0.4f;

    private Vector3 smoothLeftPos;
    private Quaternion smoothLeftRot;
    private Vector3 smoothRightPos;
    private Quaternion smoothRightRot;

    void OnAnimatorIK(int layerIndex)
    {
        // Both hand targets are read unconditionally below, so they must be assigned.
        if (!animator) return;

        // 胸・背骨を「見る」だけでかすかに前傾させる
        if (chestTarget)
        {
            animator.SetLookAtWeight(bodyLookWeight, 0.3f, 0.6f);
            animator.SetLookAtPosition(chestTarget.position);
        }

        // --- 左手 ---
        smoothLeftPos = Vector3.Lerp(
            smoothLeftPos == Vector3.zero ? leftHandTarget.position : smoothLeftPos,
            leftHandTarget.position,
            Time.deltaTime * positionLerp
        );

        // Like the position above, the rotation starts from the target itself while the field
        // still holds identity, then slerps toward it.
        smoothLeftRot = Quaternion.Slerp(
            smoothLeftRot == Quaternion.identity ? leftHandTarget.rotation : smoothLeftRot,
            leftHandTarget.rotation,
            Time.deltaTime * rotationLerp
        );

        animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, ikWeight);
        animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, ikWeight);
        animator.SetIKPosition(AvatarIKGoal.LeftHand, smoothLeftPos);
        animator.SetIKRotation(AvatarIKGoal.LeftHand, smoothLeftRot);

        // --- 右手 ---
        smoothRightPos = Vector3.Lerp(
            smoothRightPos == Vector3.zero ? rightHandTarget.position : smoothRightPos,
            rightHandTarget.position,
            Time.deltaTime * positionLerp
        );

        smoothRightRot = Quaternion.Slerp(
            smoothRightRot == Quaternion.identity ? rightHandTarget.rotation : smoothRightRot,
            rightHandTarget.rotation,
            Time.deltaTime * rotationLerp
        );

        animator.SetIKPositionWeight(AvatarIKGoal.RightHand, ikWeight);
        animator.SetIKRotationWeight(AvatarIKGoal.RightHand, ikWeight);
        animator.SetIKPosition(AvatarIKGoal.RightHand, smoothRightPos);
        animator.SetIKRotation(AvatarIKGoal.RightHand, smoothRightRot);

        // 手が腰より後ろにいかないように最大距離を制限
        float maxHandDistance = 0.8f; // 腰から手ターゲットまでの最大距離
        // Runs after the smoothed goals are set, so when a target is over 0.8 from the bone, the
        // clamped point replaces the smoothed position.
        LimitHandDistance(AvatarIKGoal.LeftHand, leftHandTarget, maxHandDistance);
        LimitHandDistance(AvatarIKGoal.RightHand, rightHandTarget, maxHandDistance);
    }

    /// <summary>
    /// Tests and clamps using the raw target position, not the smoothed one. Within range, the goal
    /// is left as set. For example, a target 1.0 along +Z places the goal at bone + (0, 0, 0.8).
    /// </summary>
    void LimitHandDistance(AvatarIKGoal goal, Transform target, float maxDistance)
    {
        // 腰ボーンの位置
        Vector3 hipPos = animator.GetBoneTransform(goal == AvatarIKGoal.LeftHand ? HumanBodyBones.LeftUpperLeg : HumanBodyBones.RightUpperLeg).position;

        // 距離が maxDistance を超えていたら制限
        if (Vector3.Distance(hipPos, target.position) > maxDistance)
        {
            // target の方向を保持しつつ maxDistance に制限
            Vector3 dir = (target.position - hipPos).normalized;
            Vector3 clampedPos = hipPos + dir * maxDistance;

            animator.SetIKPosition(goal, clampedPos);
        }
    }

}
