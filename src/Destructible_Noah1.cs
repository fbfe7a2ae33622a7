/*
 * Sends the Fungus message "start33" to flow on each hit that leaves hp at or below zero.
 */
using UnityEngine;
using CriWare;
using Fungus;

public class Destructible_Noah1 : MonoBehaviour, IDamageable
{
    public int hp = 5;
    public Fungus.Flowchart flow;

    public void TakeDamage(int amount, Vector3 hitPoint, GameObject attacker)
    {
        hp -= amount;
        if (hp <= 0)
        {
            flow.SendFungusMessage("start33");
        }
    }
}
