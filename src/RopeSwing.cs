/*
 * Swings the object back and forth about its local X axis on a sine wave, and hangs a player who
 * enters its trigger from the rope. Start caches the starting rotation, the audio source, both
 * animators and the object tagged Player. On contact, Death switches off the player's controller,
 * calls playerMovableFalse, stops and freezes its physics, parents it to the rope at a fixed local
 * offset, plays the animations and runs a Fungus block. Because the player is now a child of the
 * rope, it follows every later swing.
 */
using UnityEngine;
using Fungus;
using CriWare;

public class RopeSwing : MonoBehaviour {
    [Header("Swing Settings")]
    [Tooltip("最大角度（度）")]
    public float amplitude = 10f;
    [Tooltip("揺れる速さ")]
    public float frequency = 1f;

    [Tooltip("開始位相（ずらしたい場合）")]
    public float phase = 0f;

    /// <summary>
    /// Captured once in Start; each frame's swing is applied on top of it, so the motion stays
    /// centred on the placed pose.
    /// </summary>
    private Quaternion initialRotation;

    [Header("Player参照")]
    private GameObject player;
    [Header("吊る位置（ローカル座標）")]
    [SerializeField] private Vector3 hangLocalPosition = new Vector3(0f, -1.5f, 0);


    private Animator anim;
    private Animator animPlayer;
    private CriAtomSource sound;

    [SerializeField] private Flowchart flowchart;
    [SerializeField] private string blockName = "GameOver";

    void Start() {
        sound = GetComponent<CriAtomSource>();
        initialRotation = transform.localRotation;

        // タグでPlayerを取得
        player = GameObject.FindGameObjectWithTag("Player");
        if (player == null) {
            Debug.LogError("Playerタグのオブジェクトが見つかりません！");
        }

        anim = GetComponent<Animator>();
        if (player != null) animPlayer = player.GetComponent<Animator>();
    }

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            Debug.Log("Playerがロープに接触！");
            Death();
        }
    }

    void Death() {
        // With no player found in Start, nothing happens, since every later step acts on that
        // object.
        if (player == null) return;
        sound.Play();

        // ===== キャラクターを無効化して操作不能にする =====
        var cc = player.GetComponent<CharacterController>();
        if (cc != null) cc.enabled = false;

        var move = player.GetComponent<PlayerMove>();
        if (move != null) move.playerMovableFalse();

        var rb = player.GetComponent<Rigidbody>();
        if (rb != null) {
            rb.linearVelocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            // A kinematic body is no longer moved by physics, so it cannot pull the player away
            // from the hanging offset set below.
            rb.isKinematic = true;
        }

        // ===== ロープに吊るす =====
        player.transform.SetParent(transform);
        player.transform.localPosition = hangLocalPosition;

        // ===== アニメーション切替 =====
        anim.SetTrigger("up");
        animPlayer.Play("hangedman", 0, 0f);

        // ===== ゲームオーバーブロック実行 =====
        if (flowchart != null) {
            flowchart.ExecuteBlock(blockName);
        }
    }

    void Update() {
        // サイン波の角度（度→ラジアン）を計算
        float angle = amplitude * Mathf.Sin(Time.time * frequency * Mathf.PI * 2f + phase);

        // 現在の回転に反映（X軸を揺らす）
        transform.localRotation = initialRotation * Quaternion.Euler(angle, 0f, 0f);
    }
}
