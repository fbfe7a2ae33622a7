/*
 * Drives a NavMeshAgent enemy that loops through attack cycles and staggers back when hurt. The AI
 * coroutine, started in Start, either runs PrayAction or waits, turns, runs to where the target
 * stood and fires one of two slash triggers. PrayAction plays sounds, restarts a ground effect and
 * spawns a projectile. Each frame Update compares a value on Destructible_Bateren with a
 * threshold. When the threshold is reached, KnockBack halts the AI, pushes the agent away from the
 * target, then restarts AI from the top. Public methods restart slash effects and test the slash
 * collider against the player.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(NavMeshAgent))]
public class Bateren : MonoBehaviour
{
    [Header("追跡対象")] [SerializeField]
    private Transform target;

    [Header("待機時間")] [SerializeField] private float waitTime = 2f;
    [Header("Animation Trigger")] [SerializeField]
    private string kamaeTrigger = "kamae";

    [SerializeField] private string slashTrigger = "slash";

    [SerializeField] private string slashTrigger2 = "slash2";

    [Header("斬撃エフェクト")][SerializeField]
    private GameObject slashEffect;
    [SerializeField]
    private GameObject slashEffect2;
    [SerializeField]
    private GameObject slashEffect3;


    private NavMeshAgent agent;
    private CharacterRotate characterRotate;

    private Animator animator;

    private Destructible_Bateren destructible;

    [SerializeField] private float knockBackDistance = 2.0f;

    [SerializeField] private float knockBackWait = 2.0f;

    [SerializeField] private float knockBackSpeed = 10.0f;

    [SerializeField] private float knockBackAcceleration = 70.0f;

    /// <summary>
    /// Threshold that CheckDamage compares against destructible.tes. It starts 4 below the starting
    /// hp and drops by 4 on each knockback, so with hp 20 knockbacks fire at 16, 12, 8 and so on.
    /// </summary>
    private int nextKnockBackHp;

    /// <summary>
    /// Agent speed and acceleration are captured in Awake so KnockBack can restore them after
    /// raising both.
    /// </summary>
    private float normalSpeed;

    private float normalAcceleration;

    /// <summary>
    /// Handle of the running AI loop; KnockBack stops it through this handle and stores the new one
    /// it starts.
    /// </summary>
    private Coroutine aiCoroutine;

    [Header("祈り行動")] [SerializeField] private float prayChance = 0.3f;

    [SerializeField] private float prayTime = 4f;

    public CRI_SFXManager soundManager;
    [SerializeField] private GameObject shotPrefab;
    [SerializeField] private Transform shotSpawnPoint;

    [SerializeField] private GameObject groundShake;

    [Header("攻撃判定Collider（Is Trigger）")]
    [SerializeField] private Collider damageCollider;

    private LifeUI lifeUI;
    private CharacterController playerController;

    public void CheckDamageMyself()
{

    // Compares axis-aligned bounds, so a hit can register slightly outside the real collider
    // shapes.
    if (damageCollider == null || playerController == null)
        return;

    // 斬撃コライダーとプレイヤーように置いたColliderが当たっていれば
    if (damageCollider.bounds.Intersects(playerController.bounds))
    {

        // DamagePlayer reports whether damage applied along with HP before and after; the life UI
        // animates only when it did, for example from 3 to 2.
        GameStateManager.DamageResult result = GameStateManager.I.DamagePlayer(1);

        if (result.damaged)
        {
            Debug.Log("Noaの攻撃がヒット");
            lifeUI.DamageAnimation(result.beforeHp, result.afterHp);

        }
    }
}
    private void Awake()
    {
        // Awake needs Destructible_Bateren on this object, an assigned target and a
        // LifeComponent-tagged object in the scene.
        agent = GetComponent<NavMeshAgent>();
        characterRotate = GetComponent<CharacterRotate>();
        animator = GetComponent<Animator>();
        destructible = GetComponent<Destructible_Bateren>();
        nextKnockBackHp = destructible.hp - 4;
        normalSpeed = agent.speed;
        normalAcceleration = agent.acceleration;

        soundManager = GetComponent<CRI_SFXManager>();

        lifeUI = GameObject.FindGameObjectWithTag("LifeComponent").GetComponent<LifeUI>();

        // The target's CharacterController bounds are what CheckDamageMyself tests against.
        playerController = target.GetComponent<CharacterController>();


    }

    private void Start()
    {
        aiCoroutine = StartCoroutine(AI());
    }

    private void Update()
    {
        CheckDamage();
    }

    private IEnumerator KnockBack()
    {
        animator.SetTrigger("damaged");
        // Raised before the push-back so it runs faster than normal movement; both values are
        // restored after knockBackWait.
        agent.speed = knockBackSpeed;
        agent.acceleration = knockBackAcceleration;

        if (target == null)
        {
            yield break;
        }

        // The AI loop stops here, so it cannot move the agent during the knockback, and starts
        // again from its beginning below.
        if (aiCoroutine != null)
        {
            StopCoroutine(aiCoroutine);
        }

        //　少し止まってひるんでるように見せる
        agent.isStopped = true;
        yield return new WaitForSeconds(0.1f);

        // Retreat runs from the target through this enemy: with knockBackDistance 2 the goal is 2
        // units farther away, snapped to NavMesh within 2 units. If no point is found, the enemy
        // just stays stopped through the wait.
        Vector3 awayFromTarget = (transform.position - target.position).normalized;
        Vector3 desiredPosition = transform.position + awayFromTarget * knockBackDistance;
        if (NavMesh.SamplePosition(desiredPosition, out NavMeshHit hit, 2.0f, NavMesh.AllAreas))
        {
            agent.isStopped = false;
            agent.SetDestination(hit.position);

            // Waits until the path is computed and the agent is within stoppingDistance of the
            // sampled point.
            while (agent.pathPending || agent.remainingDistance > agent.stoppingDistance)
            {
                yield return null;
            }
        }

        agent.isStopped = true;
        yield return new WaitForSeconds(knockBackWait);

        agent.speed = normalSpeed;
        agent.acceleration = normalAcceleration;
        // Clears the knockback path so the restarted AI begins from a halted agent.
        agent.ResetPath();
        agent.isStopped = true;

        if (aiCoroutine != null)
        {
            // Restarts the AI from its beginning so an attack in progress before the hit is
            // abandoned.
            StopCoroutine(aiCoroutine);
        }

        aiCoroutine = StartCoroutine(AI());
    }

    private void CheckDamage()
    {
        if (destructible == null) return;
        if (destructible.tes <= nextKnockBackHp)
        {
            // The threshold is lowered before starting the coroutine, so one drop triggers one
            // KnockBack; another needs a further 4-point fall.
            nextKnockBackHp = nextKnockBackHp - 4;
            StartCoroutine(KnockBack());
        }
    }

    private IEnumerator AI()
    {
        while (true)
        {
            // One roll per pass: with prayChance 0.3 about three passes in ten pray instead of
            // attacking.
            if (Random.value < prayChance)
            {
                yield return StartCoroutine(PrayAction());
                continue;
            }

            agent.isStopped = true;

            yield return new WaitForSeconds(waitTime);

            if (target == null)
            {
                continue;
            }

            // 攻撃前まわれ右

            if (characterRotate != null)
            {
                characterRotate.RotateTargetTo(target.gameObject, 0.3f);
                yield return new WaitForSeconds(0.3f);
            }

            // The destination is the target's position at this moment, and the agent does not
            // follow if the target keeps moving.
            Vector3 dest = target.position;
            agent.isStopped = false;
            agent.SetDestination(dest);
            animator.SetTrigger(kamaeTrigger);

            // The slash fires only after the agent has reached that captured point.
            while (agent.pathPending || agent.remainingDistance > agent.stoppingDistance)
            {
                yield return null;
            }

            // Even split between the two slash animations.
            if (Random.value < 0.5f)
            {
                animator.SetTrigger(slashTrigger);
            }
            else
            {
                animator.SetTrigger(slashTrigger2);
            }
        }
    }

    private IEnumerator PrayAction()
    {
        soundManager.PlaySFX(3);

        agent.ResetPath();
        agent.isStopped = true;

        if (characterRotate != null)
        {
            characterRotate.RotateTargetTo(target.gameObject, 0.3f);
            yield return new WaitForSeconds(0.3f);
        }

        animator.SetBool("pray", true);

        // With prayTime 4 the timing is a 0.3 s turn, 2.5 s to the sounds, shake and shot, then
        // 2.5 s more until pray ends. That is about 5.3 s in all before the AI loop continues.
        yield return new WaitForSeconds(2.5f);

        soundManager.PlaySFX(5);
        soundManager.PlaySFX(4);

        if (groundShake != null)
        {
            // Turning the object off first makes the shake restart from its enable, even if it is
            // still active from an earlier prayer.
            groundShake.SetActive(false);
            groundShake.transform.position = transform.position;
            groundShake.transform.rotation = transform.rotation;
            groundShake.SetActive(true);
        }

        ShotCollider(); 

        yield return new WaitForSeconds(prayTime - 1.5f);
        animator.SetBool("pray", false);
    }

    //遠距離攻撃処理
    public void ShotCollider()
    {
        if (shotPrefab == null)
        {
            return;
        }

        Vector3 spawnPos;
        if (shotSpawnPoint != null)
        {
            spawnPos = shotSpawnPoint.position;
        }
        else
        {
            // Without a spawn point the shot appears 1.2 units in front of this enemy, using its
            // rotation.
            spawnPos = transform.position + transform.forward * 1.2f;
        }

Instantiate(shotPrefab, spawnPos, transform.rotation);

    }

    //切り裂く攻撃はエフェクトを出す処理
    public void Slash()
    {
        // Same off-then-on toggle, so the effect restarts even while it is still showing.
        slashEffect.SetActive(false);
        slashEffect.SetActive(true);
    }


    public void Slash2()
    {
        slashEffect2.SetActive(false);
        slashEffect2.SetActive(true);
    }

     public void Slash3()
    {
        slashEffect3.SetActive(false);
        slashEffect3.SetActive(true);
    }

}
