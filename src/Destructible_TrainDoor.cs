/*
 * Breakable door held kinematic until its hp runs out. Each accepted hit plays its hit sound, and
 * the breaking hit plays soundBroken, releases the Rigidbody with a sideways impulse and calls the
 * fade 1.6 seconds later.
 */
using UnityEngine;
using CriWare;
using System.Collections;

public class Destructible_TrainDoor : MonoBehaviour, IDamageable
{
    [SerializeField] private int hp = 3;
    [SerializeField] float breakForce = 10f;

    private CriAtomSource sound;
    public CriAtomSource soundBroken;
    private Rigidbody rb;

    private bool isBroken = false;

    [SerializeField] FadeToScene fade;

    void Awake()
    {
        sound = GetComponent<CriAtomSource>();
        rb = GetComponent<Rigidbody>();

        if (rb != null)
            rb.isKinematic = true; // 最初は固定
    }

    public void TakeDamage(int amount, Vector3 hitPoint, GameObject attacker)
    {
        if (isBroken) return;

        sound.Play();

        hp -= amount;

        if (hp <= 0)
        {
            soundBroken.Play();

            BreakDoor();

            StartCoroutine(BreakCoroutine());
        }
    }

    void BreakDoor()
    {
        // Set before the force is applied, so later TakeDamage calls return at the isBroken guard.
        isBroken = true;

        if (rb != null)
        {
            rb.isKinematic = false;
            rb.AddForce(transform.right * breakForce, ForceMode.Impulse);
        }
    }

    IEnumerator BreakCoroutine()
    {
        yield return new WaitForSeconds(1.6f);

        fade.FadeToSceneGo();
    }
}
