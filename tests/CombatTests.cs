// Combat jobs C1-C11, C18, C19 and the rules under them; H holds the pieces EnemyTests shares.
using System.Collections.Generic;
using CriWare;
using Fungus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SM = UnityEngine.SceneManagement.SceneManager;

namespace Combat;

// A target that records each TakeDamage.
class Dummy : MonoBehaviour, IDamageable
{
    /// <summary>
    /// Each entry is (amount, hit point, attacker), in call order; tests count the entries or
    /// unpack a single hit.
    /// </summary>
    public List<(int, Vector3, GameObject)> hits = new();
    public void TakeDamage(int n, Vector3 at, GameObject by) => hits.Add((n, at, by));
}

// Counts OnEnable: a restarted effect, or a stand-in Behaviour.
class Count : MonoBehaviour
{
    /// <summary>
    /// Goes up by one on every OnEnable call.
    /// </summary>
    public int n;
    void OnEnable() => n++;
}

static class H
{
    /// <summary>
    /// True only while the status is Playing; a source that is stopped or was never played gives
    /// false.
    /// </summary>
    public static bool On(CriAtomSource s) => s.status == CriAtomSourceBase.Status.Playing;
    /// <summary>
    /// Reads a bool parameter from the Animator on the component's own GameObject.
    /// </summary>
    public static bool Tr(Component c, string p) => c.GetComponent<Animator>().GetBool(p);
    /// <summary>
    /// Reads through GameStateManager.I, so Scene.State must have run in the current scene first.
    /// </summary>
    public static int Hp => GameStateManager.I.playerHp;

    // A fresh scene with the state keeper and the HUD's life icons.
    public static LifeUI World()
    {
        Host.Reset(); Scene.State();
        return Scene.Life();
    }

    /// <summary>
    /// Calls TakeDamage the given number of times, each with the same amount, a hit point at the
    /// origin, and the given attacker. C4 passes an attacker so the throw direction can be checked.
    /// </summary>
    public static void Hit(IDamageable d, int times = 1, int amount = 1, GameObject by = null)
    {
        for (int i = 0; i < times; i++) d.TakeDamage(amount, Vector3.zero, by);
    }

    // A FadeToScene to a registered empty scene; its fade takes 0.1 s.
    public static FadeToScene Fade(string scene)
    {
        // Registers the target scene with an empty builder, so that loading it succeeds and
        // Scene.Now then names it.
        Host.AddScene(scene, () => { });
        return Scene.Add<FadeToScene>(new GameObject("Fade"), ("sceneName", scene), ("fadeTime", 10f));
    }

    // The fade starts `after` seconds from now: not loaded just before, loaded just after.
    public static void FadesTo(string scene, float after)
    {
        // With after = 1.6, the first check falls at 1.55 s, when the scene must not be loaded
        // yet, and the second at 1.85 s, when it must be. The 0.3 s gap covers the 0.1 s fade with
        // room for frame rounding.
        Host.Run(after - 0.05f);
        Assert.NotEqual(scene, Scene.Now);
        Host.Run(0.3f);
        Assert.Equal(scene, Scene.Now);
    }

    // Life icons shown: the active children.
    public static int Shown(LifeUI ui) => ui.GetComponentsInChildren<Transform>().Length - 1;
}

public class CombatTests
{
    // The player's guitar: a 3x2x3 trigger zone centred on it, enemies on layer 8; right button held.
    static AlternatingBatSwing Swing(bool enabled = true)
    {
        Host.Reset(); Scene.State();
        // The guitar sits one unit up and is parented to the player before its collider and swing
        // component are added. Its box spans z from -1.5 to 1.5 around it.
        GameObject p = Scene.Player(), g = Scene.Off("Guitar", Vector3.up);
        // When false, the swing must neither hit nor turn the guitar, as the last part of C1
        // checks.
        p.GetComponent<PlayerMove>().guitarAttackEnabled = enabled;
        g.transform.SetParent(p.transform);
        var zone = Scene.Add<BoxCollider>(g, ("m_Size", new Vector3(3, 2, 3)), ("m_IsTrigger", true));
        var s = Scene.Add<AlternatingBatSwing>(g, ("colliderZone", zone), ("damageMask", 1 << 8));
        g.SetActive(true);
        Host.SetMouseButton(1, true);
        return s;
    }

    static T Target<T>(int layer = 8) where T : Component
    {
        // A target on layer 8 goes 1.2 in front, and any other layer goes 1.2 behind. Both
        // positions lie inside the 3x2x3 zone, so only damageMask keeps the layer-0 target from
        // being hit.
        var go = Scene.Off("Target", new Vector3(0, 0.5f, layer == 8 ? 1.2f : -1.2f));
        go.layer = layer; go.AddComponent<BoxCollider>();
        go.SetActive(true);
        return go.AddComponent<T>();
    }

    static void Click(float run)
    {
        // Holds the left button for exactly one frame, releases it, and then runs the given time
        // so the swing can play out.
        Host.SetMouseButton(0, true); Host.Step();
        Host.SetMouseButton(0, false); Host.Run(run);
    }

    [Fact]
    public void C1_GuitarSwing()
    {
        var s = Swing();
        s.hitSparkPrefab = Host.Prefab("Spark");
        s.SwingSound = Scene.Sound(s.gameObject);
        Dummy t = Target<Dummy>(), off = Target<Dummy>(0);
        // A mouse y of 1000 must choose TopSwing; the later y of 100 must choose BottomSwing.
        Host.SetMousePosition(new Vector3(0, 1000, 0)); Click(0.3f);
        Assert.Equal(AlternatingBatSwing.SwingMode.TopSwing, s.swingMode);
        Assert.True(H.On(s.SwingSound) && Scene.Find("Spark(Clone)") && off.hits.Count == 0);
        var (n, at, by) = Assert.Single(t.hits);
        // The hit point (0, 1, 0.7) is the near face of the target's unit box (z = 1.2 - 0.5), at
        // the guitar's height of 1.
        Assert.True(n == 1 && at == new Vector3(0, 1, 0.7f) && by == s.gameObject);
        Assert.True(s.transform.forward.x < -0.3f);  // yaw +240
        Host.SetMousePosition(new Vector3(0, 100, 0)); Click(0.3f);
        Assert.Equal(AlternatingBatSwing.SwingMode.BottomSwing, s.swingMode);
        Assert.True(t.hits.Count == 2 && s.transform.forward.x > 0.3f);  // yaw -240

        // A fresh scene with guitarAttackEnabled false: the click must leave the target unhit and
        // the guitar's local rotation at identity.
        s = Swing(false); t = Target<Dummy>();
        Click(0.3f);
        Assert.True(t.hits.Count == 0 && s.transform.localRotation == Quaternion.identity);
    }

    [Fact]
    public void C1_HitWindowOneHitPerTarget()
    {
        var s = Swing();
        (s.swingDuration, s.hitWindowStart, s.hitWindowEnd) = (1f, 0.5f, 0.9f);
        var t = Target<Dummy>();
        // At 0.45 s the window has not opened, so no hit has landed yet.
        Click(0.45f);
        Assert.Empty(t.hits);
        Host.Run(0.6f);
        Assert.Single(t.hits);  // three checks in the window, one hit
        // A new swing allows one more hit on the same target, for a total of 2.
        Click(1.05f);
        Assert.Equal(2, t.hits.Count);
        // With hitOncePerSwing off, all three checks in the window land, so 2 + 3 = 5.
        s.hitOncePerSwing = false; Click(1.05f);
        Assert.Equal(5, t.hits.Count);
    }

    [Fact]
    public void C2_Destructible()
    {
        // One hit of 2 leaves hp at 1, so a Destructible starts at 3.
        Swing().damage = 2; var d = Target<Destructible>();
        Click(0.3f);
        Assert.Equal(1, d.hp);
    }

    static Destructible_torabasami Trap()
    {
        // The Animator and the sound go on the trap's own object, because the asserts read both
        // through the trap.
        var go = new GameObject("Trap"); go.AddComponent<Animator>(); Scene.Sound(go);
        return Scene.Add<Destructible_torabasami>(go, ("enemyId", "t1"));
    }

    [Fact]
    public void C3_TrapAndLadderBreakOnce()
    {
        Host.Reset(); Scene.State();
        var trap = Trap();
        // The reload test below shows the trap starts at 3 hp, so the fourth hit lands on a broken
        // trap and hp must stay at 0 rather than go below.
        H.Hit(trap, 4);
        Assert.True(trap.hp == 0 && H.Tr(trap, "out") && H.On(trap.atomSource) && GameStateManager.I.IsEnemyKilled("t1"));

        var go = new GameObject("Ladder"); go.AddComponent<Animator>(); Scene.Sound(go); var rb = go.AddComponent<Rigidbody>();
        var l = Scene.Add<Destructible_Hizyouhashigo>(go, ("enemyId", "l1"), ("deathFlowchart", Scene.Fc("start", out Block blk)));
        // One frame runs before the hits so the ladder's start-up code has run.
        Host.Step(); H.Hit(l, 4);
        Assert.True(l.hp == 0 && H.Tr(l, "out") && H.On(l.atomSource) && GameStateManager.I.IsEnemyKilled("l1"));
        Assert.True(rb.linearVelocity.z == -3f && blk.executionCount == 1);  // deathForce as one blow
    }

    static Destructible_RagdollSwap Ragdoll(Flowchart death = null)
    {
        var prefab = Host.Prefab("Ragdoll");
        // The prefab gets two limb Rigidbodies, which C4 expects to find again in the spawned
        // clone.
        for (int i = 0; i < 2; i++) new GameObject("Limb").AddComponent<Rigidbody>().transform.SetParent(prefab.transform);
        return Scene.Add<Destructible_RagdollSwap>(new GameObject("Enemy"), ("enemyId", "r1"), ("ragdollPrefab", prefab),
            ("deathFlowchart", death));
    }

    static void Hall()
    {
        Scene.State(); Trap(); Ragdoll();
    }

    [Fact]
    public void C3_KillRecordsSurviveALoad()
    {
        // The Hall builder is registered for later loads and also run now, so the reload rebuilds
        // the same trap, ragdoll enemy and state keeper.
        Host.Reset(); Host.AddScene("Hall", Hall); Hall();
        GameStateManager state = GameStateManager.I;
        H.Hit(Object.FindObjectsOfType<Destructible_torabasami>()[0], 3);
        H.Hit(Object.FindObjectsOfType<Destructible_RagdollSwap>()[0], 3);
        SM.LoadScene("Hall"); Host.Step(); Host.Step();
        // After the load there must be exactly one GameStateManager, and it must be the same
        // instance, so the kill records carried over.
        Assert.Same(state, Assert.Single(Object.FindObjectsOfType<GameStateManager>()));
        var trap = Assert.Single(Object.FindObjectsOfType<Destructible_torabasami>());
        H.Hit(trap);
        // The rebuilt trap, already recorded as killed, comes in "outed" and ignores hits: its hp
        // stays at 3.
        Assert.True(H.Tr(trap, "outed") && trap.hp == 3);
        // The killed ragdoll enemy is not rebuilt, though a ragdoll clone is present after the
        // reload.
        Assert.Empty(Object.FindObjectsOfType<Destructible_RagdollSwap>());
        Assert.True(Scene.Find("Ragdoll(Clone)"));
    }

    [Fact]
    public void C4_RagdollSwap()
    {
        Host.Reset(); Scene.State();
        var e = Ragdoll(Scene.Fc("start", out Block blk));
        // Three hits of 1 kill it. The attacker stands at z = -2, so the limbs must fly toward +z.
        H.Hit(e, 3, 1, Scene.Off("Player", new Vector3(0, 0, -2)));
        Assert.True(blk.executionCount == 1 && GameStateManager.I.IsEnemyKilled("r1"));
        var limbs = Scene.Find("Ragdoll(Clone)").GetComponentsInChildren<Rigidbody>();
        Assert.Equal(2, limbs.Length);
        foreach (var rb in limbs)  // thrown up and away from the attacker
        {
            Vector3 v = rb.linearVelocity;
            Assert.True(v.z > 0 && v.y > 0 && v.magnitude >= 9f && v.magnitude <= 21f);
        }
        Host.Step();
        // Compared with == so that a destroyed component reads as null one frame after the swap.
        Assert.True(e == null);
    }

    [Fact]
    public void C5_TrainDoorAndWallBreak()
    {
        Host.Reset(); var go = new GameObject("Door"); var hit = Scene.Sound(go);
        var rb = Scene.Add<Rigidbody>(go, ("m_UseGravity", false));
        var door = Scene.Add<Destructible_TrainDoor>(go, ("soundBroken", Scene.Sound()), ("fade", H.Fade("Next")));
        // The door is kinematic straight after it is added, before any hit or frame.
        Assert.True(rb.isKinematic);
        H.Hit(door);
        Assert.True(H.On(hit));
        hit.Stop();  // heard again on each hit
        // The third hit breaks the door: both sounds play, physics takes over, and it moves at 10
        // along x.
        H.Hit(door, 2);
        Assert.True(H.On(hit) && H.On(door.soundBroken) && !rb.isKinematic);
        Assert.Equal(10f, rb.linearVelocity.x, 3);
        H.FadesTo("Next", 1.6f);

        Host.Reset(); go = new GameObject("Wall"); var sound = Scene.Sound(go);
        Rigidbody[] frags = { new GameObject().AddComponent<Rigidbody>(), new GameObject().AddComponent<Rigidbody>() };
        var trigger = Scene.Off("SceneTrigger");
        var wall = Scene.Add<Destructible_wall>(go, ("fragments", frags), ("SceneTrigger", trigger));
        // The frame lets the wall set its fragments kinematic before the hits.
        Host.Step();
        Assert.True(frags[0].isKinematic);
        // Three hits break the wall: the scene trigger turns on, the sound plays, and the
        // fragments fall with a z speed between 3 and 7.
        H.Hit(wall, 3);
        Assert.True(trigger.activeSelf && H.On(sound) && !frags[1].isKinematic && frags[1].useGravity);
        Vector3 v = frags[1].linearVelocity;
        Assert.InRange(v.z, 3f, 7f);
        sound.Stop(); trigger.SetActive(false);
        H.Hit(wall);  // pushed and heard once, the trigger on again
        Assert.True(trigger.activeSelf && !H.On(sound) && frags[1].linearVelocity == v);
    }

    [Fact]
    public void C6_DripStandAndCrash()
    {
        Host.Reset(); Host.AddScene("Title", () => { });
        var freeze = Scene.Off("Freeze").AddComponent<RawImage>();
        var black = Scene.Off("Black").AddComponent<Image>();
        var sincere = Scene.Off("Sincere");
        var go = new GameObject("DripStand");
        var rb = Scene.Add<Rigidbody>(go, ("m_UseGravity", false)); var sound = Scene.Sound(go);
        Scene.Add<CrashEffect>(go, ("freezeImage", freeze), ("blackImage", black), ("sincere", sincere),
            ("glitchDuration", 0.5f), ("blackDuration", 0.5f));
        var stand = go.AddComponent<Destructible_DripStand>();
        Host.Step(); H.Hit(stand);
        // The first hit plays the sound and gives the stand an upward speed of 100.
        Assert.True(H.On(sound) && Mathf.Abs(rb.linearVelocity.y - 100f) < 0.01f);
        Host.Run(1.1f);
        Assert.False(sincere.activeSelf);
        // Waits up to 30 frames for the freeze image to appear; by then Sincere must be on and
        // time stopped.
        for (int i = 0; i < 30 && !freeze.gameObject.activeSelf; i++) Host.Step();
        Assert.True(sincere.activeSelf && Time.timeScale == 0);
        var frames = new HashSet<Texture>();
        int steps = 0;
        // Collects the texture shown each frame until the black image appears. Three distinct
        // screen-wide textures are expected, and the count is in frames because timeScale is 0.
        for (; steps < 100 && !black.gameObject.activeSelf; steps++)
        {
            frames.Add(freeze.texture); Host.Step();
        }
        Assert.Equal(3, frames.Count);
        // The test treats each Host.Step as 1/60 s, so for example 30 steps is 0.5 s.
        Assert.InRange(steps / 60f, 0.45f, 0.6f);  // the frames show for glitchDuration
        foreach (Texture f in frames) Assert.Equal(Screen.width, f.width);
        // The black image is partway through its fade, then time is restored and Title is loaded.
        Host.Run(0.25f);
        Assert.InRange(black.color.a, 0.3f, 0.7f);
        Host.Run(0.35f);
        Assert.True(Time.timeScale == 1 && Scene.Now == "Title");
    }

    [Fact]
    public void C7_PushableObject()
    {
        Host.Reset();
        var by = new GameObject("Player") { tag = "Player" };
        by.transform.position = Vector3.up;
        var go = Scene.Off("Box", new Vector3(0, 0, 2));
        var rb = Scene.Add<Rigidbody>(go, ("m_UseGravity", false));
        var sound = Scene.Sound(go);
        var p = go.AddComponent<Destructible_PushableObject>();
        go.SetActive(true); Host.Step();
        for (int i = 0; i < 20; i++)
        {
            // The speed is zeroed before each hit so that each reading comes from a single push.
            // The push is checked twenty times because only a bound on its direction is tested,
            // not a single value.
            rb.linearVelocity = Vector3.zero; H.Hit(p, 1, 1, by);
            Vector3 v = rb.linearVelocity;
            // Each push must be flat, within 28 degrees of straight away from the player at (0, 1,
            // 0) toward the box at z = 2, and have a speed of 3.
            Assert.True(v.y == 0 && Vector3.Angle(Vector3.forward, v) < 28.01f);
            Assert.Equal(3f, v.magnitude, 3);
        }
        Assert.True(H.On(sound));
    }

    [Fact]
    public void C8_MissileTurnsBack()
    {
        Host.Reset();
        Transform target = Scene.Off("Target", new Vector3(10, 0, 0)).transform;
        Transform launcher = Scene.Off("Launcher", new Vector3(0, 0, -10)).transform;
        var go = new GameObject("Missile");
        var homing = Scene.Add<HomingEnemy>(go, ("target", target), ("launcher", launcher));
        var m = go.AddComponent<Destructible_Missile>();
        Host.Run(1f);
        // Homing on its own, the missile must be within 6 of the target after 1 s.
        Assert.True(Vector3.Distance(go.transform.position, target.position) < 6f);
        H.Hit(m);
        // A hit must switch the missile's target to the launcher, and within 240 frames it must
        // come within 0.5 of it.
        Assert.Same(launcher, homing.target);
        float closest = 99f;
        for (int i = 0; i < 240; i++)
        {
            Host.Step();
            closest = Mathf.Min(closest, Vector3.Distance(go.transform.position, launcher.position));
        }
        Assert.True(closest < 0.5f);
    }

    [Fact]
    public void C9_Noah1Start33()
    {
        Host.Reset();
        var n = Scene.Add<Destructible_Noah1>(new GameObject("Noah"), ("flow", Scene.Fc("Start33", out Block blk, "start33")));
        // One hit of 4 must not run the "start33" block; each of the next two single hits must run
        // it once.
        H.Hit(n, 1, 4);
        Assert.Equal(0, blk.executionCount);
        H.Hit(n, 2);
        Assert.Equal(2, blk.executionCount);
    }

    [Fact]
    public void C10_NoahStaggersAndDies()
    {
        Host.Reset(); var go = new GameObject("Noah");
        var anim = go.AddComponent<Animator>();
        var walk = go.AddComponent<NoaFrontWalk>(); var brain = go.AddComponent<NoaAttackBrain>();
        var text = Scene.Off("DieText");
        CriAtomSource scream = Scene.Sound(), voice = Scene.Sound();
        var noah = Scene.Add<Destructible_Noah>(go, ("noahanim", anim), ("fade", H.Fade("Next")), ("scream", scream),
            ("dieText", text), ("totyuuVoice", voice));
        Host.Run(0.5f);
        // Before any hit, Noah walks forward and is past z = 0.4 after 0.5 s.
        Assert.True(go.transform.position.z > 0.4f);
        H.Hit(noah, 3, 5);  // hp 15
        Assert.True(anim.GetBool("totyu") && H.On(voice) && !anim.GetBool("stagger"));
        voice.Stop();
        H.Hit(noah, 1, 5);  // the fourth hit
        Assert.True(anim.GetBool("stagger") && !H.On(voice));
        // Six hits of 5 bring hp to 0, so Noah starts at 30.
        H.Hit(noah, 2, 5);  // hp 0
        Assert.True(anim.GetBool("die") && H.On(scream) && text.activeSelf && !walk.enabled && !brain.enabled);
        // After death, Noah must not move for 5.9 s and the die text must stay on. The fade then
        // lands about 0.1 s later.
        float z = go.transform.position.z; Host.Run(5.9f);
        Assert.True(text.activeSelf && go.transform.position.z == z);
        H.FadesTo("Next", 0.1f);
    }

    static (Destructible_Commander, GameObject[], CriAtomSource[]) Commander()
    {
        Host.Reset(); var go = new GameObject("Commander");
        var decorations = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            decorations[i] = new GameObject("Decoration"); decorations[i].transform.SetParent(go.transform);
            // Each decoration starts kinematic, without gravity, with its collider off, and
            // attached to the commander.
            Scene.Add<Rigidbody>(decorations[i], ("m_IsKinematic", true), ("m_UseGravity", false));
            decorations[i].AddComponent<BoxCollider>().enabled = false;
        }
        CriAtomSource[] voices = { Scene.Sound(), Scene.Sound(), Scene.Sound() };
        var c = Scene.Add<Destructible_Commander>(go, ("decorations", decorations), ("damageVoices", voices), ("fadeScene", H.Fade("Next")));
        return (c, decorations, voices);
    }

    [Fact]
    public void C11_Commander()
    {
        var (c, d, voices) = Commander();
        for (int k = 0; k < 8; k++)
        {
            foreach (var v in voices) v.Stop();
            c.TakeDamage();
            Assert.True(H.On(voices[k % 3]));  // even at hp 0
            // After hit k, decorations 0 to k are unparented. For example, after the third hit (k
            // = 2), d[0] to d[2] are free and d[3] to d[6] are still attached.
            for (int i = 0; i < 7; i++) Assert.Equal(i <= k, d[i].transform.parent == null);
        }
        var rb = d[0].GetComponent<Rigidbody>();
        // A freed decoration becomes a physics body with gravity and its collider on.
        Assert.True(!rb.isKinematic && rb.useGravity && d[0].GetComponent<Collider>().enabled);
        H.FadesTo("Next", 3f);
    }

    [Fact]
    public void C18_QDamage()
    {
        LifeUI life = H.World();
        new GameObject("PlayerDamageTest").AddComponent<PlayerDamageTest>();
        for (int i = 0; i < 2; i++)
        {
            // Turning every icon on first means the later count of 3 can only come from a redraw.
            foreach (Transform t in life.transform) t.gameObject.SetActive(true);
            Scene.Press(KeyCode.Q);
            Assert.True(H.Hp == 3 && H.Shown(life) == 3);  // the second press is refused, still redrawn
        }
        Assert.True(H.Tr(life, "damage"));
    }

    [Fact]
    public void C18_DamagePlayerCooldownClampGameOver()
    {
        Host.Reset(); GameStateManager g = Scene.State();
        var r = g.DamagePlayer(1);
        Assert.True(r.damaged && r.beforeHp == 4 && r.afterHp == 3);
        // Hp goes from 4 to 3. A second hit at 1.9 s is refused, and a hit at 2.1 s is accepted;
        // damage of 9 is clamped at 0.
        Host.Run(1.9f); r = g.DamagePlayer(1);
        Assert.True(!r.damaged && r.beforeHp == 3 && r.afterHp == 3);
        Host.Run(0.2f);  // a refused hit does not restart the cooldown
        r = g.DamagePlayer(9);
        Assert.True(r.damaged && r.afterHp == 0);
        // While game over is set, damage is refused and hp stays at 5; ResetGameOver allows damage
        // again.
        Host.Run(2.1f); g.playerHp = 5; g.SetGameOver();
        Assert.True(!g.DamagePlayer(1).damaged && g.playerHp == 5);
        g.ResetGameOver();
        Assert.True(g.DamagePlayer(1).damaged);
    }

    [Fact]
    public void C18_HealRandomOneToFourCappedAtFive()
    {
        Host.Reset(); GameStateManager g = Scene.State();
        var heals = new HashSet<int>();
        for (int i = 0; i < 200; i++)
        {
            // Healing from 0 must give 1 to 4, and all four values must show up over 200 tries.
            // Healing from 4 is capped at 5.
            g.playerHp = 0; g.HealRandom(out int before, out int after);
            Assert.Equal(0, before);
            heals.Add(after);
            g.playerHp = 4; g.HealRandom(out _, out after);
            Assert.Equal(5, after);
        }
        Assert.True(heals.SetEquals(new[] { 1, 2, 3, 4 }));
    }

    [Fact]
    public void C19_PlayerMoveAndPush()
    {
        Host.Reset(); Scene.State(); var p = Scene.Player();
        var a = p.GetComponent<Animator>();
        // Walking for 1 s gives z = 2 (2 per second), and holding Shift adds 5 in the next second
        // (5 per second).
        Host.SetKey(KeyCode.W, true); Host.Run(1f);
        Assert.Equal(2f, p.transform.position.z, 2);
        Assert.True(a.GetBool("Walk"));
        Host.SetKey(KeyCode.LeftShift, true); Host.Run(1f);
        Assert.Equal(7f, p.transform.position.z, 2);
        Assert.True(a.GetBool("Run") && !a.GetBool("Walk"));
        // Holding only A for 0.5 s turns the player 60 degrees left, from a y angle of 0 to 300,
        // which is 120 degrees per second.
        Host.SetKey(KeyCode.W, false); Host.SetKey(KeyCode.A, true); Host.Run(0.5f);
        Assert.Equal(300f, p.transform.eulerAngles.y, 1);
        Assert.True(a.GetBool("TurnLeft"));
        p.GetComponent<PlayerMove>().playerMovableFalse();
        // After playerMovableFalse, holding W must not move the player, and the turn flag must be
        // cleared.
        Host.SetKey(KeyCode.W, true); Vector3 at = p.transform.position; Host.Run(0.2f);
        Assert.True(p.transform.position == at && !a.GetBool("TurnLeft"));

        Host.Reset(); Scene.State();
        var push = Scene.Add<BasicRigidBodyPush>(Scene.Player(), ("pushLayers", 1 << 9));
        // The box is 1.2 ahead on layer 9, which is in pushLayers; the player walks into it below.
        var box = Scene.Off("Box", new Vector3(0, 1, 1.2f));
        box.layer = 9; box.AddComponent<BoxCollider>();
        var rb = Scene.Add<Rigidbody>(box, ("m_UseGravity", false));
        box.SetActive(true);
        Host.SetKey(KeyCode.W, true); Host.Run(0.3f);
        push.canPush = true;
        push.pushLayers = 1 << 10; Host.Run(0.3f);
        Assert.True(rb.linearVelocity == Vector3.zero);  // canPush off, then the box off pushLayers
        push.pushLayers = 1 << 9; Host.Run(0.2f);
        // Once both conditions hold, the box must be pushed forward with no vertical speed.
        Assert.True(rb.linearVelocity.z > 0 && rb.linearVelocity.y == 0);
    }
}
