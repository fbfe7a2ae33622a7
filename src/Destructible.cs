/*
 * Unity component whose hp drops by each damage amount it receives.
 */
using UnityEngine;

public class Destructible : MonoBehaviour, IDamageable
{
    public int hp = 3;
    /// <summary>
    /// Only amount is used; hp can go below zero, e.g. 3 minus 5 gives -2.
    /// </summary>
    public void TakeDamage(int amount, Vector3 hitPoint, GameObject attacker) { hp -= amount; }
}
