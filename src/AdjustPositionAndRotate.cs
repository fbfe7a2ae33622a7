/*
 * Walks the character to PositionTarget and turns it toward RotateTarget before handing control to
 * a Fungus flowchart. Adjust() only raises adjusting. Update then steers the NavMeshAgent each
 * frame while the character is farther than allowRange. Once inside that range, Update stops the
 * agent and calls RotateTowardsTarget, which snaps the heading, clears adjusting, re-enables the
 * CharacterController and sends the Fungus message "start".
 */
using Fungus;
using UnityEngine;
using UnityEngine.AI;

public class AdjustPositionAndRotate : MonoBehaviour
{
    // デフォルトキャラクター
    private CharacterController characterController;
    private NavMeshAgent m_navMeshAgent;
    private Animator anim;

    public float allowRange = 1f; // PositionTargetに到達したとみなす距離

    private bool hasRotated = false;

    [SerializeField] private Flowchart flowchart;

    public bool adjusting = false; // セット済みかどうか

    public GameObject PositionTarget; // 移動先
    public GameObject RotateTarget; // 回転先

    private void Start()
    {
        characterController = GetComponent<CharacterController>();
        // The object needs all three components, because they are used without checks; a stopping
        // distance of 0 leaves the arrival decision to allowRange.
        m_navMeshAgent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();

        // NavMeshAgentの設定を変更して、目的地に近づくように調整
        m_navMeshAgent.stoppingDistance = 0f; // 目的地に近づく距離を0に設定
    }

    void Update()
    {
        if (adjusting)
        {
            // Animatorのすべてのトリガーをリセット
            anim.SetBool("Run", false);
            anim.SetBool("TurnRight", false);
            anim.SetBool("TurnLeft", false);
            anim.SetBool("Walk", false);
            // The CharacterController is turned off during adjustment so it does not move the
            // character against the agent; the turn at the end turns it back on.
            characterController.enabled = false;

            // The frame ends here until both targets are assigned; by then the animator flags and
            // the controller have already been switched off.
            if (PositionTarget == null || RotateTarget == null) return;

            // 初回のターゲットへの移動処理
            float distance = Vector3.Distance(transform.position, PositionTarget.transform.position);
            Debug.Log("distance=" + distance);

            // パスするときは「EventWalk」をtrueにする
            if (distance > allowRange)
            {
                m_navMeshAgent.isStopped = false;
                m_navMeshAgent.SetDestination(PositionTarget.transform.position);
                anim.SetBool("EventWalk", true);
            }
            else
            {
                // 目的地に到着したら、"EventWalk"をfalseにして、回転先の方向を向く
                if (!hasRotated)
                {
                    anim.SetBool("EventWalk", false);
                    m_navMeshAgent.isStopped = true;
                    m_navMeshAgent.velocity = Vector3.zero;

                    // 回転を行う
                    RotateTowardsTarget();
                }
            }
        }
        else
        {
            m_navMeshAgent.isStopped = true;
            anim.SetBool("EventWalk", false);

            // adjustingがfalseに戻ったらhasRotatedをリセットして次の回転を可能にする
            hasRotated = false;
        }
    }

    /// <summary>
    /// Turns in one step with no interpolation, and drops the height after normalising: a target 3
    /// right, 5 up and 4 ahead gives (0.42, 0.71, 0.57), which faces the same way as (3, 0, 4).
    /// </summary>
    private void RotateTowardsTarget()
    {
        // 現在のオブジェクトから回転先へのベクトルを計算
        Vector3 directionToRotate = (RotateTarget.transform.position - transform.position).normalized;

        // オブジェクトを回転先の方向に回転させる（Y軸方向にのみ回転）
        Quaternion targetRotation = Quaternion.LookRotation(new Vector3(directionToRotate.x, 0, directionToRotate.z));

        // 回転を適用
        transform.rotation = targetRotation;

        hasRotated = true; // 回転が完了したのでフラグを立てる
        adjusting = false;
        characterController.enabled = true;

        // Fungusにメッセージを送信
        flowchart.SendFungusMessage("start");
    }

    public void Adjust()
    {
        Debug.Log("AdjustPositionAndRotate: Adjust called");
        adjusting = true;
    }
}
