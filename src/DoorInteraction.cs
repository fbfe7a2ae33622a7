/*
 * Turns a door into a scene exit. While targetObject, tagged Player, faces this object within
 * maxAngle and its collider bounds overlap this object's, otherDoorRenderer fades to opaque and
 * EnterIcon shows. Pressing Enter plays an optional persistent one-shot sound, records state and
 * calls Initiate.Fade. otherDoorRenderer starts fully transparent from Start, and its alpha lives
 * only in the MaterialPropertyBlock on _BaseColor, which Start seeds and FadeAlpha reads back.
 */
using CriWare;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DoorInteraction : MonoBehaviour
{
    public Transform targetObject; // 基準となるオブジェクト
    public float maxAngle = 45f; // 最大角度（Inspectorで設定可能）
    private Collider selfCollider; // 自分自身のCollider
    public string scene; // 遷移先のシーン名
    public Renderer otherDoorRenderer; // 他方のドアのMeshRenderer
    /// <summary>
    /// Reused for every read and write, so the alpha is a per-renderer override and the shared
    /// material itself is never edited.
    /// </summary>
    private MaterialPropertyBlock propertyBlock;
    public Color loadToColor = Color.black;
    public float fadeSpeed = 3f;

    // Enterアイコン用
    public GameObject EnterIcon;

    private Coroutine fadeCoroutine;
    public float fadeDuration = 0.1f; // フェード時間

    public GameObject oneShotSfxPrefab;

    // zoneInParamの参照
    [SerializeField] public string spawnIdInTarget;

    private void Start()
    {
        // 自分のColliderを取得
        selfCollider = GetComponent<Collider>();
        if (selfCollider == null)
        {
            Debug.LogError("This object requires a Collider component.");
        }

        // 新しいMaterialPropertyBlockを初期化
        propertyBlock = new MaterialPropertyBlock();
        if (otherDoorRenderer != null)
        {
            // 元の色を取得してアルファを0に変更
            otherDoorRenderer.GetPropertyBlock(propertyBlock);
            // A block without _BaseColor takes the material's, so the door keeps its own colour.
            Color currentColor = propertyBlock.HasColor("_BaseColor") ? propertyBlock.GetColor("_BaseColor") : otherDoorRenderer.sharedMaterial.GetColor("_BaseColor");
            currentColor.a = 0f;
            propertyBlock.SetColor("_BaseColor", currentColor);
            otherDoorRenderer.SetPropertyBlock(propertyBlock);
        }

    }

    private void Update()
    {
        if (targetObject == null)
        {
            Debug.LogWarning("Target object is not assigned.");
            return;
        }

        // ターゲットオブジェクトにPlayerタグがなければ絞る
        if (!targetObject.CompareTag("Player"))
        {
            // Logs on every frame while the target lacks the tag.
            Debug.Log("ターゲットはPlayerタグではありません。処理をスキップします。");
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
            isColliding = selfCollider.bounds.Intersects(otherCollider.bounds);
        }

        // otherDoorRendererの透明度を変更
        if (otherDoorRenderer != null)
        {
            // The fade is restarted on every frame, even when targetAlpha has not changed.
            float targetAlpha = isFacingSelf && isColliding ? 1f : 0f;

            // 前回のコルーチンを停止
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
            }

            // 新しいフェードコルーチンを開始
            fadeCoroutine = StartCoroutine(FadeAlpha(targetAlpha));
        }

        if (EnterIcon != null)
        {
            EnterIcon.SetActive(isFacingSelf && isColliding);
        }


        // 条件を満たしている場合、Enterで通過
        if (isFacingSelf && isColliding && Input.GetKeyDown(KeyCode.Return))
        {
            // The spawned copy must have CriOneShotDontDestroy. Its Awake marks it
            // DontDestroyOnLoad, so the sound outlives the scene change and destroys itself once
            // playback stops or fallbackLifetime passes.
            if (oneShotSfxPrefab != null)
            {
                GameObject go = Instantiate(oneShotSfxPrefab);
                CriOneShotDontDestroy oneShot = go.GetComponent<CriOneShotDontDestroy>();
                // After this, the current scene name is saved under the PlayerPrefs key LastDoor
                // and spawnIdInTarget goes to GameStateManager.I.nextSpawnId; fadeSpeed is passed
                // as Initiate.Fade's third argument.
                oneShot.PlayAndAutoDestroy();
            }

            // シーン遷移前に通ったドアを記憶しておく
            PlayerPrefs.SetString("LastDoor", SceneManager.GetActiveScene().name);

            // SpawnIdの記憶
            GameStateManager.I.nextSpawnId = spawnIdInTarget;

            // シーン遷移
            Initiate.Fade(scene, loadToColor, fadeSpeed);
        }
    }

    /// <summary>
    /// Because Update replaces this coroutine on every frame, normally only its first step runs.
    /// Alpha therefore moves deltaTime/fadeDuration of the remaining gap per frame: with a
    /// fadeDuration of 0.1 and 1/60 s frames it goes 0, 0.17, 0.31 and so on toward 1.
    /// </summary>
    private System.Collections.IEnumerator FadeAlpha(float targetAlpha)
    {
        otherDoorRenderer.GetPropertyBlock(propertyBlock);
        // _BaseColor is present in the block because Start wrote it there.
        Color currentColor = propertyBlock.GetColor("_BaseColor");
        float initialAlpha = currentColor.a;
        float elapsedTime = 0f;

        // MaterialPropertyBlockを使用して透明度を滑らかに変更
        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            float newAlpha = Mathf.Lerp(initialAlpha, targetAlpha, elapsedTime / fadeDuration);
            currentColor.a = newAlpha; // アルファ値を変更
            propertyBlock.SetColor("_BaseColor", currentColor);
            otherDoorRenderer.SetPropertyBlock(propertyBlock); // MaterialPropertyBlockを更新
            yield return null; // 次のフレームまで待機
        }

        // 最終的なアルファ値を保証
        currentColor.a = targetAlpha;
        propertyBlock.SetColor("_BaseColor", currentColor);
        otherDoorRenderer.SetPropertyBlock(propertyBlock);
    }

}
