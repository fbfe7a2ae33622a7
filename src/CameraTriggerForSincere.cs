/*
 * Switches the camera through the CameraManagerForSincere singleton instead, when a Player-tagged
 * collider enters this trigger.
 */
using UnityEngine;

public class CameraTriggerForSincere : MonoBehaviour
{
    public int cameraIndex; // 切り替えたいカメラのインデックス

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            CameraManagerForSincere.Instance.SwitchCamera(cameraIndex);
        }
    }
}
