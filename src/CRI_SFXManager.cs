/*
 * Plays CRI Atom sources picked by index from three inspector arrays. Sound effects start and stop
 * directly, while BGM fade-out and ME fade-in and fade-out drive AISAC control 0 through iTween.
 * Each fade method stores its source in bgm or me, presets the control to the tween's starting
 * level and starts iTween.ValueTo. That tween calls OnUpdateValue or OnUpdateValue2 by name on
 * this GameObject with values between 0 and 100.
 */
using CriWare;
using UnityEngine;

public class CRI_SFXManager : MonoBehaviour
{
    public CriAtomSource[] SFXs;     //SE
    public CriAtomSource[] MEs;      //ME
    public CriAtomSource[] BGMs;     //BGM
    CriAtomSource me = null;         //ME
    CriAtomSource atomSource = null; //BGM
    CriAtomSource bgm = null;        //BGM
    float fade = 0.0f;               //音量

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //効果音の再生
    public void PlaySFX(int num)
    {
        // An index outside the array throws IndexOutOfRangeException; the null check only skips
        // empty slots.
        CriAtomSource atomSource = SFXs[num];

        if (atomSource != null)
        {
            atomSource.Play();
        }
    }

    //効果音の停止
    public void StopSFX(int num)
    {
        CriAtomSource atomSource = SFXs[num];

        if (atomSource != null)
        {
            atomSource.Stop();
        }
    }

    //BGMの再生
    public void PlayBGM(int num)
    {

        bgm = BGMs[num];

        if (bgm != null)
        {
            bgm.Play();
        }
    }

    //BGMを徐々に止める
    //指定したAISAC［フェード前（100）からフェード後（0）までの時間］
    public void FadeOutBGM(int num, float fadeOutSec)
    {
        // bgm is replaced by the indexed source, which need not be the one PlayBGM last started.
        bgm = BGMs[num];

        //値をセットしておく
        bgm.SetAisacControl(0, 1.0f);

        //指定したAISAC［フェード前（100）からフェード後（0）までの時間］
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 100,
            "to", 0,
            "time", fadeOutSec,
            "onupdate", "OnUpdateValue2",
            "easeType", iTween.EaseType.easeInOutSine
        ));
    }

    //MEを徐々に再生する
    //指定したAISAC［フェード後-100(デシベル)からフェード後（0デシベル）までの時間］
    public void PlayME(int num, float fadeInSec)
    {
        // The control is set to the tween's start value before Play, so the first audible frame
        // already matches the curve.
        me = MEs[num];

        //値をセットしておく
        me.SetAisacControl(0, 0.0f);

        me.Play();

        //指定したAISAC［フェード後-100(デシベル)からフェード後（0デシベル）までの時間］
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", 100,
            "time", fadeInSec,
            "onupdate", "OnUpdateValue",
            "easeType", iTween.EaseType.easeInOutSine
        ));
    }

    //MEを徐々に止める
    //指定したAISAC［フェード前（100）からフェード後（0）までの時間］
    public void FadeOutMe(int num, float fadeOutSec)
    {
        me = MEs[num];

        //値をセットしておく
        me.SetAisacControl(0, 1.0f);

        //指定したAISAC［フェード前（100）からフェード後（0）までの時間］
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 100,
            "to", 0,
            "time", fadeOutSec,
            "onupdate", "OnUpdateValue",
            "easeType", iTween.EaseType.easeInOutSine
        ));
    }

    //iTweenの処理//----------------------------------------

    //MEのオンアップデート
    void OnUpdateValue(int value)
    {
        // Scales the tween value to the 0 to 1 range, so 37 becomes 0.37. It writes to whichever
        // source me holds at that step, so a newer PlayME or FadeOutMe redirects a tween that is
        // still running.
        fade = value * 0.01f;

        //音量をセットする
        me.SetAisacControl(0, fade);
    }

    //BGMのオンアップデート
    void OnUpdateValue2(int value)
    {
        fade = value * 0.01f;

        //音量をセットする
        bgm.SetAisacControl(0, fade);
    }
}
