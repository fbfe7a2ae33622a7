/*
 * Forwards a Player-tagged trigger entry to the assigned manager with this object's fixed zone
 * index, and the manager decides whether the camera moves.
 */
using UnityEngine;

public class CameraZoneReporter : MonoBehaviour
{
    [SerializeField] private CameraZoneManagerForMove switcher;
    [SerializeField] private int zoneIndex;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        if (switcher == null) return;

        switcher.SwitchToZone(zoneIndex);
    }
}
