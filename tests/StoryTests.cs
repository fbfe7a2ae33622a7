// Story, doors and scene changes (jobs E1-E8) and the rules they rest on.
using CriWare;
using Fungus;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using SM = UnityEngine.SceneManagement.SceneManager;

public class StoryTests
{
    static int Fades => Object.FindObjectsOfType<Initiate.Fader>().Length;

    /// <summary>
    /// Builds an "Altar" zone at (0, 1, 1), just ahead of a player at the origin, and gives it an
    /// AngleToTarget aimed at p. The flowchart may be null, as E2 passes, and the prompt is a fresh
    /// Canvas. The zone is activated only after every field is in place, and the component is
    /// returned so tests can reach its canvas and settings.
    /// </summary>
    static AngleToTarget Angle(GameObject p, Flowchart f)
    {
        var go = Scene.Zone("Altar", new Vector3(0, 1, 1));
        var a = Scene.Add<AngleToTarget>(go, ("targetObject", p.transform), ("targetFlowchart", f),
            ("targetCanvas", new GameObject("Canvas").AddComponent<Canvas>()));
        go.SetActive(true);
        return a;
    }

    // A door of type T (DoorConversation, DoorInteraction, DoorInteractionForSplitePath) in front of p; returns its icon.
    static GameObject Door<T>(GameObject p, params (string, object)[] f) where T : Component
    {
        var go = Scene.Zone("Door", new Vector3(0, 1, 1));
        var icon = new GameObject("Icon");
        T d = Scene.Add<T>(go, f);
        // targetObject and EnterIcon go in through Host.Set after Add and before the zone is
        // activated. The icon that comes back is what the tests watch through activeSelf.
        Host.Set(d, "targetObject", p.transform);
        Host.Set(d, "EnterIcon", icon);
        go.SetActive(true);
        return icon;
    }

    [Fact]
    public void E1_AngleToTargetPromptsAndEnterRunsBlock()
    {
        Host.Reset();
        Scene.State();
        var p = Scene.Player();
        var cv = Angle(p, Scene.Fc("start", out Block b)).targetCanvas.gameObject;
        // The prompt is checked only after two steps; the R tests use the same two steps before
        // expecting every icon to show.
        Host.Step();
        Host.Step();
        Assert.True(cv.activeSelf);
        // One Return press must run the "start" block once and also hide the prompt canvas.
        Scene.Press(KeyCode.Return);
        Assert.Equal(1, b.executionCount);
        Assert.False(cv.activeSelf);
    }

    [Fact]
    public void E2_AdjustWalksTurnsAndSendsStartOnce()
    {
        Host.Reset();
        Scene.State();
        var p = Scene.Player();
        p.AddComponent<NavMeshAgent>();
        var pos = new GameObject("Pos");
        // The player should walk to within 1 unit of (0, 0, 4) and then face +x, the flat
        // direction from there to the rotate target at (5, 0, 4).
        pos.transform.position = new Vector3(0, 0, 4);
        var rot = new GameObject("Rot");
        rot.transform.position = new Vector3(5, 0, 4);
        var adj = Scene.Add<AdjustPositionAndRotate>(p, ("flowchart", Scene.Fc("talk", out Block b, "start")),
            ("PositionTarget", pos), ("RotateTarget", rot));
        // A null flowchart with EventType.AnotherMethod makes Enter go to adj instead of starting
        // a block.
        var a = Angle(p, null);
        a.eventType = AngleToTarget.EventType.AnotherMethod;
        a.adjustPositionAndRotate = adj;
        Host.Step();
        Scene.Press(KeyCode.Return);
        var anim = p.GetComponent<Animator>();
        // While the scripted walk runs, EventWalk is set and the CharacterController is off, so
        // player input cannot fight the move.
        Assert.True(anim.GetBool("EventWalk"));
        Assert.False(p.GetComponent<CharacterController>().enabled);
        // After 2 s the walk must be over: the player is near pos, turned, EventWalk is cleared,
        // the "talk" block has run exactly once and the controller is back on.
        Host.Run(2f);
        Assert.True(Vector3.Distance(p.transform.position, pos.transform.position) <= 1f);
        // The y part is dropped so only the yaw is compared, within 0.1 degrees.
        Vector3 to = rot.transform.position - p.transform.position;
        Assert.True(Vector3.Angle(p.transform.forward, new Vector3(to.x, 0, to.z)) < 0.1f);
        Assert.False(anim.GetBool("EventWalk"));
        Assert.Equal(1, b.executionCount);
        Assert.True(p.GetComponent<CharacterController>().enabled);
    }

    [Fact]
    public void E3_DoorConversationIconAndEnterRunsBlock()
    {
        Host.Reset();
        Scene.State();
        var p = Scene.Player();
        var icon = Door<DoorConversation>(p, ("flowchart", Scene.Fc("Start", out Block b)));
        Host.Step();
        // The icon shows while the player faces the door, and Return runs the door flowchart's
        // "Start" block once.
        Assert.True(icon.activeSelf);
        Scene.Press(KeyCode.Return);
        Assert.Equal(1, b.executionCount);
    }

    [Fact]
    public void E4_DoorsFadeOtherDoorAndEnterScene()
    {
        Host.Reset();
        Scene.State();
        var p = Scene.Player();
        // The "door" cue lasts 3 s, so the one-shot must still be Playing 1 s after the scene has
        // changed.
        Host.AddCue("door", 3f);
        // The Sfx prefab carries a CriAtomSource and a CriOneShotDontDestroy; the source found
        // after Enter is expected to outlive the load into B.
        var sfx = Host.Prefab("Sfx");
        sfx.AddComponent<CriAtomSource>().cueName = "door";
        sfx.AddComponent<CriOneShotDontDestroy>();
        // A non-black colour whose blue part, 0.6, is checked later to prove the property block
        // keeps the door's own colour.
        var look = new Color(0.2f, 0.4f, 0.6f, 1f);
        MeshRenderer Other()
        {
            var r = new GameObject("Other").AddComponent<MeshRenderer>();
            r.material.SetColor("_BaseColor", look);
            return r;
        }
        var other = Other();
        var icon = Door<DoorInteraction>(p, ("scene", "B"), ("otherDoorRenderer", other), ("oneShotSfxPrefab", sfx));
        // Scene B holds a split-path door whose plain target is "X" and whose other target is "C".
        // Only "C" is registered, so reaching C proves that SwitchToBeSpecial chose sceneAnother.
        Host.AddScene("B", () =>
        {
            Scene.State();
            Door<DoorInteractionForSplitePath>(Scene.Player(), ("scene", "X"), ("sceneAnother", "C"), ("otherDoorRenderer", Other()));
        });
        Host.AddScene("C", () => { });
        var mb = new MaterialPropertyBlock();
        // While the player faces the door, the other door's alpha is 1 within 0.01 after 0.5 s,
        // and its blue is still 0.6.
        Host.Run(0.5f);
        other.GetPropertyBlock(mb);
        Assert.Equal(1f, mb.GetColor("_BaseColor").a, 2);
        Assert.Equal(look.b, mb.GetColor("_BaseColor").b);  // the door's own colour, not black
        Assert.True(icon.activeSelf);
        // Turning 90 degrees away fades the other door to alpha 0 within 0.5 s, and facing it
        // again brings the icon back for Enter.
        p.transform.rotation = Quaternion.Euler(0, 90, 0);
        Host.Run(0.5f);
        other.GetPropertyBlock(mb);
        Assert.Equal(0f, mb.GetColor("_BaseColor").a, 2);
        p.transform.rotation = Quaternion.identity;
        Host.Step();
        Scene.Press(KeyCode.Return);
        var shot = Object.FindObjectsOfType<CriAtomSource>()[0];
        Host.Run(1f);
        Assert.Equal("B", Scene.Now);
        // LastDoor records "Main", the scene the player left, not the one entered.
        Assert.Equal("Main", PlayerPrefs.GetString("LastDoor"));
        Assert.Equal(CriAtomSource.Status.Playing, shot.status);
        // The "Other" renderer newly built in scene B must also start with its own colour.
        Scene.Find("Other").GetComponent<Renderer>().GetPropertyBlock(mb);
        Assert.Equal(look.b, mb.GetColor("_BaseColor").b);
        Object.FindObjectsOfType<DoorInteractionForSplitePath>()[0].SwitchToBeSpecial();
        Host.Step();
        Scene.Press(KeyCode.Return);
        Host.Run(1f);
        Assert.Equal("C", Scene.Now);
    }

    [Fact]
    public void E5_FadeScriptsLoadNamedScene()
    {
        Host.Reset();
        Scene.State();
        foreach (string n in new[] { "S1", "S2", "S3", "S4" }) Host.AddScene(n, () => { });
        // With fadeTime 2 the load has happened by 1.1 s, just past half the fade; the two demo
        // scripts set no fadeTime and are given 2.1 s.
        Scene.Add<FadeToScene>(new GameObject("F"), ("sceneName", "S1"), ("fadeTime", 2f)).FadeToSceneGo();
        Host.Run(1.1f);
        Assert.Equal("S1", Scene.Now);
        Scene.Add<DemoScript>(new GameObject("D"), ("scene", "S2")).GoFade();
        Host.Run(2.1f);
        Assert.Equal("S2", Scene.Now);
        Scene.Add<FadeSceneMoveDemoScript>(new GameObject("M"), ("scene", "S3")).GoFade();
        Host.Run(2.1f);
        Assert.Equal("S3", Scene.Now);
        var p = Scene.Player();
        var z = Scene.Zone("Exit", new Vector3(0, 1, 5));
        // The exit zone sits at (0, 1, 5), and walking the player to (0, 0, 5) must trigger it.
        Scene.Add<CollisionFadeScene>(z, ("targetObject", p), ("scene", "S4"), ("spawnIdInTarget", "s4"), ("fadeTime", 1f));
        z.SetActive(true);
        Host.Step();
        p.transform.position = new Vector3(0, 0, 5);
        Host.Step();
        // The spawn id is handed to GameStateManager on contact, before the fade ends.
        Assert.Equal("s4", GameStateManager.I.nextSpawnId);
        // W is held for 0.5 s yet z stays exactly 5, so movement is locked during the fade; S4 is
        // loaded by 1.5 s in all, past fadeTime 1.
        Host.SetKey(KeyCode.W, true);
        Host.Run(0.5f);
        Assert.Equal(5f, p.transform.position.z);
        Host.Run(1f);
        Assert.Equal("S4", Scene.Now);
    }

    // E6 with the rule: the spawn id goes from a door through the load to PlayerSpawner, which clears it.
    [Fact]
    public void E6_SpawnIdFromDoorPlacesPlayerAndIsCleared()
    {
        Host.Reset();
        var gsm = Scene.State();
        // The door targets scene B and passes the spawn id "east".
        Door<DoorInteraction>(Scene.Player(), ("scene", "B"), ("spawnIdInTarget", "east"));
        GameObject q = null;
        Host.AddScene("B", () =>
        {
            Scene.State();
            q = Scene.Player(new Vector3(1, 0, 1));
            // The two points differ in x and yaw, since yaw is x * 10: "west" is at x 5 with 50
            // degrees, "east" at x 9 with 90 degrees, so the asserts show which point was used.
            foreach (var (id, x) in new[] { ("west", 5f), ("east", 9f) })
            {
                var pt = new GameObject(id).AddComponent<SpawnPoint>();
                pt.id = id;
                pt.transform.position = new Vector3(x, 0, 2);
                pt.transform.rotation = Quaternion.Euler(0, x * 10, 0);
            }
            // The spawner's object is activated only after its player field points at q.
            var s = Scene.Off("Spawner");
            Scene.Add<PlayerSpawner>(s, ("player", q));
            s.SetActive(true);
        });
        Host.Step();
        Scene.Press(KeyCode.Return);
        Host.Run(1f);
        // The player lands on "east" at (9, 0, 2) with yaw 90, the same GameStateManager survives
        // the load, and the id has been used and cleared.
        Assert.Equal(new Vector3(9, 0, 2), q.transform.position);
        Assert.Equal(90f, q.transform.rotation.eulerAngles.y, 2);
        Assert.Same(gsm, GameStateManager.I);
        Assert.Null(gsm.nextSpawnId);
        // An unknown id "north" and a null id both leave the player at its scene position (1, 0,
        // 1), and the id still ends null.
        foreach (string id in new[] { "north", null })
        {
            gsm.nextSpawnId = id;
            SM.LoadScene("B");
            Host.Step();
            Host.Step();
            Assert.Equal(new Vector3(1, 0, 1), q.transform.position);
            Assert.Null(gsm.nextSpawnId);
        }
    }

    [Fact]
    public void E7_TutorialStartsBlocksInTurn()
    {
        Host.Reset();
        var b = new Block[3];
        var go = Scene.Off("Tutorial");
        // Each of the three blocks may start 1 s after the step that came before it.
        var t = Scene.Add<Tutorial1>(go, ("fungus1StartDelay", 1f), ("fungus2StartDelay", 1f), ("fungus3StartDelay", 1f));
        for (int i = 0; i < 3; i++) Host.Set(t, "fungus" + (i + 1), Scene.Fc("Start", out b[i]));
        go.SetActive(true);
        int Count() => b[0].executionCount + b[1].executionCount + b[2].executionCount;
        // Movement keys pressed at once start nothing; only after the first 1 s delay does block 0
        // run.
        foreach (var k in new[] { KeyCode.W, KeyCode.A, KeyCode.D, KeyCode.LeftShift }) Scene.Press(k);
        Assert.Equal(0, Count());
        Host.Run(1f);
        Assert.Equal(1, b[0].executionCount);
        // With the mouse at y 540 and no clicks, a further 1.1 s starts nothing new.
        Host.SetMousePosition(new Vector3(0, 540, 0));
        Host.Run(1.1f);
        Assert.Equal(1, Count());
        // A left click followed by a right click, then 1.1 s, starts the second block.
        Host.SetMouseButton(0, true);
        Host.Step();
        Host.SetMouseButton(0, false);
        Host.SetMouseButton(1, true);
        Host.Step();
        Host.SetMouseButton(1, false);
        Host.Run(1.1f);
        Assert.Equal(2, Count());
        // A left click at y 1000 leaves the count at 2, while one at y 50 starts the third block.
        foreach (float y in new[] { 1000f, 50f })
        {
            Host.SetMousePosition(new Vector3(0, y, 0));
            Host.SetMouseButton(0, true);
            Host.Step();
            Host.SetMouseButton(0, false);
            Host.Step();
            Assert.Equal(y > 500 ? 2 : 3, Count());
        }
    }

    [Fact]
    public void E8_StoryFlagsSurviveLoads()
    {
        Host.Reset();
        var s = Scene.State();
        NastyVoiceObject Nasty(NastyVoiceObject.VoiceFlag f)
        {
            var go = Scene.Off("Voice" + f);
            var n = Scene.Add<NastyVoiceObject>(go, ("targetFlag", f));
            go.SetActive(true);
            return n;
        }
        // Each GlobalEventSwitcher call sets a flag that is later checked after the load:
        // metFather, redDoorOpened and bathroomEntered.
        var g = new GameObject("Events").AddComponent<GlobalEventSwitcher>();
        g.MeetFather();
        g.DoorOpened();
        g.BathroomEntered();
        var v = Nasty(NastyVoiceObject.VoiceFlag.NastyVoice1);
        Host.Step();
        // SetFlag records nastyVoice1 while this scene's voice object stays active.
        v.SetFlag();
        Assert.True(v.gameObject.activeSelf);
        s.SetGameOver();
        s.MarkDoorOpened("red");
        s.MarkEventDone("e1");
        s.MarkRecoveryUsed("m1");
        s.SetPrayToMaria(true);
        NastyVoiceObject n1 = null, n2 = null;
        Host.AddScene("B", () =>
        {
            Scene.State();
            n1 = Nasty(NastyVoiceObject.VoiceFlag.NastyVoice1);
            n2 = Nasty(NastyVoiceObject.VoiceFlag.NastyVoice2);
            // In scene B, the game-over flag set before the load is expected to be cleared by
            // OpeningResetGameOver.
            new GameObject("Opening").AddComponent<OpeningResetGameOver>();
        });
        SM.LoadScene("B");
        Host.Step();
        Host.Step();
        var i = GameStateManager.I;
        // The state object is the same instance after the load, and everything marked before it is
        // still set.
        Assert.Same(s, i);
        Assert.True(i.metFather && i.redDoorOpened && i.bathroomEntered && i.nastyVoice1 && !i.nastyVoice2);
        Assert.True(i.IsDoorOpened("red") && i.IsEventDone("e1") && i.IsMariaUsed("m1") && i.prayedToMaria);
        Assert.False(i.IsGameOver);
        // The voice object for the flag already set hides itself; the one for the unset
        // nastyVoice2 stays active.
        Assert.False(n1.gameObject.activeSelf);
        Assert.True(n2.gameObject.activeSelf);
    }

    [Fact]
    public void R_FacingWithinMaxAngleAndOverlapping()
    {
        Host.Reset();
        Scene.State();
        var p = Scene.Player();
        // At 40 degrees of yaw the player still counts as facing, so all four overlapping prompts
        // show together.
        p.transform.rotation = Quaternion.Euler(0, 40, 0);
        var fa = Scene.Fc("start", out Block ba);
        var icons = new[]
        {
            Angle(p, fa).targetCanvas.gameObject,
            Door<DoorConversation>(p, ("flowchart", Scene.Fc("Start", out Block bd))),
            Door<DoorInteraction>(p, ("scene", "B")),
            Door<DoorInteractionForSplitePath>(p, ("scene", "B")),
        };
        Host.Step();
        Host.Step();
        Assert.All(icons, i => Assert.True(i.activeSelf));
        // Turning to 50 degrees, or stepping back to z = -3 while facing ahead, hides every
        // prompt, and Return then runs no block and starts no Fader.
        foreach (var (rot, z) in new[] { (50f, 0f), (0f, -3f) })
        {
            p.transform.rotation = Quaternion.Euler(0, rot, 0);
            p.transform.position = new Vector3(0, 0, z);
            Host.Step();
            Assert.All(icons, i => Assert.False(i.activeSelf));
            Scene.Press(KeyCode.Return);
            Assert.Equal(0, ba.executionCount + bd.executionCount + Fades);
        }
    }

    [Fact]
    public void R_NoRerunWhileBlockRunsOrBeforeActivateAgain()
    {
        Host.Reset();
        Scene.State();
        var p = Scene.Player();
        var a = Angle(p, Scene.Fc("start", out Block ba));
        var fd = Scene.Fc("Start", out Block bd);
        // The "talk" block lasts 1 s and is started on the door's own flowchart so that it is
        // running when Return is pressed.
        Block talk = Scene.Add<Block>(fd.gameObject, ("blockName", "talk"), ("duration", 1f));
        Door<DoorConversation>(p, ("flowchart", fd));
        Host.Step();
        fd.ExecuteBlock("talk");
        // Two presses run the angle block only once, and the door block not at all while "talk"
        // runs.
        Scene.Press(KeyCode.Return);
        Scene.Press(KeyCode.Return);
        Assert.Equal(1, ba.executionCount);
        Assert.Equal(0, bd.executionCount);
        Host.Run(1f);
        // After "talk" ends and EventActivateAgain is called, one press runs both the angle block
        // again (2) and the door block (1).
        a.EventActivateAgain();
        Scene.Press(KeyCode.Return);
        Assert.Equal(2, ba.executionCount);
        Assert.Equal(1, bd.executionCount);
    }

    [Fact]
    public void R_TitleFadePatternPicksScene()
    {
        Host.Reset();
        for (int i = 0; i < 5; i++) Host.AddScene("S" + i, () => { });
        string start = Scene.Now;
        // Patterns 0 to 4 pick sceneName to sceneName5, which are S0 to S4. Pattern 5 starts no
        // Fader and leaves the current scene loaded.
        foreach (int i in new[] { 5, 0, 1, 2, 3, 4 })  // 5 first: it loads nothing
        {
            Scene.Add<FadeToSceneForTitle>(new GameObject("Title"), ("pattern", i), ("sceneName", "S0"), ("sceneName2", "S1"),
                ("sceneName3", "S2"), ("sceneName4", "S3"), ("sceneName5", "S4"), ("fadeTime", 4f)).FadeToSceneGo();
            Assert.Equal(i < 5 ? 1 : 0, Fades);
            // Despite fadeTime 4, the chosen scene is expected to be loaded within 0.6 s.
            Host.Run(0.6f);
            Assert.Equal(i < 5 ? "S" + i : start, Scene.Now);
        }
    }
}
