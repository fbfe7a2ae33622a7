/*
 * Lets the player start a Fungus block at a door. Each frame it checks that targetObject is tagged
 * Player, faces this object within maxAngle on the horizontal plane and overlaps it. It shows
 * EnterIcon to match and runs blockName on Enter. Overlap is tested directly from collider bounds
 * every frame, not from trigger events.
 */
using UnityEngine;
using Fungus;

public class DoorConversation : MonoBehaviour
{
    public Transform targetObject; // 基準となるオブジェクト
    public float maxAngle = 45f; // 最大角度（Inspectorで設定可能）
    public Flowchart flowchart; // Fungusのフローチャート
    public string blockName = "Start"; // 実行するブロック名

    public GameObject EnterIcon; // 入室ボタン

    private Collider selfCollider; // 自分自身のCollider

    private void Start()
    {
        // 自分のColliderを取得
        selfCollider = GetComponent<Collider>();
        if (selfCollider == null)
        {
            Debug.LogError("Colliderが必要です");
        }

        if (flowchart == null)
        {
            Debug.LogError("Flowchartが設定されていません");
        }

        if( EnterIcon != null)
        {
            EnterIcon.SetActive(false);
        }
    }

    private void Update()
    {
        // ターゲットオブジェクトがなければ何もしない
        if (targetObject == null || flowchart == null)
        {
            // EnterIcon keeps its last state on frames that these early returns skip.
            return;
        }

        // ターゲットオブジェクトにPlayerタグがなければ絞る
        if (!targetObject.CompareTag("Player"))
        {
            return;
        }

        // ターゲットオブジェクトの正面方向を取得
        Vector3 forward = new Vector3(targetObject.forward.x, 0, targetObject.forward.z).normalized;

        // targetObject から自分自身への方向を計算
        Vector3 toObject = new Vector3(
            transform.position.x - targetObject.position.x,
            0,
            transform.position.z - targetObject.position.z
        ).normalized;

        // targetObjectの正面方向から自分自身への角度
        float angle = Vector3.SignedAngle(forward, toObject, Vector3.up);

        // 正面に向かっているかを判定
        bool isFacingSelf = Mathf.Abs(angle) <= maxAngle;

        // 衝突を検出
        bool isColliding = false;
        Collider otherCollider;
        if (selfCollider != null && targetObject.TryGetComponent<Collider>(out otherCollider))
        {
            // Collider.bounds are world axis-aligned boxes, so rotated or round colliders can
            // count as touching slightly before their shapes meet.
            isColliding = selfCollider.bounds.Intersects(otherCollider.bounds);
        }

        // 正面を向き、衝突している場合に入室可能
        bool isEnterable = isFacingSelf && isColliding;

        if (EnterIcon != null)
        {
            EnterIcon.SetActive(isEnterable);
        }

        // Enterキーでフローチャート起動
        if (isEnterable && Input.GetKeyDown(KeyCode.Return) && !flowchart.HasExecutingBlocks())
        {
            // Enter is ignored while the flowchart is running any block, so the conversation
            // cannot be restarted partway through.
            flowchart.ExecuteBlock(blockName);
        }
    }
}
