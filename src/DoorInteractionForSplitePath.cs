/*
 * Lets the player leave the scene through a door. Each frame Update checks two things: that the
 * target faces the door within maxAngle on the horizontal plane, and that their collider bounds
 * overlap. While both hold, another door renderer fades in and an enter icon shows; otherwise the
 * renderer fades out. Pressing Return then plays a one-shot sound, stores the scene name and spawn
 * id, and fades to scene, or to sceneAnother after SwitchToBeSpecial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DoorInteractionForSplitePath : MonoBehaviour
{
    public Transform targetObject; // 対象のゲームオブジェクト
    private Collider selfCollider; // このオブジェクトのCollider
    public string scene;         // 遷移先のシーン名
    public string sceneAnother;         // 別の特別な遷移先のシーン名
    public Renderer otherDoorRenderer; // もう片方のドアRenderer
    public float maxAngle = 45f;       // 前方方向の許容角度

    public Color loadToColor = Color.black;
    public float fadeSpeed = 3f;
    /// <summary>
    /// One block is reused for reading and writing the other door's _BaseColor, so the alpha
    /// carries over between fades.
    /// </summary>
    private MaterialPropertyBlock propertyBlock; // マテリアルプロパティブロックを使用

    public float fadeDuration = 0.1f; // α値を0.1秒でフェード
    private Coroutine fadeCoroutine;  // 現在動作中のフェードコルーチン

    public GameObject EnterIcon;

    public GameObject oneShotSfxPrefab;
    // 行先を選ぶときに使うやつ
    [SerializeField] public string spawnIdInTarget;
    [SerializeField] public bool specialCase;
    private void Start()
    {
        // このオブジェクトのColliderを取得
        selfCollider = GetComponent<Collider>();
        if (selfCollider == null)
        {
            Debug.LogError("This object requires a Collider component.");
        }

        // MaterialPropertyBlockを初期化
        propertyBlock = new MaterialPropertyBlock();

        // 初期状態でα値を0に設定
        if (otherDoorRenderer != null)
        {
            // Reads the existing block first so that only the alpha of _BaseColor changes and any
            // other per-renderer overrides are kept; without _BaseColor in it the material's is used.
            otherDoorRenderer.GetPropertyBlock(propertyBlock);
            Color color = propertyBlock.HasColor("_BaseColor") ? propertyBlock.GetColor("_BaseColor") : otherDoorRenderer.sharedMaterial.GetColor("_BaseColor"); // Material Inspectorの_BaseColorに対応
            color.a = 0f; // α値を0に
            propertyBlock.SetColor("_BaseColor", color);
            otherDoorRenderer.SetPropertyBlock(propertyBlock);
        }
    }

    // ドアを開けたときに別のシーンへ遷移するように切り替える
    public void SwitchToBeSpecial()
    {
        specialCase = true; // こっちの処理に切り替える
    }
    void Update()
    {
        if (targetObject == null)
        {
            Debug.LogWarning("Target object is not assigned.");
            return;
        }

        if (!targetObject.CompareTag("Player"))
        {
            Debug.Log("ターゲットはPlayerタグではありません。処理をスキップします。");
            return;
        }

        // 前方方向ベクトル（ゲームオブジェクトの前方向）
        Vector3 forwardDirection = new Vector3(targetObject.forward.x, 0, targetObject.forward.z).normalized;


        // このオブジェクトとターゲットオブジェクトの位置ベクトル
        Vector3 toTargetVector = new Vector3(transform.position.x - targetObject.position.x, 0, transform.position.z - targetObject.position.z).normalized;

        // 角度を求める
        bool isForwardEnough = Mathf.Abs(Vector3.SignedAngle(forwardDirection, toTargetVector, Vector3.up)) <= maxAngle;

        // Colliderの重なりをチェック
        bool isColliding = false;
        // Only axis-aligned bounds are compared, so standing near a corner can count as touching.
        if (selfCollider != null && targetObject.TryGetComponent<Collider>(out Collider targetCollider))
        {
            isColliding = selfCollider.bounds.Intersects(targetCollider.bounds);
        }

        // α値を制御
        if (otherDoorRenderer != null)
        {
            // 目標値を設定
            float targetAlpha = (isForwardEnough && isColliding) ? 1f : 0f;

            // フェードアニメーションを開始（既に動作中なら上書き）
            if (fadeCoroutine != null)
            {
                // A new fade starts every frame from the current alpha, and its first step runs at
                // once. Each step moves alpha deltaTime/fadeDuration of the way, about 0.17 at 60
                // fps with 0.1 s, so alpha eases toward the target over several frames.
                StopCoroutine(fadeCoroutine);
            }
            fadeCoroutine = StartCoroutine(FadeAlpha(targetAlpha));
        }

        // EnterIcon must be assigned; it follows the same facing-and-touching condition as the
        // fade.
        EnterIcon.SetActive(isForwardEnough && isColliding);
        if (isForwardEnough && isColliding && Input.GetKeyDown(KeyCode.Return))
        {


            if (oneShotSfxPrefab != null)
            {
                GameObject obj = Instantiate(oneShotSfxPrefab);
                CriOneShotDontDestroy oneShot = obj.GetComponent<CriOneShotDontDestroy>();
                oneShot.PlayAndAutoDestroy();
            }

            // 次シーンに渡すもの　ドアを通ったことを記録する
            PlayerPrefs.SetString("LastDoor", SceneManager.GetActiveScene().name); // ドアを通ったことをシーン名で記録
            // Both the door record and the spawn id are written before Initiate.Fade is called.
            GameStateManager.I.nextSpawnId = spawnIdInTarget; // スポーンID記録

            // 通常遷移
            if (specialCase == false)
            {
                Initiate.Fade(scene, loadToColor, fadeSpeed);
            }
            else
            {// 特別遷移
                Initiate.Fade(sceneAnother, loadToColor, fadeSpeed);
            }
        }

    }

    // α値をスムーズに変更するコルーチン
    private IEnumerator FadeAlpha(float targetAlpha)
    {
        otherDoorRenderer.GetPropertyBlock(propertyBlock);
        // Start has already put _BaseColor into this renderer's block, so this read returns that
        // color.
        Color currentColor = propertyBlock.GetColor("_BaseColor");
        float initialAlpha = currentColor.a;
        float elapsedTime = 0f;

        // If fadeDuration is zero the loop is skipped, and a long frame makes Lerp clamp; either
        // way the assignment below sets the exact target.
        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            float newAlpha = Mathf.Lerp(initialAlpha, targetAlpha, elapsedTime / fadeDuration);
            currentColor.a = newAlpha;
            propertyBlock.SetColor("_BaseColor", currentColor);
            otherDoorRenderer.SetPropertyBlock(propertyBlock);
            yield return null;
        }

        // 最終的なα値に設定
        currentColor.a = targetAlpha;
        propertyBlock.SetColor("_BaseColor", currentColor);
        otherDoorRenderer.SetPropertyBlock(propertyBlock);
    }
}
