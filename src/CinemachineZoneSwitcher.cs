/*
 * When the tagged object enters this trigger, raises targetCamera to activePriority and lowers
 * each other listed camera to inactivePriority, so the highest-priority camera takes over.
 */
using Unity.Cinemachine;
using UnityEngine;

public class CinemachineZoneSwitcher : MonoBehaviour
{
    [Header("Cinemachine Cameras")]
    public CinemachineCamera targetCamera;

    [Header("Player Tag")]
    public string playerTag = "Player";

    [Tooltip("このカメラの優先度")]
    public int activePriority = 10;

    [Tooltip("非アクティブ時の優先度")]
    public int inactivePriority = 0;

    [Header("他に優先度を下げるCamera")]
    public CinemachineCamera[] otherCameras;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(playerTag)) return;

        // このカメラを優先
        if (targetCamera != null)
        {
            targetCamera.Priority.Value = activePriority;
        }

        // 他カメラを下げる
        foreach (var cam in otherCameras)
        {
            if (cam != null && cam != targetCamera)
            {
                cam.Priority.Value = inactivePriority;
            }
        }
    }
}
