/*
 * Drives video, fade, save, time-scale and screenshot components through Host steps and checks
 * what they leave behind. The results include scene names, image and material alpha, source
 * status, the save list held as JSON in PlayerPrefs, PNG files under persistentDataPath, and Time
 * settings. Video length comes only from the frame count and rate written into each VideoPlayer.
 * Each test starts from Host.Reset so state does not carry over between tests.
 */
using System.IO;
using CriWare;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class VideoSaveTests
{
    /// <summary>
    /// Writes the private frame count and a rate of 30, so the length is frames / 30: 60 frames
    /// last 2 s and 30 frames last 1 s.
    /// </summary>
    static VideoPlayer Video(GameObject go, ulong frames) =>
        Scene.Add<VideoPlayer>(go, ("m_FrameCount", frames), ("m_FrameRate", 30f));

    /// <summary>
    /// The save object gets a CriAtomSource and a "Saving" prefab as its saving image, and is
    /// activated only after both are in place.
    /// </summary>
    static SaveManager Saver()
    {
        Scene.State();
        GameObject go = Scene.Off("Save");
        go.AddComponent<CriAtomSource>();
        SaveManager s = Scene.Add<SaveManager>(go, ("savingImage", Host.Prefab("Saving")));
        go.SetActive(true);
        return s;
    }

    /// <summary>
    /// Reads the whole save list back from the "SaveDataList" PlayerPrefs entry.
    /// </summary>
    static SaveDataList Saves() => JsonUtility.FromJson<SaveDataList>(PlayerPrefs.GetString("SaveDataList"));

    [Fact]
    public void V1_GameOverVideoHoldsLastFrameThenInputFades()
    {
        Host.Reset();
        Host.AddScene("Title", () => { });
        GameObject go = Scene.Off("GameOver");
        VideoPlayer vp = Video(go, 60);
        RawImage img = go.AddComponent<RawImage>();
        go.AddComponent<CriAtomSource>();
        var fade = Scene.Add<FadeToScene>(go, ("sceneName", "Title"), ("fadeTime", 2f));
        var c = Scene.Add<GameOverVideoController>(go, ("videoPlayer", vp), ("videoDisplay", img),
            ("fadeToSceneTarget", fade), ("inputEnableDelay", 1f));
        go.SetActive(true);
        Host.Step();
        c.ShowGameOverVideo();
        // Showing the video sets the display alpha to 0.75.
        Assert.Equal(0.75f, img.color.a);
        Host.Run(0.5f);
        // This Return comes at 0.5 s, inside the 1 s inputEnableDelay, so it is ignored and the
        // scene is still Main about 2.3 s in.
        Host.SetKey(KeyCode.Return, true);
        Host.Step();
        Host.SetKey(KeyCode.Return, false);
        Host.Run(1.8f);
        Assert.Equal("Main", Scene.Now);
        Assert.False(vp.isPlaying);
        // The 2 s video has ended and holds its last frame, index 59 of 60.
        Assert.Equal(59, vp.frame);
        // Once input is enabled, a mouse press starts the fade, and Title is loaded within 1 s.
        Host.SetMouseButton(0, true);
        Host.Run(1f);
        Assert.Equal("Title", Scene.Now);
    }

    [Fact]
    public void V2_RawImageVideoSoundAtStartSceneAtEnd()
    {
        Host.Reset();
        Host.AddScene("Next", () => { });
        GameObject go = Scene.Off("Video");
        var rt = new RenderTexture(64, 64, 0);
        VideoPlayer vp = Video(go, 30);
        Host.Set(vp, "m_TargetTexture", rt);
        RawImage img = go.AddComponent<RawImage>();
        CriAtomSource src = go.AddComponent<CriAtomSource>();
        Scene.Add<RawImageVideoController>(go, ("videoPlayer", vp), ("rawImage", img),
            ("criAtomSource", src), ("nextSceneName", "Next"));
        go.SetActive(true);
        Host.Step();
        // On start the render texture is put on the RawImage and the sound plays.
        Assert.Same(rt, img.texture);
        Assert.Equal(CriAtomSourceBase.Status.Playing, src.status);
        // The 1 s video keeps Main at 0.9 s and has moved to Next by 1.1 s.
        Host.Run(0.9f);
        Assert.Equal("Main", Scene.Now);
        Host.Run(0.2f);
        Assert.Equal("Next", Scene.Now);
    }

    [Fact]
    public void V3_VideoFadeInAfterFirstFrame()
    {
        Host.Reset();
        var go = new GameObject("Video");
        VideoFadeIn f = go.AddComponent<VideoFadeIn>();
        // The test adds only VideoFadeIn, yet it reads a RawImage and a VideoPlayer from the same
        // object.
        RawImage img = go.GetComponent<RawImage>();
        Host.Set(go.GetComponent<VideoPlayer>(), "m_FrameCount", 300UL);
        Host.Step();
        Assert.Equal(0f, img.color.a);
        f.PlayVideo();
        // The image stays hidden until PlayVideo. It is partly faded in at 0.25 s and at full
        // alpha by 0.75 s.
        Host.Run(0.25f);
        Assert.True(go.GetComponent<VideoPlayer>().isPlaying);
        Assert.InRange(img.color.a, 0.3f, 0.6f);
        Host.Run(0.5f);
        Assert.Equal(1f, img.color.a);
    }

    [Fact]
    public void V4_FadersAndMaterialFadeOnTrigger()
    {
        Host.Reset();
        var ui = new GameObject("UI");
        ui.AddComponent<Image>();
        ui.AddComponent<RawImage>();
        // Each fader runs for 0.5 s: the Image goes to alpha 0 and the RawImage to 0.5.
        ui.AddComponent<ImageFader>().FadeTo(0f, 0.5f);
        ui.AddComponent<RawImageFader>().FadeTo(0.5f, 0.5f);
        var mat = new Material((Shader)null) { color = Color.white };
        GameObject wall = Scene.Off("Wall", new Vector3(0, 0, 5));
        Scene.Add<BoxCollider>(wall, ("m_IsTrigger", true));
        Scene.Add<FadeMaterialAlphaOnTrigger>(wall, ("targetMaterial", mat), ("fadeDuration", 0.5f));
        wall.SetActive(true);
        var p = new GameObject("Player") { tag = "Player" };
        p.AddComponent<BoxCollider>();
        p.AddComponent<Rigidbody>();
        Host.Step();
        // The wall's material starts at alpha 0 even though it was created white.
        Assert.Equal(0f, mat.color.a);
        Host.Run(0.25f);
        Assert.InRange(ui.GetComponent<Image>().color.a, 0.4f, 0.6f);
        // Moving the player into the trigger starts the material fade-in, which is about half done
        // 0.25 s later and complete after another 0.5 s.
        p.transform.position = wall.transform.position;
        Host.Run(0.25f);
        Assert.InRange(mat.color.a, 0.3f, 0.7f);
        Host.Run(0.5f);
        Assert.Equal(0f, ui.GetComponent<Image>().color.a);
        Assert.Equal(0.5f, ui.GetComponent<RawImage>().color.a);
        Assert.Equal(1f, mat.color.a);
    }

    [Fact]
    public void V5_SaveWritesPngAndEntry()
    {
        Host.Reset();
        SaveManager s = Saver();
        s.Save();
        // Saving plays the sound and shows a clone of the "Saving" prefab before the next step.
        Assert.Equal(CriAtomSourceBase.Status.Playing, s.sound.status);
        Assert.True(Scene.Find("Saving(Clone)"));
        Host.Step();
        SaveData d = Assert.Single(Saves().saves);
        Assert.Equal("Main", d.sceneName);
        Assert.Equal("Main", d.locationId);
        Assert.Equal(Application.persistentDataPath, Path.GetDirectoryName(d.screenshotPath));
        // 0x89 is the first byte of the PNG signature, so the screenshot was written as PNG beside
        // the other persistent data.
        Assert.Equal(0x89, File.ReadAllBytes(d.screenshotPath)[0]);
        // PrintAllSaves numbers entries from 1 and logs the scene, date and screenshot path.
        Assert.Contains("[1] Main - " + d.dateTime + " - " + d.screenshotPath, Scene.Log(s.PrintAllSaves));
    }

    [Fact]
    public void V5_KeepsFifteenAndSkipsOneAfterDirectLoad()
    {
        Host.Reset();
        SaveManager s = Saver();
        var list = new SaveDataList();
        // Sixteen old entries are written. old0.png is never created, while old1 to old15 exist on
        // disk.
        for (int i = 0; i < 16; i++)
        {
            string png = Path.Combine(Application.persistentDataPath, "old" + i + ".png");
            if (i > 0) File.WriteAllBytes(png, new byte[1]);
            list.saves.Add(new SaveData { sceneName = "S" + i, screenshotPath = png });
        }
        PlayerPrefs.SetString("SaveDataList", JsonUtility.ToJson(list));
        // With directlyLoaded set, the first Save writes nothing and shows no saving image, and it
        // clears the flag.
        GameStateManager.I.SetDirectlyLoaded(true);
        s.Save();
        Host.Step();
        Assert.False(GameStateManager.I.directlyLoaded);
        Assert.Equal(16, Saves().saves.Count);
        Assert.False(Scene.Find("Saving(Clone)"));
        // The second Save would make 17 entries. The list is cut to 15 by dropping S0 and S1, and
        // old1.png is deleted along with its entry.
        s.Save();
        Host.Step();
        var saves = Saves().saves;
        Assert.Equal(15, saves.Count);
        Assert.Equal("S2", saves[0].sceneName);
        Assert.Equal("Main", saves[14].sceneName);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "old1.png")));
        Assert.True(File.Exists(saves[0].screenshotPath));
    }

    [Fact]
    public void V6_WheelStepsTimeScaleQuitRestores()
    {
        Host.Reset();
        var go = new GameObject("Text");
        var text = go.AddComponent<TextMeshProUGUI>();
        go.AddComponent<AdjustTimeScale>();
        Host.SetAxis("Mouse ScrollWheel", -1f);
        Host.Step();
        // One wheel notch down steps the scale from 1 to 0.9. fixedDeltaTime follows as 0.02 * 0.9
        // = 0.018, and the label shows the new value.
        Assert.Equal(0.9f, Time.timeScale, 4);
        Assert.Equal(0.018f, Time.fixedDeltaTime, 4);
        Assert.Equal("Time Scale : 0.9", text.text);
        // Quitting puts timeScale back to 1 and fixedDeltaTime back to 0.02.
        Host.Quit();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
    }

    [Fact]
    public void V6_TimeScaleBoundsNearTenthAndOne()
    {
        Host.Reset();
        new GameObject("T").AddComponent<AdjustTimeScale>();
        Host.SetAxis("Mouse ScrollWheel", -1f);
        // Scrolling down for 0.5 s stops at 0.1, and scrolling up stops at 1. fixedDeltaTime stays
        // 0.02 times the scale throughout.
        Host.Run(0.5f);
        Assert.Equal(0.1f, Time.timeScale, 3);
        Assert.Equal(0.02f * Time.timeScale, Time.fixedDeltaTime);
        Host.SetAxis("Mouse ScrollWheel", 1f);
        Host.Run(0.5f);
        Assert.Equal(1f, Time.timeScale, 3);
        Assert.Equal(0.02f, Time.fixedDeltaTime, 4);
    }

    [Fact]
    public void V7_ArtUtilWritesScreenshot()
    {
        Host.Reset();
        string path = Path.Combine(Application.persistentDataPath, "art.png");
        var a = new GameObject("Art").AddComponent<ArtUtil>();
        a.fileName = path;
        a.CaptureScreenshot();
        // The first four bytes must be the PNG signature.
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes(path)[..4]);
    }
}
