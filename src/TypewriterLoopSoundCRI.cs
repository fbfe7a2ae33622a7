/*
 * Plays the attached CRI Atom source while a Fungus Writer types, and stops it when typing pauses
 * or ends. It listens to the WriterSignals state event only between OnEnable and OnDisable.
 */
using UnityEngine;
using Fungus;
using CriWare; // CRIの名前空間

public class TypewriterLoopSoundCRI : MonoBehaviour
{
    public CriAtomSource player; // インスペクターからアタッチ済み
    [Header("CRI ADX2 ループ音")]
    public string loopCueName = "typewriter_loop";
    public float volume = 0.8f;
    public float fadeInSec = 0.1f;
    public float fadeOutSec = 0.3f;

    void OnEnable()
    {
        WriterSignals.OnWriterState += OnWriterState;
    }

    void OnDisable()
    {
        WriterSignals.OnWriterState -= OnWriterState;
    }

    /// <summary>
    /// タイプ状態が変わったときの処理
    /// </summary>
    private void OnWriterState(Writer writer, WriterState state)
    {
        switch (state)
        {
            case WriterState.Start: // 該当状態必要ない場合コメントアウト
                
                // loopCueName only gates playback here; the source plays whatever cue it already
                // has set.
                if(!string.IsNullOrEmpty(loopCueName))
                {
                player.Play();
                Debug.Log("【タイプ開始】ループ音再生");
                }
                break;
              
            // Pause and End share one stop, so the loop stays silent whenever the writer is
            // waiting.
            case WriterState.Pause:
            case WriterState.End:
                player.Stop();
                break;
        }
    }

    private void OnLastGlyph(Writer writer)
    {
        // タイプ終了
        player.Stop();
    }

    private void OnDestroy()
    {

    }

}
