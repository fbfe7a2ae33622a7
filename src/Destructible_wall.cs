/*
 * Keeps wall fragments frozen until damage drives hp to 0 or below, then releases them with an
 * outward impulse. Start makes each fragment kinematic and gravity-free. DestroyWall, reached from
 * TakeDamage or called directly, turns physics back on and pushes every piece along breakDirection
 * plus a random scatter.
 */
using UnityEngine;
using CriWare;

public class Destructible_wall : MonoBehaviour, IDamageable
{
    public int hp = 3;

    [Header("壁の破片")]
    [SerializeField]
    private Rigidbody[] fragments;

    [Header("吹き飛ぶ力")]
    [SerializeField]
    private float explosionForce = 5f;

    [Header("ランダムな散らばり")]
    [SerializeField]
    private float randomForce = 2f;

    [Header("壁の向こう側方向")]
    [SerializeField]
    private Vector3 breakDirection = Vector3.forward;

    /// <summary>
    /// Makes the release and the sound happen once, while SceneTrigger is activated before this
    /// check on every call.
    /// </summary>
    private bool destroyed = false;

    private CriAtomSource sound;

    [SerializeField] private GameObject SceneTrigger;

    public void TakeDamage(int amount, Vector3 hitPoint, GameObject attacker)
    {
        hp -= amount;
        if (hp <= 0) DestroyWall();
    }

    private void Start()
    {
        foreach (var f in fragments)
        {
            if (f == null) continue;
            f.isKinematic = true;
            f.useGravity = false;
        }

        sound = GetComponent<CriAtomSource>();
    }

    public void DestroyWall()
    {
        SceneTrigger.SetActive(true);
        if (destroyed) return;

        sound.Play();

        destroyed = true;

        Vector3 dir = breakDirection.normalized;

        foreach (var f in fragments)
        {
            if (f == null) continue;

            f.isKinematic = false;
            f.useGravity = true;

            // With randomForce 2, the offset spans ±2 on x and z but only ±1 on y.
            Vector3 randomOffset = new Vector3(
                Random.Range(-1f, 1f),
                Random.Range(-0.5f, 0.5f),
                Random.Range(-1f, 1f)
            ) * randomForce;

            Vector3 force = dir * explosionForce + randomOffset;

            f.AddForce(force, ForceMode.Impulse);
        }
    }
}
