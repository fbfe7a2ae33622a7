/*
 * Calls ReverseAimTarget on this object's HomingEnemy whenever a hit leaves hp at or below zero,
 * including on every later hit.
 */
using UnityEngine;

public class Destructible_Missile: MonoBehaviour, IDamageable
{
    public int hp = 1;

    private HomingEnemy homingEnemy;

    private void Start()
    {
        homingEnemy = GetComponent<HomingEnemy>();
    }

    public void TakeDamage(int amount, Vector3 hitPoint, GameObject attacker)
    {
        hp -= amount;
        if (hp <= 0)
        {


            homingEnemy.ReverseAimTarget();
        }
    }
}
