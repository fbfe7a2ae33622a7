/*
 * Moves the player to the SpawnPoint whose id matches GameStateManager's nextSpawnId, then clears
 * that id so the next load keeps the default position unless the id is set again.
 */
using UnityEngine;

public class PlayerSpawner : MonoBehaviour
{
    [SerializeField] private GameObject player;

    private void Start()
    {
        // GameStateManager から次の出現IDを取得
        string spawnId = GameStateManager.I?.nextSpawnId;

        // スポーンIDがなければそのまま
        if (string.IsNullOrEmpty(spawnId))
        {
            Debug.Log("spawnIdなし。デフォルト位置にします。");
            return;
        }

        // シーン内の全スポーンポイントを取得
        var points = FindObjectsOfType<SpawnPoint>();

        foreach (var p in points)
        {
            // The first matching point wins; with no match the player stays put, but the id is
            // still cleared.
            if (p.id == spawnId)
            {
                player.transform.position = p.transform.position;
                player.transform.rotation = p.transform.rotation;
                break;
            }
        }

        // 次の使用を防ぐためにクリア
        GameStateManager.I.nextSpawnId = null;
    }
}
