/*
 * Holds state that outlives scene loads in a single instance kept with DontDestroyOnLoad: sets of
 * killed-enemy, opened-door, finished-event and used-prayer ids, story flags, and the next spawn
 * id read by PlayerSpawner. It also holds the player's HP, with a damage cooldown and a game-over
 * lock. Other scripts reach it through the static I, which is set once the first instance's Awake
 * has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStateManager : MonoBehaviour
{
    public static GameStateManager I { get; private set; }

    private void Awake()
    {
        // A second manager destroys its own GameObject, so the first instance's sets and flags
        // survive.
        if (I != null && I != this)
        {
            Destroy(gameObject);
            return;
        }

        I = this;
        DontDestroyOnLoad(gameObject);
    }
    //ここから死亡ーーーーーーーー

    private HashSet<string> killedEnemyIds = new HashSet<string>();

    public bool IsEnemyKilled(string id)
    {
        return killedEnemyIds.Contains(id);
    }

    public void MarkEnemyKilled(string id)
    {
        Debug.Log("MarkEnemyKilled: [" + id + "]");
        // HashSet.Add ignores an id that is already present, so marking the same id twice changes
        // nothing.
        killedEnemyIds.Add(id);
    }

    //ここからドアーーーーーーーー

    private HashSet<string> openedDoorIds = new HashSet<string>();

    public bool IsDoorOpened(string id)
    {
        return openedDoorIds.Contains(id);
    }

    public void MarkDoorOpened(string id)
    {
        openedDoorIds.Add(id);
    }

    //シーンロード関連ーーーーーーーー
    public string nextSpawnId;
    //ここから特定イベント間のシーン移行警告
    private HashSet<string> doneEventIds = new HashSet<string>();

    //再起動フラグ
    public bool directlyLoaded { get; private set; }
    public void SetDirectlyLoaded(bool value) => directlyLoaded = value;

    public bool IsEventDone(string id)
        => doneEventIds.Contains(id);

    public void MarkEventDone(string id)
        => doneEventIds.Add(id);

    public bool prayedToMaria { get; private set; } = false;
    public void SetPrayToMaria(bool value)
    => prayedToMaria = value;

    public bool metFather { get; private set; } = false;//神父いたよ
    public void SetMetFather(bool value)
    => metFather = value;

    public bool redDoorOpened { get; private set; } = false;//ドアあけたよ
    public void SetRedDoorOpened(bool value)
    => redDoorOpened = value;

    public bool bathroomEntered { get; private set; } = false;//トイレ入ったよ
    public void SetbathroomEntered(bool value)
    => bathroomEntered = value;

    public bool nastyVoice1 { get; private set; } = false;//よからぬ声きいたよ
    public void SetnastyVoice1(bool value)
    => nastyVoice1 = value;

    public bool nastyVoice2 { get; private set; } = false;//よからぬ声きいたよ
    public void SetnastyVoice2(bool value)
    => nastyVoice2 = value;

    //ここからplayerHPーーーーーーー

    public int playerHp = 4;

    public void HealRandom(out int beforeHp, out int afterHp)
    {
        beforeHp = playerHp;

        int heal = UnityEngine.Random.Range(1, 5); // 1〜4

        // Capped at MaxHp. From 3, a roll of 4 gives 5, not 7.
        playerHp = Mathf.Clamp(playerHp + heal, 0, MaxHp);

        afterHp = playerHp;
    }


    // 連続ダメージ用クールダウン
    [SerializeField] float damageInterval = 2.0f;
    /// <summary>
    /// Starts at 0, so the first hit after load is never blocked by the cooldown.
    /// </summary>
    private float nextDamageTime = 0f;

    public struct DamageResult
    {
        public bool damaged;   // 実際にHPが減ったか（無敵中でなければ true）
        public int beforeHp;
        public int afterHp;
    }

    public DamageResult DamagePlayer(int damage = 1)
    {
        // GameOver中は一切ダメージを受けない
        if (IsGameOver)
        {
            // Game over returns before the cooldown check, so hits blocked here do not delay
            // damage after ResetGameOver.
            return new DamageResult
            {
                damaged = false,
                beforeHp = playerHp,
                afterHp = playerHp
            };
        }

        // まだクールダウン中ならダメージ無視
        if (Time.time < nextDamageTime)
        {
            return new DamageResult
            {
                damaged = false,
                beforeHp = playerHp,
                afterHp = playerHp
            };
        }

        // The cooldown is armed before HP changes, whatever the damage value; with damageInterval
        // 2, a hit at 10.0 s blocks further hits until 12.0 s.
        nextDamageTime = Time.time + damageInterval;

        int before = playerHp;
        // From 1, damage 3 gives 0; a negative damage raises HP, up to at most 5.
        playerHp = Mathf.Clamp(playerHp - damage, 0, MaxHp);

        return new DamageResult
        {
            damaged = true,
            beforeHp = before,
            afterHp = playerHp
        };
    }



    public const int MaxHp = 5;

    //使用済みマリアの祈りのオブジェクトマーキング用
    HashSet<string> usedMariaIds = new HashSet<string>();

    public bool IsMariaUsed(string id) => usedMariaIds.Contains(id);
    public void MarkRecoveryUsed(string id) => usedMariaIds.Add(id);

    public float rotateSpeed = 120f;//回転速度

    //ここからゲームオーバー
    public bool IsGameOver { get; private set; } = false;

    public void SetGameOver()
    {
        IsGameOver = true;
    }

    public void ResetGameOver()
    {
        IsGameOver = false;
    }

}
