/*
 * Moves the shared CameraMover to cameraTarget when a Player-tagged collider enters this trigger,
 * ignoring entries until a flag is set 0.2 seconds after Start.
 */
using UnityEngine;

public class CameraMoveTrigger : MonoBehaviour
{
    [Header("移動先")]
    public Transform cameraTarget;

    /// <summary>
    /// Static, so every trigger shares it and it stays true once set.
    /// </summary>
    private static bool isSystemReady = false;

    void Start()
    {
        if (!isSystemReady)
            Invoke(nameof(EnableSystem), 0.2f);
    }

    void EnableSystem()
    {
        isSystemReady = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isSystemReady)
            return;

        if (!other.CompareTag("Player"))
            return;

        if (CameraMover.Instance != null)
        {
            CameraMover.Instance.MoveToTarget(cameraTarget);
        }
    }
}
