/*
 * These tests check the sound wrappers built on CRI atom sources. Sources are addressed by index
 * through CRI_SFXManager, and BgmManager keeps a single instance that is made from Resources and
 * survives scene loads. They also cover volume fades, objects that outlive a load and then remove
 * themselves, and timed random players. AISAC control 0 is read through Ai to follow fades, and
 * Load registers an empty "Next" scene to test what survives a load.
 */
using CriWare;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SoundTests
{
    /// <summary>
    /// Ai reads AISAC control 0, which the tests treat as the fade level: 1 is full and 0 is
    /// silent.
    /// </summary>
    static float Ai(CriAtomSource s) => Host.GetAisacControl(s, 0);

    static void Load()
    {
        Host.AddScene("Next", () => { });
        SceneManager.LoadScene("Next");
        // The step lets the loaded scene take effect before the test checks anything.
        Host.Step();
    }

    [Fact]
    public void A1_SfxMeBgmByIndex()
    {
        Host.Reset();
        var go = Scene.Off("SFX");
        CriAtomSource s = Scene.Sound(), me = Scene.Sound(), bgm = Scene.Sound();
        // An unrelated sound sits at index 0, so PlaySFX(1) reaching s shows that calls pick by
        // index.
        var m = Scene.Add<CRI_SFXManager>(go, ("SFXs", new[] { Scene.Sound(), s }), ("MEs", new[] { me }), ("BGMs", new[] { bgm }));
        go.SetActive(true);
        m.PlaySFX(1);
        Assert.Equal(CriAtomSource.Status.Playing, s.status);
        m.StopSFX(1);
        Assert.Equal(CriAtomSource.Status.Stop, s.status);
        m.PlayBGM(0);
        Assert.Equal(CriAtomSource.Status.Playing, bgm.status);
        m.PlayME(0, 1f);
        Assert.Equal(CriAtomSource.Status.Playing, me.status);
        Host.Run(0.5f);
        // PlayME with 1 second fades in, so at 0.5 seconds the level is between 0.3 and 0.7 and
        // after 1.1 seconds it is full.
        Assert.InRange(Ai(me), 0.3f, 0.7f);
        Host.Run(0.6f);
        Assert.Equal(1f, Ai(me));
        m.FadeOutMe(0, 1f);
        m.FadeOutBGM(0, 1f);
        // The BGM was started without a fade, so its fade-out starts from 1.
        Assert.Equal(1f, Ai(bgm));
        Host.Run(1.1f);
        Assert.Equal(0f, Ai(me));
        Assert.Equal(0f, Ai(bgm));
    }

    static GameObject Bgm(GameObject go)
    {
        var s = go.AddComponent<CriAtomSource>();
        Scene.Add<BgmManager>(go, ("bgmSource", s));
        return go;
    }

    [Fact]
    public void A2_BgmFromResourcesPlayStopFade()
    {
        Host.Reset();
        Host.AddResource("BgmManager", Bgm(Host.Prefab("BgmManager")));
        // No manager exists in the scene, so Instance must come from the Resources prefab named
        // "BgmManager".
        BgmManager b = BgmManager.Instance;
        Assert.NotNull(b);
        var s = b.GetComponent<CriAtomSource>();
        b.Play("t1");
        Assert.Equal(("t1", CriAtomSource.Status.Playing), (s.cueName, s.status));
        b.Stop();
        Assert.Equal(CriAtomSource.Status.Stop, s.status);
        b.Play("t2");
        b.FadeOutAndDestroy(1f);
        Host.Run(0.5f);
        // FadeOutAndDestroy over 1 second still plays at 0.5 seconds; by 1.1 seconds the source is
        // stopped and the manager is destroyed.
        Assert.Equal(CriAtomSource.Status.Playing, s.status);
        Host.Run(0.6f);
        Assert.Equal(CriAtomSource.Status.Stop, s.status);
        Assert.True(b == null);
    }

    [Fact]
    public void A2_Rules_SameCueAndOneInstanceAcrossLoad()
    {
        Host.Reset();
        Host.AddCue("a", 2f);
        var first = Bgm(Scene.Off("B1"));
        first.SetActive(true);
        var b = first.GetComponent<BgmManager>();
        var s = first.GetComponent<CriAtomSource>();
        b.Play("a");
        Host.Run(1.5f);
        // Asking for the cue already playing does not restart it, so the 2-second cue ends at 2
        // seconds and is PlayEnd by 2.1.
        b.Play("a");
        Host.Run(0.6f);
        Assert.Equal(CriAtomSource.Status.PlayEnd, s.status);
        // Once the cue has ended, the same name starts it again.
        b.Play("a");
        Assert.Equal(CriAtomSource.Status.Playing, s.status);
        Host.AddScene("Next", () => Bgm(Scene.Off("B2")).SetActive(true));
        SceneManager.LoadScene("Next");
        Host.Step();
        Host.Step();
        // The new scene brings a second manager on B2. Only the first survives, it stays the
        // Instance, and its cue keeps playing.
        Assert.Same(b, Assert.Single(Object.FindObjectsOfType<BgmManager>()));
        Assert.Same(b, BgmManager.Instance);
        Assert.Equal(CriAtomSource.Status.Playing, s.status);
    }

    [Fact]
    public void A3_FaderFadesVolume()
    {
        Host.Reset();
        var go = Scene.Off("F");
        var f = go.AddComponent<CriAtomSourceFader>();
        // The source is fetched, not added, because adding the fader is expected to bring one
        // along.
        var s = go.GetComponent<CriAtomSource>();
        go.SetActive(true);
        f.FadeOut(1f);
        Host.Run(0.5f);
        Assert.InRange(s.volume, 0.4f, 0.6f);
        Host.Run(0.6f);
        Assert.Equal(0f, s.volume);
        f.FadeIn(1f);
        Host.Run(1.1f);
        Assert.Equal(1f, s.volume);
    }

    [Fact]
    public void A3_Rule_NewFadeReplacesRunning()
    {
        Host.Reset();
        var go = new GameObject("F");
        var f = go.AddComponent<CriAtomSourceFader>();
        var s = go.GetComponent<CriAtomSource>();
        f.FadeOut(2f);
        Host.Run(1f);
        f.FadeIn(0.5f);
        Host.Run(2f);
        // FadeOut over 2 seconds would end at 0 at t = 3. Ending at 1 shows that the later FadeIn
        // replaced it.
        Assert.Equal(1f, s.volume);
    }

    [Fact]
    public void A4_OutliveLoadThenDestroyAtEnd()
    {
        Host.Reset();
        // Cue "c" lasts 1 second. "long" is not registered, and g4 has no cue, so only their
        // fallback times of 2 seconds can remove them.
        Host.AddCue("c", 1f);
        var g1 = Scene.Off("Bgm");
        Scene.Add<CriAtomSource>(g1, ("cueName", "c"));
        g1.AddComponent<CriBgmDontDestroyAutoDestroy>();
        var g2 = Scene.Off("Fb");
        Scene.Add<CriAtomSource>(g2, ("cueName", "long"));
        Scene.Add<CriBgmDontDestroyAutoDestroy>(g2, ("fallbackDestroySeconds", 2f));
        var g3 = Scene.Off("One");
        Scene.Add<CriAtomSource>(g3, ("cueName", "c"));
        var one = g3.AddComponent<CriOneShotDontDestroy>();
        var g4 = Scene.Off("OneFb");
        g4.AddComponent<CriAtomSource>();
        var fb = Scene.Add<CriOneShotDontDestroy>(g4, ("fallbackLifetime", 2f));
        foreach (var g in new[] { g1, g2, g3, g4 }) g.SetActive(true);
        one.PlayAndAutoDestroy();
        fb.PlayAndAutoDestroy();
        Load();
        Assert.True(g1 && g2 && g3 && g4);
        Host.Run(1.2f);
        // After 1.2 seconds the objects playing "c" are gone, while the two fallback objects
        // remain until about 2 seconds.
        Assert.False(g1 || g3);
        Assert.True(g2 && g4);
        Host.Run(1f);
        Assert.False(g2 || g4);
    }

    [Fact]
    public void A5_PlayStopRandomPlayers()
    {
        Host.Reset();
        var go = Scene.Off("P");
        var s = go.AddComponent<CriAtomSource>();
        var play = go.AddComponent<PlayCRISound>();
        var stop = go.AddComponent<StopCRISound>();
        var ri = Scene.Off("RI");
        var rs = Scene.Sound();
        // Equal min and max make the interval exactly 1 second.
        var r = Scene.Add<RandomIntervalSoundPlayer>(ri, ("atomSource", rs), ("minInterval", 1f), ("maxInterval", 1f));
        var fl = Scene.Off("RS");
        var an = fl.AddComponent<Animator>();
        Scene.Add<RandomSoundPlayer>(fl, ("minInterval", 1f), ("maxInterval", 1f));
        foreach (var g in new[] { go, ri, fl }) g.SetActive(true);
        Host.Step();
        play.PlaySound();
        Assert.Equal(CriAtomSource.Status.Playing, s.status);
        stop.StopSound();
        Assert.Equal(CriAtomSource.Status.Stop, s.status);
        Host.Run(1.05f);
        Assert.Equal(CriAtomSource.Status.Playing, rs.status);
        // RandomSoundPlayer sets the "flash" flag and plays the source on its own object.
        Assert.True(an.GetBool("flash"));
        Assert.Equal(CriAtomSource.Status.Playing, fl.GetComponent<CriAtomSource>().status);
        r.StopPlaying();
        rs.Stop();
        Host.Run(2f);
        // After StopPlaying, two seconds pass with no new play.
        Assert.Equal(CriAtomSource.Status.Stop, rs.status);
        r.StartPlaying();
        Host.Run(1.05f);
        // StartPlaying resumes the 1-second cycle.
        Assert.Equal(CriAtomSource.Status.Playing, rs.status);
    }
}
