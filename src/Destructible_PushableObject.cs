/*
 * Each hit plays a sound, subtracts amount from hp and, if a Player-tagged object was found at
 * Start, knocks the rigidbody away from the attacker.
 */
using UnityEngine;
using CriWare;

public class Destructible_PushableObject : MonoBehaviour, IDamageable
{
    public int hp = 1000000;

    public float pushPower = 3f;

    private Rigidbody rb;
    private Transform player;

    private CriAtomSource sound;

    void Start()
    {
        rb = GetComponent<Rigidbody>();

        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        if (playerObj != null)
            player = playerObj.transform;

        sound = GetComponent<CriAtomSource>();
    }

    public void TakeDamage(int amount, Vector3 hitPoint, GameObject attacker)
    {
        sound.Play();

        hp -= amount;

        if (player != null)
        {
            Vector3 pushDir = (transform.position - attacker.transform.position).normalized;
            // Flattening to the ground plane and normalizing again keeps the impulse at pushPower,
            // turned only by the random yaw below.
            pushDir.y = 0f;
            pushDir.Normalize();

            float yaw = Random.Range(-28f, 28f);

            pushDir = Quaternion.Euler(0, yaw, 0) * pushDir;

            rb.AddForce(pushDir * pushPower, ForceMode.Impulse);
        }
    }
}
