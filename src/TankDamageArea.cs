/*
 * Forwards trigger contacts from Player-tagged colliders to the owning tank's hit handler.
 */
using UnityEngine;

public class TankDamageArea : MonoBehaviour
{
    [SerializeField] private TankSplineMover owner;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            owner.OnPlayerHit();
        }
    }
}
