using UnityEngine;

/// <summary>
/// Anything the guitar swing can hurt; AlternatingBatSwing finds it on the hit collider's parents.
/// </summary>
public interface IDamageable
{
    void TakeDamage(int amount, Vector3 hitPoint, GameObject attacker);
}
