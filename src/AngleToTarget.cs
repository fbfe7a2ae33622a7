/*
 * Shows targetCanvas while targetObject is inside this object's trigger and faces it within
 * maxAngle. On Enter it starts an event: a Fungus block, or AdjustPositionAndRotate.Adjust() for
 * EventType.AnotherMethod. Trigger callbacks keep isColliding current, and Update does the facing
 * test and reads input each frame. DoingEvent freezes all of this from the Enter press until
 * EventActivateAgain() is called.
 */
using Fungus;
using UnityEngine;

public class AngleToTarget : MonoBehaviour
{
    public Transform targetObject;
    public float maxAngle = 45f; // 最大角度
    public Canvas targetCanvas; // 操作を受け取るキャンバス
    public Flowchart targetFlowchart; // 実行するフローチャート
    public string targetBlockName = "start"; // 実行するブロック名

    /// <summary>
    /// Public, and set to true on Enter; while it is true Update returns at once, so the canvas
    /// stays hidden and Enter is ignored.
    /// </summary>
    public bool DoingEvent = false;

    private Collider selfCollider; // 自分自身のCollider
    /// <summary>
    /// Changed only by trigger enter and exit whose collider sits on targetObject's own transform,
    /// so a collider on a child of targetObject does not count.
    /// </summary>
    private bool isColliding = false; // 衝突中フラグ

    // EventType
    public EventType eventType = EventType.Fungus;
    public enum EventType
    {
        Fungus,
        AnotherMethod,
    }
    // Fungusじゃない場合に使う
    [Tooltip("EventTypeをAnotherMethodした場合、以下で場所＆回転補正を実行する")]
    public AdjustPositionAndRotate adjustPositionAndRotate;

    private void Start()
    {
        // Colliderコンポーネントを取得
        selfCollider = GetComponent<Collider>();
        if (selfCollider == null)
        {
            Debug.LogError("This object requires a Collider component.");
        }

        // targetCanvasを非アクティブに設定
        if (targetCanvas != null)
        {
            targetCanvas.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (DoingEvent)
        {
            return;
        }


        if (targetObject == null || targetCanvas == null)
        {
            Debug.LogWarning("Target object or Canvas is not assigned.");
            return;
        }

        // targetObjectの正面方向を取得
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

        // 条件を満たし、衝突している場合、targetCanvasを表示
        if (isFacingSelf && isColliding)
        {
            // isFacingSelf compares the horizontal angle between targetObject's forward and its
            // direction to this object: facing +Z with this object 1 ahead and 1 to the right
            // gives +45, which still passes the default maxAngle of 45.
            targetCanvas.gameObject.SetActive(true);
        }
        else
        {
            targetCanvas.gameObject.SetActive(false);
        }

        // Enterキーが押された場合
        if (isFacingSelf && isColliding && Input.GetKeyDown(KeyCode.Return))
        {
            targetCanvas.gameObject.SetActive(false); // キャンバスを非表示
            DoingEvent = true;
            // Any eventType other than Fungus takes the else branch, which calls Adjust() without
            // a null check on adjustPositionAndRotate.
            if (eventType == EventType.Fungus)
            {
                // targetFlowchartを実行
                if (targetFlowchart != null)
                {
                    targetFlowchart.ExecuteBlock(targetBlockName);
                }
                else
                {
                    Debug.LogWarning("targetFlowchart が設定されていません。");
                }
            }
            else
            {
                // 別のメソッドを呼び出す
                adjustPositionAndRotate.Adjust();
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform == targetObject)
        {
            isColliding = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform == targetObject)
        {
            isColliding = false;

            // targetCanvasを非アクティブに
            if (targetCanvas != null)
            {
                targetCanvas.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Nothing in this class clears DoingEvent, so this must be called once the event is over for
    /// the prompt to work again.
    /// </summary>
    public void EventActivateAgain()
    {
        DoingEvent = false;
    }
}
