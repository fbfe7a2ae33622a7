/*
 * Turns sequencer marker callbacks into subtitle and mouth-animation changes. Tags "start" and
 * "end" show or hide the subtitle at list position ID minus one, and "on" and "off" set the
 * Animator's "open" bool. Start subscribes Callback to the type-level CriAtomExSequencer event
 * only when a CriAtomSource is on the same object, and OnDestroy unsubscribes it.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using CriWare;

public class MarkerSubtitleManager : MonoBehaviour
{
    // キューシートに含まれるサウンドオブジェクトそれぞれの字幕を同じ順番で入れる
    [Header("字幕のテキスト（ID順に設定）")]
    [SerializeField]
    public List<string> subtitles = new List<string>();

    private CriAtomSource atomSource;
    [Header("Subtitle Text UI")]
    public TextMeshProUGUI subtitleText;

    public Animator anim;

    void Start()
    {
        // 同じゲームオブジェクトに追加したCriAtomSourceを取得
        atomSource = GetComponent<CriAtomSource>();
        Debug.Log("OK");
        if (atomSource == null)
        {
            Debug.LogError("CriAtomSource component not found on this GameObject.", this);
            // Returning here leaves Callback unsubscribed, so this component then ignores all
            // markers.
            return;
        }

        // シーケンサーのマーカーコールバックを登録
        CriAtomExSequencer.OnCallback += Callback;
    }

    /// <summary>
    /// マーカーを受け取る callback 関数
    /// </summary>
    /// <param name="info"></param>
    void Callback(ref CriAtomExSequencer.CriAtomExSequenceEventInfo info)
    {
        Debug.Log($"Marker received. ID: {info.id}, Tag: {info.tag}");

        // Marker IDs count from 1: ID 3 selects subtitles[2], and ID 0 becomes -1, which the range
        // check below drops.
        int subtitleIndex = (int)(info.id) - 1; // マーカーIDをインデックスに変換
        //marker名がstartかendのとき
        if (info.tag == "start" || info.tag == "end")
        {
            // 配列の範囲チェック
            if (subtitleIndex >= 0 && subtitleIndex < subtitles.Count)
            {
                //startだったらマーカー番号の字幕を表示
                if (info.tag == "start")
                {
                    subtitleText.text = subtitles[subtitleIndex];
                    subtitleText.enabled = true;
                    Debug.Log("字幕表示: " + subtitles[subtitleIndex]);
                }
                //endだったら消す
                else if (info.tag == "end")
                {
                    // This hides the label whatever it is showing, since the ID only has to be in
                    // range; the text itself is kept.
                    subtitleText.enabled = false;
                    Debug.Log($"字幕非表示: ID={info.id}");
                }
            }

        }
        //onだったら口を開くアニメーション
        if (info.tag == "on")
        {
            Debug.Log("■■■start");
            anim.SetBool("open", true);
        }

        //offだったら口を閉じるアニメーション
        if (info.tag == "off")
        {
            Debug.Log("■■■stop");
            anim.SetBool("open", false);
        }
    }

    /// <summary>
    /// Without this, the type-level event would keep referencing this component after it is
    /// destroyed.
    /// </summary>
    private void OnDestroy()
    {
        // コールバックの登録解除
        CriAtomExSequencer.OnCallback -= Callback;
    }
}
