/*
 * Links this GameObject to one of two flags on the GameStateManager singleton: Start deactivates
 * the object if its chosen flag is already true, and SetFlag sets that flag to true. Both do
 * nothing while GameStateManager.I is null. SetFlag leaves the object active, so the change only
 * shows when a later Start reads the flag.
 */
using UnityEngine;

/// <summary>
/// 特定の NastyVoice フラグが立っているかを判定し、
/// 立っていたら自身の GameObject を非アクティブにする。
/// </summary>
public class NastyVoiceObject : MonoBehaviour
{
    [Header("対応するフラグ")]
    [SerializeField] private VoiceFlag targetFlag;

    private void Start()
    {
        if (GameStateManager.I == null)
        {
            // GameStateManager がまだシーンに無い場合はスキップ
            return;
        }

        // Stays false for any enum value without a case, which leaves the object active.
        bool active = false;
        switch (targetFlag)
        {
            case VoiceFlag.NastyVoice1:
                active = GameStateManager.I.nastyVoice1;
                break;
            case VoiceFlag.NastyVoice2:
                active = GameStateManager.I.nastyVoice2;
                break;
        }

        if (active)
        {
            // フラグが立っていたら非アクティブにして、シーン上からは完全に見えなくする
            gameObject.SetActive(false);
        }
    }

    /// フラグ立てる
    public void SetFlag()
    {
        if (GameStateManager.I == null)
        {
            // GameStateManager がまだシーンに無い場合はスキップ
            return;
        }

        switch (targetFlag)
        {
            case VoiceFlag.NastyVoice1:
                GameStateManager.I.SetnastyVoice1(true);
                break;
            case VoiceFlag.NastyVoice2:
                GameStateManager.I.SetnastyVoice2(true);
                break;
        }   
    }

    /// <summary>
    /// どちらのフラグを参照するかを選ぶ Enum
    /// </summary>
    public enum VoiceFlag
    {
        NastyVoice1,
        NastyVoice2
    }
}
