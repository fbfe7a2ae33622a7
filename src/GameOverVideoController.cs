/*
 * Prepares a game-over video at start. ShowGameOverVideo then plays it with a CRI sound at 75%
 * image alpha. Playback stops on its last frame, either through loopPointReached or through a
 * per-frame frame check in Update. After inputEnableDelay seconds of playback, Enter or a left
 * click fades to the next scene. Start must run before ShowGameOverVideo, because it requests
 * preparation, hooks the callbacks and fetches the sound source.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using CriWare;

public class GameOverVideoController : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    private bool isPrepared = false;
    public RawImage videoDisplay;
    private bool isVideoEnded = false;
    public FadeToScene fadeToSceneTarget;
    private CriAtomSource sound;


    private float endTimer = 0f;
    [SerializeField] private float inputEnableDelay = 3f; // 秒数は調整可
    private bool canInput = false;



    void Start()
{
    videoPlayer.Prepare();
    videoPlayer.prepareCompleted += OnVideoPrepared;
    videoPlayer.isLooping = false;
    videoPlayer.loopPointReached += OnVideoEnd;
    sound = GetComponent<CriAtomSource>();
}

    void Update()
    {
        // For a 120-frame clip, this pauses at frame 119. The frame > 0 check keeps a clip that
        // has not yet advanced from matching.
        if (videoPlayer.isPlaying && videoPlayer.frame > 0 && videoPlayer.frame == (long)(videoPlayer.frameCount - 1))
        {
            videoPlayer.Pause();
            isVideoEnded = true;
            Debug.Log("最終フレームで停止（監視による）");
        }

        if (canInput)
        {
            // Enterキー or 左クリックで進む
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0))
            {
                fadeToSceneTarget.FadeToSceneGo();
                isVideoEnded = false; // 再利用できるように
            }
        }

        if (!canInput && videoPlayer.isPlaying)
        {
            // The timer counts only frames on which the video is playing, so time spent paused
            // does not count toward the delay.
            endTimer += Time.deltaTime;
            if (endTimer >= inputEnableDelay)
            {
                canInput = true;
                Debug.Log("入力受付開始");
            }
        }
    }
                    

    void OnVideoPrepared(VideoPlayer vp)
    {
        isPrepared = true;
        Debug.Log("GameOver動画の準備が完了しました。");
    }

    public void ShowGameOverVideo()
    {
        // The sound plays even when the video is not yet prepared.
        sound.Play();
        if (isPrepared)
        {
            if (videoDisplay != null)
            {
                Color col = videoDisplay.color;
                col.a = 0.75f;
                videoDisplay.color = col;
            }
            videoPlayer.Play();
            // Each successful show locks input again and restarts the delay.
            canInput = false;
            endTimer = 0f;
        }
        else
        {
            Debug.LogWarning("動画の準備がまだ終わっていません。");
        }
    }

    
    void OnVideoEnd(VideoPlayer vp)
    {
        vp.Pause(); // 一時停止で最終フレームを保つ
        isVideoEnded = true;
        Debug.Log("最後のフレームで停止しました。");
    }

}
