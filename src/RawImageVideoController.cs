/*
 * Plays a VideoPlayer that renders into a RenderTexture shown on a RawImage. It plays a CRI sound
 * when playback first reports started, and loads the next scene when the clip reaches its end.
 * Start subscribes to the VideoPlayer events and OnDestroy removes the handlers, so they last only
 * as long as this component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using UnityEngine.UI;
using CriWare;

public class RawImageVideoController : MonoBehaviour
{
    [Header("Video")]
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private RawImage rawImage;

    [Header("Options")]
    [SerializeField] private bool playOnStart = true;

    [Header("Sound (CRI ADX2)")]
    [SerializeField] private CriAtomSource criAtomSource;

    [Header("Next Scene")]
    [SerializeField] private string nextSceneName;

    /// <summary>
    /// Set on the first started event, so the sound plays once even if the player is started again.
    /// </summary>
    private bool hasStarted = false;

    private void Start()
    {
        if (videoPlayer == null)
        {
            Debug.LogError("VideoPlayer is not assigned.");
            return;
        }

        // RenderTextureをRawImageにセット
        if (rawImage != null)
        {
            // Copies the player's target texture, so the VideoPlayer must already render into a
            // RenderTexture for anything to appear.
            rawImage.texture = videoPlayer.targetTexture;
        }

        // These handlers are attached before PlayVideo, so even the first start and end of a clip
        // started here reach them.
        videoPlayer.loopPointReached += OnVideoFinished;
        videoPlayer.started += OnVideoStarted;

        if (playOnStart)
        {
            PlayVideo();
        }
    }

    public void PlayVideo()
    {
        if (videoPlayer == null) return;
        videoPlayer.Play();
    }

    private void OnVideoStarted(VideoPlayer vp)
    {
        if (!hasStarted)
        {
            hasStarted = true;

            // 動画再生開始と同時に音を鳴らす
            if (criAtomSource != null)
            {
                criAtomSource.Play();
            }

            Debug.Log("Video started. Sound played.");
        }
    }

    private void OnVideoFinished(VideoPlayer vp)
    {
        Debug.Log("Video finished.");

        // If the name is empty, the current scene stays and only a warning is logged.
        if (!string.IsNullOrEmpty(nextSceneName))
        {
            SceneManager.LoadScene(nextSceneName);
        }
        else
        {
            Debug.LogWarning("Next Scene Name is empty.");
        }
    }

    private void OnDestroy()
    {
        if (videoPlayer != null)
        {
            videoPlayer.loopPointReached -= OnVideoFinished;
            videoPlayer.started -= OnVideoStarted;
        }
    }
}
