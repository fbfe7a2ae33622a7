/*
 * Knocks a stand over on its first lethal hit. It plays its own sound and applies one random
 * sideways impulse above its pivot, then calls StartCrash on its CrashEffect 1.2 seconds later.
 */
using UnityEngine;

public class Destructible_DripStand : MonoBehaviour, IDamageable
{
    public int hp = 1;
    Rigidbody rb;

    private bool isDead = false;
    [Header("倒れる力")]
    [SerializeField] float fallForce = 300f;   // 倒れる力を強く
    [SerializeField] float upwardForce = 100f; // 上に少し力

    private CriWare.CriAtomSource sound;
    private CrashEffect crash;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        sound = GetComponent<CriWare.CriAtomSource>(); // 自身の音源を使う
        crash = GetComponent<CrashEffect>();
    }

    public void TakeDamage(int amount, Vector3 hitPoint, GameObject attacker)
    {
        if (isDead) return;

        hp -= amount;
        if (hp <= 0)
        {
            sound.Play(); // 倒れたときにSE再生
            isDead = true;

            // 力を加える位置
            Vector3 forcePoint = transform.position + Vector3.up * 1f;

            // 倒れる方向（少しランダムに左右）
            Vector3 fallDir = (transform.right * Random.Range(-1f, 1f)
                             + transform.forward * Random.Range(-1f, 1f)).normalized;
            // Adding upwardForce/fallForce to the unit direction makes the upward part equal
            // upwardForce after scaling by fallForce. With 300 and 100, this gives an impulse of
            // 300 sideways and 100 up. If both random values are 0, the normalized vector is zero
            // and only the 100 upward remains.
            fallDir += Vector3.up * (upwardForce / fallForce); // 上に力を加える

            // 力を加える
            rb.AddForceAtPosition(fallDir * fallForce, forcePoint, ForceMode.Impulse);
            

            StartCoroutine(CallCrashEffect());
        }
    }

    System.Collections.IEnumerator CallCrashEffect()
    {
        yield return new WaitForSeconds(1.2f);

        crash.StartCrash();
    }
}
