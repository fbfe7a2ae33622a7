/*
 * Switches the camera through the CameraManager singleton when an object tagged Player enters this
 * trigger collider.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour
{
    public int cameraIndex; // 切り替えたいカメラのインデックス

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            CameraManager.Instance.SwitchCamera(cameraIndex);
        }
    }
}
