/*
 * Tracks a seven-hit boss. Each TakeDamage call plays the next damage voice in turn, takes one HP
 * and detaches the matching decoration so physics drops it. When HP reaches zero, it waits three
 * seconds and then calls FadeToSceneGo on fadeScene.
 */
using UnityEngine;
using CriWare;
using System.Collections;

public class Destructible_Commander : MonoBehaviour
{
    [Header("HP")]
    [SerializeField] int hp = 7;

    public CRI_SFXManager sounds;
    [Header("HPと対応する飾り（HP7→6で0番、6→5で1番...）")]
    [SerializeField] GameObject[] decorations = new GameObject[7];

    //ダメージボイス用
    [Header("ダメージボイス（再生順）")]
    [SerializeField] CriAtomSource[] damageVoices;
    /// <summary>
    /// Index into damageVoices of the next voice to play; it wraps to 0 after the last one.
    /// </summary>
    int currentIndex = 0;

    //死亡処理
    public FadeToScene fadeScene;

    public void TakeDamage()
    {
        //クリティカルヒットサウンド
        PlayDamageVoice();

        // The voice is played before this guard, so hits after defeat still cycle the voices but
        // change nothing else.
        if (hp <= 0) return;

        hp--;
        Debug.Log($"■メイヘムに命中■ 残りHP:{hp}");

        DropDecoration();

        if (hp <= 0)
        {
            Debug.Log("Commander撃破");

            //ディゾルヴ
            StartCoroutine(DeathSequence());
        }
    }

    //ダメージボイス再生（順番に巡回）
    public void PlayDamageVoice()
    {
        if (damageVoices == null || damageVoices.Length == 0) return;

        damageVoices[currentIndex].Play();

        // 次に使うインデックスを進める
        currentIndex++;
        if (currentIndex >= damageVoices.Length)
        {
            currentIndex = 0; // 最後まで行ったら先頭に戻す
        }
    }

    void DropDecoration()
    {
        // This runs after hp was decremented, so with seven decorations the hit taking hp from 1
        // to 0 picks index 6. An array whose length differs from the starting hp shifts this
        // mapping, and out-of-range indexes are skipped.
        int index = decorations.Length - hp - 1;

        if (index < 0 || index >= decorations.Length)
            return;

        var obj = decorations[index];
        if (obj == null) return;

        //親子関係を解除
        obj.transform.SetParent(null);

        Rigidbody rb = obj.GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.isKinematic = false;
            rb.useGravity = true;
        }

        Collider col = obj.GetComponent<Collider>();
        if (col != null)
        {
            col.enabled = true;
        }
    }

    IEnumerator DeathSequence()
    {
        yield return new WaitForSeconds(3f);

        fadeScene.FadeToSceneGo();
    }
}
