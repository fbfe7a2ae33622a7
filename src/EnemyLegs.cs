/*
 * Moves a NavMeshAgent enemy between two states. In Chase it follows the target while the distance
 * lies between stopRange and chaseRange, and halts otherwise. Each Chase frame also has a small
 * random chance to switch to Retreat. Retreat picks a point away from the target and backs toward
 * it while turning to face the target, then returns to Chase on arrival. Public methods gate knife
 * damage to the player and play a footstep sound.
 */
using UnityEngine;
using UnityEngine.AI;
using CriWare;

public class EnemyLegs : MonoBehaviour
{
    [Header("ターゲット")]
    [SerializeField] private Transform target;

    public CriAtomSource footstep;

    [Header("距離設定")]
    [SerializeField] private float chaseRange = 12f;
    [SerializeField] private float stopRange = 2f;

    [Header("後退行動")]
    [SerializeField] private float retreatDistance = 5f;
    [SerializeField] private float retreatChance = 0.01f;
    [SerializeField] private float arriveThreshold = 0.3f;

    [Header("回転速度")]
    [SerializeField] private float rotateSpeed = 10f;

    private NavMeshAgent agent;
    private LifeUI lifeUI;
    private bool attackable = true;

    private enum State
    {
        Chase,
        Retreat
    }

    private State currentState;
    private Vector3 retreatTarget;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        lifeUI = GameObject.FindGameObjectWithTag("LifeComponent").GetComponent<LifeUI>();
    }

    void Update()
    {
        if (!target) return;

        float dist = Vector3.Distance(transform.position, target.position);

        switch (currentState)
        {
            case State.Chase:
                UpdateChase(dist);
                break;

            case State.Retreat:
                UpdateRetreat();
                break;
        }
    }

    void UpdateChase(float dist)
    {
        // 確率で後退開始
        if (Random.value < retreatChance)
        {
            StartRetreat();
            return;
        }

        // 追跡中
        if (dist <= chaseRange && dist > stopRange)
        {
            agent.updateRotation = true;   // NavMeshAgentが回転担当
            agent.isStopped = false;
            agent.SetDestination(target.position);
        }
        else
        {
            agent.isStopped = true;
            agent.updateRotation = false;  // ここで回転を止める
            agent.ResetPath();
        }
    }

    void StartRetreat()
    {
        // 後退中はNavMeshAgentの回転を止める
        agent.updateRotation = false;

        // 後退開始時にだけ回転（構え）
        LookAtTarget();

        // The point is retreatDistance away from the target, swung by up to 45 degrees either way;
        // with 5, it lands 5 units back at a random angle.
        Vector3 backDir = (transform.position - target.position).normalized;
        float randomYaw = Random.Range(-45f, 45f);
        backDir = Quaternion.Euler(0, randomYaw, 0) * backDir;

        retreatTarget = transform.position + backDir * retreatDistance;

        agent.isStopped = false;
        agent.SetDestination(retreatTarget);

        currentState = State.Retreat;
    }

    void UpdateRetreat()
    {
        // 後退中ずっと足をプレイヤーへ向ける
        LookAtTarget();

        // 到着判定
        if (!agent.pathPending && agent.remainingDistance <= arriveThreshold)
        {
            agent.isStopped = true;
            agent.updateRotation = false;  // 回転を止めたまま
            agent.ResetPath();

            currentState = State.Chase;
        }
    }

    void LookAtTarget()
{
    if (!target) return;

    Vector3 dir = target.position - transform.position;
    dir.y = 0f;

    // Skips when the target is almost on top of this enemy, where LookRotation would get a
    // near-zero vector.
    if (dir.sqrMagnitude < 0.001f) return;

    Quaternion lookRot = Quaternion.LookRotation(dir);

    // Turns by a fraction deltaTime*rotateSpeed of the remaining angle each frame, about 0.17 at
    // 60 fps with 10.
    transform.rotation = Quaternion.Slerp(
        transform.rotation,
        lookRot,
        Time.deltaTime * rotateSpeed
    );
}

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, chaseRange);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, stopRange);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(retreatTarget, 0.3f);
    }

        public void PlayFootstep()
    {
        if (footstep != null)
        {
            footstep.Play();
        }
    }


    /// <summary>
    /// EnableAttack and DisableAttack gate OnKnifeHitPlayer; attackable starts true, so hits count
    /// until disabled.
    /// </summary>
    public void EnableAttack()
{
    attackable = true;
}

public void DisableAttack()
{
    attackable = false;
}

public void OnKnifeHitPlayer()
{
    if (!attackable) return;  // 攻撃可能じゃないなら無効
    DoDamage();
}

private void DoDamage()
{
    GameStateManager.DamageResult result = GameStateManager.I.DamagePlayer(1);

    if (result.damaged)
    {
        lifeUI.DamageAnimation(result.beforeHp, result.afterHp);
    }
}
}
