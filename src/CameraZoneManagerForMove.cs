/*
 * Maps numbered zones to camera moves. SwitchToZone validates the index, skips repeat entries
 * according to the settings, plays a sound and asks the ITweenCameraMover to move to that index.
 * Start can mark an initial zone when the Player's collider already overlaps it, so the first
 * switch into that zone causes no move. Zone entries arrive through SwitchToZone calls, such as
 * those from CameraZoneReporter.
 */
using UnityEngine;

public class CameraZoneManagerForMove : MonoBehaviour
{
    [Header("Triggerゾーン(BoxCollider isTrigger=true)を配列で設定")]
    [SerializeField] private BoxCollider[] colliderZones;

    [Header("ゾーンに対応するカメラ位置(Transform)を配列で設定（SphereでもOK。Transformだけ使う）")]
    [SerializeField] private Transform[] cameraPositions;

    [Header("カメラを動かすITweenCameraMoverをアサイン")]
    [SerializeField] private ITweenCameraMover mover;

    [Header("カメラ移動にかける時間（秒）")]
    [SerializeField] private float moveDuration = 1f;

    [Header("同じゾーンで連続発火させない")]
    [SerializeField] private bool ignoreSameZone;

    [Header("開始時に『このゾーンにいるのは初期状態』として扱う（Moveしない）")]
    [SerializeField] private int initialZoneIndex = 0;
    [SerializeField] private bool suppressMoveIfOverlappingInitialZoneOnStart = true;

    /// <summary>
    /// At -1 the first valid SwitchToZone always moves, unless Start set this to the initial zone.
    /// </summary>
    private int currentZoneIndex = -1;

    /// <summary>
    /// Set when Start marked the initial zone; the first switch, if it is to that zone, does not
    /// move even when ignoreSameZone is off.
    /// </summary>
    private bool startsInInitialZone;

    public CriWare.CriAtomSource sound;
    private void Awake()
    {
        // Trigger必須（ここを忘れると発火しない）
        if (colliderZones != null)
        {
            for (int i = 0; i < colliderZones.Length; i++)
            {
                if (colliderZones[i] != null && !colliderZones[i].isTrigger)
                {
                    Debug.LogWarning($"{name}: colliderZones[{i}] の isTrigger が false です。true にしてください。");
                }
            }
        }
    }

    private void Start()
    {
        if (!suppressMoveIfOverlappingInitialZoneOnStart) return;
        if (colliderZones == null || colliderZones.Length == 0) return;
        // Any early return leaves currentZoneIndex at -1 and startsInInitialZone false.
        if (initialZoneIndex < 0 || initialZoneIndex >= colliderZones.Length) return;

        var zone = colliderZones[initialZoneIndex];
        if (zone == null) return;

        // Playerを探す（タグで）
        var playerObj = GameObject.FindGameObjectWithTag("Player");
        if (playerObj == null) return;

        var playerCol = playerObj.GetComponent<Collider>();
        if (playerCol == null)
            playerCol = playerObj.GetComponentInChildren<Collider>();

        // A tagged object without its own collider falls back to a child collider; with none at
        // all, no initial zone is marked.
        if (playerCol == null) return;

        // すでにゾーン内に居たら「初期状態」とみなしてMoveしない
        if (zone.bounds.Intersects(playerCol.bounds))
        {
            // Overlap is tested on the axis-aligned world bounds of both colliders, not their
            // exact shapes.
            currentZoneIndex = initialZoneIndex;
            startsInInitialZone = true;
        }
    }


    // OnTriggerEnter だけで反応（確実にタグ判定も入れる）
    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;

        // ここではゾーンを特定できないため、実際の切り替えは CameraZoneReporter から行う
        FindZoneIndexFromCollider(null);
    }

    // =========================================================
    // 推奨運用：各ゾーンに「CameraZoneReporter」を付ける
    //    → それが自分のindexをManagerに通知する
    // =========================================================

    // CameraZoneReporter から呼ぶ用（index固定で通知）
    public void SwitchToZone(int index)
    {
        if (mover == null)
        {
            Debug.LogWarning(name + ": ITweenCameraMover が未設定です。");
            return;
        }

        if (colliderZones == null || cameraPositions == null || colliderZones.Length == 0 || cameraPositions.Length == 0)
        {
            Debug.LogWarning(name + ": colliderZones / cameraPositions が未設定です。");
            return;
        }

        // The index must fit both arrays, so the usable zone count is the shorter length.
        if (index < 0 || index >= colliderZones.Length || index >= cameraPositions.Length)
        {
            Debug.LogWarning(name + ": indexが範囲外です。index=" + index);
            return;
        }

        // Consumed by the first call that passes the checks above, so the suppression applies
        // once. For example, starting in zone 0, a first re-entry into 0 does nothing, but going
        // to 1 and back to 0 moves twice.
        bool firstSwitch = startsInInitialZone;
        startsInInitialZone = false;
        if ((ignoreSameZone || firstSwitch) && currentZoneIndex == index)
        {
            return;
        }

        // The sound and current index update before the mover runs its own index checks against
        // its targets.
        currentZoneIndex = index;
        if (sound != null)
        {
            sound.Play();
        }
        mover.Move(index, moveDuration);
    }

    // 万一ZoneReporterを付けない構成で使う場合のダミー
    private int FindZoneIndexFromCollider(Collider other)
    {
        return -1;
    }
}
