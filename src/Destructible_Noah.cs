/*
 * Boss damage handler with three thresholds. Every staggerHitCount hits it calls StartStagger on
 * the attack brain, and the first time hp falls to totyu_hp or lower it fires the "totyu" trigger
 * and voice once. At zero it screams, fires "die", disables the walk and attack components and
 * runs GoScene, which shows dieText for six seconds before calling the fade. A recorded enemyId
 * makes it ignore damage and set "outed" on start.
 */
using UnityEngine;
using CriWare;
using Fungus;
using System.Collections;

public class Destructible_Noah : MonoBehaviour, IDamageable
{
    [Header("死亡/破壊演出")]
    public Animator animator;
    public CriAtomSource atomSource;

    public int hp = 30;

    [SerializeField] string enemyId;//死亡1回で大丈夫

    public string outTriggerName = "out";

    bool isDestroyed = false;

    [Header("死亡時イベント")]
    [SerializeField] Flowchart deathFlowchart;              // 開始する Fungus Flowchart
    [SerializeField] string deathBlockName = "start";       // 開始するブロック名
    [SerializeField] NoaAttackBrain attackBrain;

    //よろめき設定
    [Header("よろめき")]
    [SerializeField] int staggerHitCount = 4;// 何発当たったらよろめくか
    /// <summary>
    /// Counts hits, not damage: with staggerHitCount 4, the 4th, 8th and 12th hits cause a stagger
    /// whatever each hit's amount.
    /// </summary>
    int currentHitCount = 0;

    [Header("追跡対象")]
    [SerializeField] Animator noahanim;
    [SerializeField] FadeToScene fade;
    [SerializeField] NoaFrontWalk noaFrontWalk;
    [SerializeField] CriAtomSource scream;
    [SerializeField] GameObject dieText;
    [SerializeField] CriAtomSource totyuuVoice;

    bool totyu = false;

    //totyu_hpで半死人です
    public int totyu_hp = 15;

    void Start()
    {
        if (GameStateManager.I != null && GameStateManager.I.IsEnemyKilled(enemyId))
        {
            animator.SetTrigger("outed");
        }
    }

    void Awake()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        if (atomSource == null)
        {
            atomSource = GetComponent<CriAtomSource>();
        }

        if (attackBrain == null)
        {
            attackBrain = GetComponent<NoaAttackBrain>();
        }

        // noaFrontWalk is always taken from this GameObject's own component, replacing any
        // inspector value.
        noaFrontWalk = GetComponent<NoaFrontWalk>();

        noaAttackBrain = GetComponent<NoaAttackBrain>();

    }

    public void TakeDamage(int amount, Vector3 hitPoint, GameObject attacker)
    {
        Debug.Log("■■■■■■■■■■■■■■■■■■■■■■■■■");

        if (isDestroyed) return;

        // すでに記録済みなら再度壊さない（多重起動防止用）
        if (GameStateManager.I != null && GameStateManager.I.IsEnemyKilled(enemyId))
            return;

        hp -= amount;

        //よろめき
        currentHitCount++;
        if (currentHitCount >= staggerHitCount)
        {
            currentHitCount = 0;
            if (attackBrain != null)
            {
                attackBrain.StartStagger();  // ← 全部まとめて呼ぶ
            }
        }

        // The totyu flag limits this to one call. A single large hit from above 15 down to 0 runs
        // both this branch and the death branch in the same call.
        if (hp <= totyu_hp && !totyu)
        {

            noahanim.SetTrigger("totyu");

            totyu = true;

            totyuuVoice.Play();
        }

        if (hp <= 0)
        {
            // Set before the death effects so that later hits return at the top guard.
            isDestroyed = true;


            scream.Play();
            noahanim.SetTrigger("die");

            
            StartCoroutine(GoScene());
            noaFrontWalk.enabled = false;
            //NoaFrontWalkを切る
            attackBrain.enabled = false;
            //NoaAttackBrainを切る
        }
    }

    void StartDeathConversation()
    {
        Debug.Log("■■■■■■■■■■■■■■■■■■■■■■■■■");

        if (deathFlowchart == null) return;
        if (string.IsNullOrEmpty(deathBlockName)) return;

        deathFlowchart.ExecuteBlock(deathBlockName);
    }

    // Animation Event などで呼び出して自身を消す場合に使用可能
    public void DestroySelf()
    {
        Destroy(gameObject);
    }

    IEnumerator GoScene()
    {
        dieText.SetActive(true);

        // dieText stays active for six seconds of scaled time, because WaitForSeconds follows
        // Time.timeScale.
        yield return new WaitForSeconds(6f);

        dieText.SetActive(false);

        fade.FadeToSceneGo();

    }


    public NoaAttackBrain noaAttackBrain;
}
