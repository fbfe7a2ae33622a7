// Text, voices and HP displays (jobs E9-E15) and the rules they rest on.
using System;
using CriWare;
using Fungus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SM = UnityEngine.SceneManagement.SceneManager;
using Object = UnityEngine.Object;

public class TextTests
{
    static TextMeshProUGUI Tmp() => new GameObject("Text").AddComponent<TextMeshProUGUI>();

    /// <summary>
    /// Builds the component on a Scene.Off object named after its type, fills its fields, and only
    /// then activates the object.
    /// </summary>
    static T Off<T>(params (string, object)[] f) where T : Component
    {
        var go = Scene.Off(typeof(T).Name);
        T c = Scene.Add<T>(go, f);
        go.SetActive(true);
        return c;
    }

    // Both voice players with two sources (cues a, b of 1 s) and the given subtitles, on texts of their own.
    static (dynamic v, CriAtomSource[] s, TextMeshProUGUI t)[] Voices(params string[] subs)
    {
        Host.AddCue("a", 1f);
        Host.AddCue("b", 1f);
        // dynamic lets one loop call PlayVoice and ShutUp on both VoicePlayerManual and
        // VoicePlayerManual2. Each player gets its own two sources and its own text, so the two
        // cannot interfere.
        var list = new (dynamic, CriAtomSource[], TextMeshProUGUI)[2];
        for (int i = 0; i < 2; i++)
        {
            var s = new[] { Scene.Sound(cue: "a"), Scene.Sound(cue: "b") };
            var t = Tmp();
            var f = new (string, object)[] { ("atomSources", s), ("subtitles", subs), ("subtitleText", t) };
            list[i] = (i == 0 ? Off<VoicePlayerManual>(f) : Off<VoicePlayerManual2>(f), s, t);
        }
        Host.Step();
        return list;
    }

    [Fact]
    public void E9_TypewriterTypesSkipsThenBroadcasts()
    {
        Host.Reset();
        var t = Tmp();
        Scene.Fc("go", out Block rx, "start");
        // The writer waits startDelay 0.5 s and then types one letter per 0.1 s. Nothing shows at
        // 0.45 s, and "a" shows by 0.55 s.
        var w = Off<TypewriterFadeTMP>(("textMesh", t), ("fullText", "abcd"), ("typeSpeed", 0.1f), ("startDelay", 0.5f),
            ("flowchart", Scene.Fc("end", out _)));
        Host.Step();
        w.PlayTextType();
        Host.Run(0.45f);
        Assert.Equal("", t.text);
        Host.Run(0.1f);
        Assert.Equal("a", t.text);
        // The first Return while typing only completes the text to "abcd", and the receiving block
        // does not run.
        Scene.Press(KeyCode.Return);
        Host.Run(0.1f);
        Assert.Equal("abcd", t.text);
        Assert.Equal(0, rx.executionCount);
        // A Return once the text is complete clears it and runs the receiving block on the other
        // flowchart once.
        Scene.Press(KeyCode.Return);
        Assert.Equal("", t.text);
        Assert.Equal(1, rx.executionCount);
    }

    [Fact]
    public void E10_MultiPageTurnsPagesThenBroadcasts()
    {
        Host.Reset();
        var t = Tmp();
        Scene.Fc("go", out Block rx, "start");
        var w = Off<TypewriterMultiPageTMP>(("textMesh", t), ("fullTexts", new[] { "ab", "cd" }),
            ("flowchart", Scene.Fc("x", out _)));
        Host.Step();
        w.PlayTextType();
        Host.Run(0.6f);
        Assert.Equal("ab", t.text);
        // Return on a finished page clears it and types the next page; on the last page it clears
        // the text and runs the receiving block instead.
        Scene.Press(KeyCode.Return);
        Assert.Equal("", t.text);
        Host.Run(0.6f);
        Assert.Equal("cd", t.text);
        Assert.Equal(0, rx.executionCount);
        Scene.Press(KeyCode.Return);
        Assert.Equal("", t.text);
        Assert.Equal(1, rx.executionCount);
    }

    [Fact]
    public void E11_WriterStartPlaysLoopPauseAndEndStop()
    {
        Host.Reset();
        var s = Scene.Sound(cue: "typewriter_loop");
        Off<TypewriterLoopSoundCRI>(("player", s));
        var w = new GameObject("Say").AddComponent<Writer>();
        // The loop follows the writer signals: it plays on Start, stops on Pause, and stops again
        // on End after a fresh Start.
        WriterSignals.DoWriterState(w, WriterState.Start);
        Assert.Equal(CriAtomSource.Status.Playing, s.status);
        WriterSignals.DoWriterState(w, WriterState.Pause);
        Assert.Equal(CriAtomSource.Status.Stop, s.status);
        WriterSignals.DoWriterState(w, WriterState.Start);
        WriterSignals.DoWriterState(w, WriterState.End);  // the line is typed to its end
        Assert.Equal(CriAtomSource.Status.Stop, s.status);
    }

    [Fact]
    public void E12_TextTriggerFadesMessageOnce()
    {
        Host.Reset();
        Scene.State();
        var go = Scene.Off("Message");
        var t = go.AddComponent<TextMeshProUGUI>();
        var snd = go.AddComponent<CriAtomSource>();
        var fd = Scene.Add<TMPTextFader>(go, ("sound", snd));
        go.SetActive(true);
        // The message starts fully transparent as soon as the fader's object is activated.
        Assert.Equal(0f, t.color.a);
        var z = Scene.Off("Zone", new Vector3(0, 1, 5));
        var col = z.AddComponent<BoxCollider>();
        col.isTrigger = true;
        Scene.Add<TextTrigger>(z, ("fader", fd), ("message", "hi"));
        z.SetActive(true);
        var p = Scene.Player();
        Host.Step();
        p.transform.position = new Vector3(0, 0, 5);
        // Entering the trigger at z = 5 sets the text to "hi", plays the sound, and disables the
        // collider so the message can fire only once.
        Host.Step();
        Assert.Equal("hi", t.text);
        Assert.Equal(CriAtomSource.Status.Playing, snd.status);
        Assert.False(col.enabled);
        float Soft() => t.fontMaterial.GetFloat("_FaceSoftness");
        // At 0.5 s the alpha is about 0.5 and the face softness is between 0.2 and 0.3. By 2.5 s
        // the alpha is about 1 and the softness about 0, and 1.6 s later the alpha is back to 0.
        Host.Run(0.5f);
        Assert.InRange(t.color.a, 0.4f, 0.6f);
        Assert.InRange(Soft(), 0.2f, 0.3f);
        Host.Run(2f);
        Assert.InRange(t.color.a, 0.99f, 1.02f);
        Assert.InRange(Soft(), -0.01f, 0.01f);
        Host.Run(1.6f);
        Assert.Equal(0f, t.color.a);
    }

    [Fact]
    public void E13_MarkersShowSubtitleAndMoveMouth()
    {
        Host.Reset();
        // Cue "v" carries markers: "start" at 0.1 s, mouth "on" at 0.2 s, "off" at 0.6 s and "end"
        // at 0.8 s. The checks at 0.15, 0.3, 0.7 and 0.9 s each fall between two markers.
        Host.AddCue("v", 1f, (0.1f, 1, "start"), (0.2f, 2, "on"), (0.6f, 2, "off"), (0.8f, 1, "end"));
        var t = Tmp();
        var anim = new GameObject("Face").AddComponent<Animator>();
        var go = Scene.Off("Voice");
        var s = go.AddComponent<CriAtomSource>();
        s.cueName = "v";
        Scene.Add<MarkerSubtitleManager>(go, ("subtitles", new System.Collections.Generic.List<string> { "Hello" }),
            ("subtitleText", t), ("anim", anim));
        go.SetActive(true);
        Host.Step();
        s.Play();
        Host.Run(0.15f);
        // After "start" the subtitle "Hello" is shown, but the mouth stays closed until the "on"
        // marker.
        Assert.True(t.enabled && t.text == "Hello" && !anim.GetBool("open"));
        Host.Run(0.15f);
        Assert.True(anim.GetBool("open"));
        Host.Run(0.4f);
        Assert.True(t.enabled && !anim.GetBool("open"));
        Host.Run(0.2f);
        Assert.False(t.enabled);
    }

    [Fact]
    public void E14_VoiceShowsSubtitleUntilLineEndsAndShutUp()
    {
        Host.Reset();
        foreach (var (v, s, t) in Voices("one", "two"))
        {
            Assert.False(t.gameObject.activeSelf);
            // Voice 1 plays cue "b" with subtitle "two". The cue lasts 1 s, so the text shows at
            // 0.9 s and is gone by 1.1 s.
            v.PlayVoice(1);
            Host.Run(0.9f);
            Assert.True(t.gameObject.activeSelf);
            Assert.Equal("two", t.text);
            Host.Run(0.2f);
            Assert.False(t.gameObject.activeSelf);
            v.PlayVoice(0);
            Host.Step();
            // ShutUp stops the playing source, hides the subtitle object and empties its text.
            v.ShutUp();
            Assert.Equal(CriAtomSource.Status.Stop, s[0].status);
            Assert.False(t.gameObject.activeSelf);
            Assert.Equal("", t.text);
        }
    }

    // Rule: a number outside either array is refused and leaves the playing line alone.
    [Fact]
    public void R_VoiceRefusesBadNumber()
    {
        Host.Reset();
        foreach (var (v, s, t) in Voices("one"))
        {
            v.PlayVoice(0);
            // With one subtitle, 1 is a valid source index but not a valid subtitle index, so it
            // is refused just like -1 and 2.
            foreach (int n in new[] { -1, 1, 2 })
            {
                Assert.Contains("[Error]", Scene.Log(() => v.PlayVoice(n)));
            }
            Host.Step();
            Assert.Equal(CriAtomSource.Status.Playing, s[0].status);
            Assert.Equal(CriAtomSource.Status.Stop, s[1].status);
            Assert.Equal("one", t.text);
        }
    }

    [Fact]
    public void E15_HPBarEasesPlayerHPPersistsDisplayHitPoint()
    {
        Host.Reset();
        var img = new GameObject("Bar").AddComponent<Image>();
        var bar = Off<HPBar>(("barImage", img));
        Host.Step();
        // The bar eases toward its target rather than jumping. After one step the fill is between
        // 0.9 and 0.99, and after 3 s it is about 0.5, so 50 damage is half the bar.
        bar.TakeDamage(50);
        Host.Step();
        Assert.InRange(img.fillAmount, 0.9f, 0.99f);
        Host.Run(3f);
        Assert.InRange(img.fillAmount, 0.5f, 0.51f);

        var hp = new GameObject("HP").AddComponent<PlayerHP>();
        float got = 0;
        hp.OnHPChanged += x => got = x;
        // 30 damage from full reports 70 through OnHPChanged.
        hp.TakeDamage(30);
        Assert.Equal(70f, got);
        // Scene B brings a second PlayerHP. The original must stay as Instance and be the only
        // one, and healing 10 then reports 80.
        Host.AddScene("B", () => new GameObject("HP").AddComponent<PlayerHP>());
        SM.LoadScene("B");
        Host.Step();
        Host.Step();
        Assert.Same(hp, PlayerHP.Instance);
        Assert.Single(Object.FindObjectsOfType<PlayerHP>());
        hp.Heal(10);
        Assert.Equal(80f, got);

        new GameObject("GM").AddComponent<GameManager>().playerData = new PlayerData { currentHP = 3, maxHP = 5 };
        Host.AddCue("c", 0.05f);
        var d = Scene.Off("HUD");
        var anim = d.AddComponent<Animator>();
        d.AddComponent<DisplayHitPoint>();
        var s = new[] { Scene.Sound(cue: "c"), Scene.Sound(cue: "c") };
        var sfx = Off<CRI_SFXManager>(("SFXs", s));
        sfx.transform.SetParent(d.transform);
        d.SetActive(true);
        Host.Step();
        // Holding Q opens the HUD and plays source 1, whose 0.05 s cue has ended by 0.2 s.
        Host.SetKey(KeyCode.Q, true);
        Host.Run(0.2f);
        Assert.True(anim.GetBool("Open"));
        Assert.Equal(CriAtomSource.Status.PlayEnd, s[1].status);
        Assert.Equal(CriAtomSource.Status.Stop, s[0].status);
        Host.SetKey(KeyCode.Q, false);
        // Releasing Q logs the 3 / 5 hit points from playerData, closes the HUD and plays source
        // 0.
        Assert.Contains("3 / 5", Scene.Log(() => Host.Step()));
        Assert.False(anim.GetBool("Open"));
        Assert.Equal(CriAtomSource.Status.Playing, s[0].status);
    }

    // Rule: PlayerHP clamps to 0..maxHP and dies once; HPBar runs its block once at 0.
    [Fact]
    public void R_HPClampAndSingleDeath()
    {
        Host.Reset();
        var hp = new GameObject("HP").AddComponent<PlayerHP>();
        int deaths = 0;
        hp.OnDeath += () => deaths++;
        // Healing at full stays at 100, and 130 damage clamps to 0. Further damage or healing
        // leaves 0, and OnDeath fires once.
        hp.Heal(50);
        Assert.Equal(100f, hp.currentHP);
        hp.TakeDamage(130);
        Assert.Equal(0f, hp.currentHP);
        hp.TakeDamage(5);
        hp.Heal(20);
        Assert.Equal(0f, hp.currentHP);
        Assert.Equal(1, deaths);
        var bar = Off<HPBar>(("barImage", new GameObject("Bar").AddComponent<Image>()),
            ("fungusFlowchart", Scene.Fc("OnHPZero", out Block b)));
        Host.Step();
        // 99 damage leaves 1 HP and runs nothing. 150 more reaches 0 and runs OnHPZero once, and
        // another 10 does not run it again.
        bar.TakeDamage(99);
        Assert.Equal(0, b.executionCount);
        bar.TakeDamage(150);
        bar.TakeDamage(10);
        Assert.Equal(1, b.executionCount);
    }
}
