/*
 * After the Aim stage of each camera update, limits the camera orientation's pitch to
 * minPitch..maxPitch while keeping yaw and roll.
 */
using Unity.Cinemachine;
using UnityEngine;

[ExecuteAlways]
public class CinemachineClampPitchExtension : CinemachineExtension
{
    [Header("上下角度制限（度）")]
    public float minPitch = -30f;
    public float maxPitch = 15f;

    protected override void PostPipelineStageCallback(
        CinemachineVirtualCameraBase vcam,
        CinemachineCore.Stage stage,
        ref CameraState state,
        float deltaTime)
    {
        // Aim（姿勢確定後）
        if (stage != CinemachineCore.Stage.Aim)
            return;

        Vector3 eulerAngles = state.RawOrientation.eulerAngles;

        // ここでX角度を -180〜180 に正規化する
        float pitch = eulerAngles.x;
        // eulerAngles yields 0..360, so values above 180 are shifted down; for example, 350
        // becomes -10, which then passes the clamp unchanged.
        if (pitch > 180f)
            pitch -= 360f;

        // 上下制限
        pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

        eulerAngles.x = pitch;
        state.RawOrientation = Quaternion.Euler(eulerAngles);
    }
}
