/*
 * Moves an enemy toward the Player-tagged object in discrete steps, then hangs the player from it
 * once close enough. StepMoveLoop runs MoveOneStep whenever the enemy is idle and outside
 * attackRange. Each step follows the first leg of a NavMesh path for moveDuration, halts, then
 * pauses for stopDuration. Within attackRange StopEnemy acts once: it freezes the agent, disables
 * player movement and legs animation, parents the player to this enemy and starts a Fungus block.
 */
using Fungus;
using UnityEngine;
using UnityEngine.AI;

public class EnemyStepChase : MonoBehaviour
{
    [Header("Target")]
    public string playerTag = "Player";

    [Header("Step Settings")]
    public float moveDistance = 1.0f;
    [Tooltip("一歩の移動時間")]
    public float moveDuration = 0.2f; 
    [Tooltip("停止時間")]
    public float stopDuration = 0.8f;  

    [Header("Rotation")]
    public bool rotateTowardPlayer = true;

    [Header("Attack Range")]
    public float attackRange = 1.5f;

    [Header("吊る位置（ローカル座標）")]
    [SerializeField]
    private Vector3 hangLocalPosition = new Vector3(0f, -1.5f, 0f);

    public string blockName = "GameOver";

    private Transform player;
    private NavMeshAgent agent;
    private Animator animator;
    private CRI_SFXManager sfxManager;
    [SerializeField]
    public Flowchart flowchart;
    /// <summary>
    /// isMoving stops the loop from starting a step while one runs; isAttackRange makes StopEnemy
    /// act once until ResumeEnemy clears it.
    /// </summary>
    private bool isMoving;
    private bool isAttackRange;

    private PlayerMove playerMove;
    private Animator playerAnim;

    private LegsAnimatorController legsAnimatorController;


    void Start()
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag(playerTag);
        if (playerObj != null)
        {
            player = playerObj.transform;
        }

        agent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        sfxManager = GetComponent<CRI_SFXManager>();

        playerMove = playerObj.GetComponent<PlayerMove>();
        playerAnim = playerObj.GetComponent<Animator>();

        legsAnimatorController = playerObj.GetComponent<LegsAnimatorController>();

        StartCoroutine(StepMoveLoop());
    }

    System.Collections.IEnumerator StepMoveLoop()
    {
        while (true)
        {
            if (player != null && !isMoving)
            {
                float distance = Vector3.Distance(transform.position, player.position);

                if (distance > attackRange)
                {
                    ResumeEnemy();
                    yield return StartCoroutine(MoveOneStep());
                }
                else
                {
                    StopEnemy();
                }
            }

            yield return null;
        }
    }

    void StopEnemy()
    {
        // Returns early so repeated calls from the loop do not replay the hang.
        if (isAttackRange) return;

        isAttackRange = true;

        agent.isStopped = true;
        agent.ResetPath();
        agent.velocity = Vector3.zero;

        if (animator != null)
        {
            animator.SetBool("death", true);

        }


        playerMove.playerMovableFalse();

        playerAnim.Play("hangedman 1", 0, 0f);

        // At unit scale the default hang offset puts the player 1.5 from the enemy, equal to the
        // default attackRange. The loop therefore keeps taking the stop branch, which returns
        // early here.
        player.transform.SetParent(transform);

        player.transform.localPosition = hangLocalPosition;


        legsAnimatorController.DisableLegsAnimator();

        // 会話させる
        if (flowchart != null)
        {
            flowchart.ExecuteBlock(blockName);
        }

        if (sfxManager != null)
        {
            sfxManager.PlaySFX(1);
        }
    }

    void ResumeEnemy()
    {
        if (!isAttackRange) return;

        isAttackRange = false;

        if (animator != null)
        {
            animator.speed = 1f;
        }
    }

    System.Collections.IEnumerator MoveOneStep()
    {
        isMoving = true;

        // NavMeshPathを計算して屈折点のようなものをとる
        NavMeshPath path = new NavMeshPath();
        // Fewer than two corners means there is no path to walk; the step is skipped after a
        // stopDuration wait.
        if (!agent.CalculatePath(player.position, path) || path.corners.Length < 2)
        {
            isMoving = false;
            yield return new WaitForSeconds(stopDuration);
            yield break;
        }

        // 次の角
        Vector3 stepDir = (path.corners[1] - transform.position).normalized;
        stepDir.y = 0f;

        if (rotateTowardPlayer && stepDir != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(stepDir);
        }

        // With moveDistance 1 the goal is one unit along that line, snapped to NavMesh within 2
        // units when possible.
        Vector3 targetPos = transform.position + stepDir * moveDistance;

        NavMeshHit hit;
        if (NavMesh.SamplePosition(targetPos, out hit, 2f, NavMesh.AllAreas))
        {
            targetPos = hit.position;
        }

        if (animator != null)
        {
            animator.SetTrigger("step");
        }

        if (sfxManager != null)
        {
            sfxManager.PlaySFX(0);
        }

        agent.isStopped = false;

        agent.SetDestination(targetPos);

        // The agent moves only for moveDuration and may stop short of targetPos; with the
        // defaults, each cycle is 0.2 s moving plus 0.8 s waiting.
        yield return new WaitForSeconds(moveDuration);

        // 停止
        agent.isStopped = true;
        agent.ResetPath();
        agent.velocity = Vector3.zero;

        //　距離判定
        if (Vector3.Distance(transform.position, player.position) <= attackRange)
        {
            //　SFXは鳴らす
            StopEnemy();
        }
        else
        {
            yield return new WaitForSeconds(stopDuration);
        }

        isMoving = false;
    }
}
