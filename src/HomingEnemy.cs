using UnityEngine;

/// <summary>
/// Missile that turns toward its target and flies at it; ReverseAimTarget sends it back at its launcher.
/// </summary>
public class HomingEnemy : MonoBehaviour
{
    public Transform target;
    public Transform launcher; // 発射したオブジェクト

    [SerializeField] private float speed = 8f;
    [SerializeField] private float turnSpeed = 180f; // 度/秒

    void Update()
    {
        if (target == null) return;

        Vector3 toTarget = target.position - transform.position;
        if (toTarget.sqrMagnitude > 0.0001f)
        {
            Quaternion look = Quaternion.LookRotation(toTarget);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, look, turnSpeed * Time.deltaTime);
        }
        transform.position += transform.forward * (speed * Time.deltaTime);
    }

    public void ReverseAimTarget()
    {
        target = launcher;
    }
}
