// Enemy jobs C12-C17 and the rules under them (Bateren's knock-back, EnemyLegs's attack window).
using CriWare;
using Fungus;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Splines;
using Xunit;

namespace Combat;

/// <summary>
/// Every test builds its enemy from bare GameObjects with fields set by name, advances the host
/// clock by fixed amounts and then checks animator flags, sound status, positions and the values
/// read through H. The run lengths are worked out from the fields each test sets, so changing a
/// field means re-checking the waits that follow it.
/// </summary>
public class EnemyTests
{
    // Bateren at the origin facing +z, slash collider 1 ahead; Destructible_Bateren's target is itself.
    static Bateren Bat(GameObject player, float pray, float wait, int hp)
    {
        var go = Scene.Off("Bateren");
        go.AddComponent<Animator>(); go.AddComponent<CharacterController>(); go.AddComponent<CharacterRotate>();
        var agent = go.AddComponent<NavMeshAgent>();
        // Six sounds are needed because the tests read SFXs indices 3, 4 and 5; a shorter array
        // would make those lookups fail.
        go.AddComponent<CRI_SFXManager>().SFXs = new[] { Scene.Sound(), Scene.Sound(), Scene.Sound(), Scene.Sound(), Scene.Sound(), Scene.Sound() };
        // The same hp goes into both "hp" and "tes", so C12's hit of 8 against 8 and the
        // knock-back test's 12 line up with either field.
        Scene.Add<Destructible_Bateren>(go, ("target", go.transform), ("fade", H.Fade("Next")), ("agent", agent), ("hp", hp), ("tes", hp));
        var slash = Scene.Off("Slash", new Vector3(0, 1, 1));
        // Parenting keeps the slash collider one unit in front as the Bateren turns and walks.
        // Facing +x at the origin it sits at (1, 1, 0), well short of a player at x = 4.
        slash.transform.SetParent(go.transform);
        slash.AddComponent<BoxCollider>().isTrigger = true;
        // Each effect carries a Count so the test can read how often it was used after the slash
        // calls.
        GameObject Effect() => new GameObject("Effect").AddComponent<Count>().gameObject;
        var b = Scene.Add<Bateren>(go, ("target", player.transform), ("prayChance", pray), ("waitTime", wait), ("prayTime", 2f),
            ("damageCollider", slash.GetComponent<Collider>()), ("groundShake", Scene.Off("Shake", Vector3.one)), ("shotPrefab", Host.Prefab("Shot")),
            ("slashEffect", Effect()), ("slashEffect2", Effect()), ("slashEffect3", Effect()));
        // Activation comes last, so the components start with every field already wired.
        go.SetActive(true);
        return b;
    }

    [Fact]
    public void C12_Bateren()
    {
        LifeUI life = H.World();
        // prayChance 1 makes the first choice a pray, the 0.5 wait sets the first delay, and hp 8
        // matches the killing hit later on.
        var b = Bat(Scene.Player(new Vector3(4, 0, 0)), 1f, 0.5f, 8);
        // With the player at x = 4 and a stopping distance of 1.5, the approach ends at 4 - 1.5 =
        // 2.5, which the later position assert checks.
        b.GetComponent<NavMeshAgent>().stoppingDistance = 1.5f;
        var a = b.GetComponent<Animator>();
        CriAtomSource[] sfx = b.soundManager.SFXs;
        Host.Step();
        // sfx[3] is expected after a single step, before any pray or slash has been chosen.
        Assert.True(H.On(sfx[3]));
        Host.Run(0.5f);
        Assert.True(a.GetBool("pray") && b.transform.forward.x > 0.99f);  // turned to the target
        Assert.False(H.On(sfx[5]) || H.On(sfx[4]));
        // 0.5 + 2.4 = 2.9 seconds covers the 2-second prayTime. By then both end-of-pray sounds
        // play, Shake has moved from (1, 1, 1) to the Bateren at the origin, and a shot sits 1.2
        // along the facing +x.
        Host.Run(2.4f);
        Assert.True(H.On(sfx[5]) && H.On(sfx[4]));
        Assert.True(Scene.Find("Shake").transform.position == Vector3.zero);  // moved to the Bateren
        Assert.True(Scene.Find("Shot(Clone)").transform.position == new Vector3(1.2f, 0, 0));
        // prayChance 0 forces the next choice onto the slash path.
        Host.Set(b, "prayChance", 0f); Host.Run(0.5f);
        Assert.False(a.GetBool("pray"));
        // Still at the origin, the slash collider at (1, 1, 0) cannot reach the player at x = 4,
        // so H.Hp stays at 4.
        b.CheckDamageMyself();  // the slash collider is out of reach
        Assert.Equal(4, H.Hp);
        Host.Run(1.6f);         // wait, turn, approach
        Assert.True(a.GetBool("kamae") && (a.GetBool("slash") || a.GetBool("slash2")));
        Assert.Equal(2.5f, b.transform.position.x, 2);
        b.CheckDamageMyself();
        Assert.True(H.Hp == 3 && H.Shown(life) == 3);
        b.Slash(); b.Slash2(); b.Slash3();
        foreach (var c in Object.FindObjectsOfType<Count>()) Assert.Equal(2, c.n);

        // Restoring prayChance, clearing the triggers and stopping the sounds make any action
        // after death show up as a fresh flag or sound. Moving the player to x = -4 means a living
        // Bateren would turn around, which the unchanged facing rules out.
        Host.Set(b, "prayChance", 1f);
        foreach (string t in new[] { "kamae", "slash", "slash2" }) a.ResetTrigger(t);
        foreach (CriAtomSource s in sfx) s.Stop();
        Scene.Find("Player").transform.position = new Vector3(-4, 0, 0);
        // The hit of 8 equals the hp of 8 given to Bat.
        H.Hit(b.GetComponent<Destructible_Bateren>(), 8);
        Assert.True(a.GetBool("die"));
        Assert.False(b.enabled || b.GetComponent<NavMeshAgent>().enabled || b.GetComponent<CharacterController>().enabled);
        Vector3 facing = b.transform.forward;
        Host.Run(3f);  // no AI action follows death
        Assert.False(H.On(sfx[3]) || a.GetBool("kamae") || a.GetBool("slash") || a.GetBool("slash2") || a.GetBool("pray"));
        Assert.True(b.transform.forward == facing);
        H.FadesTo("Next", 3f);
    }

    [Fact]
    public void C12_KnockBackEach4HpLost()
    {
        H.World();
        // The player stands behind at z = -3. prayChance 0 keeps the Bateren from praying, and hp
        // 12 leaves room for two knock-backs without reaching zero.
        var b = Bat(Scene.Player(new Vector3(0, 0, -3)), 0f, 1f, 12);
        var a = b.GetComponent<Animator>();
        var agent = b.GetComponent<NavMeshAgent>();
        var d = b.GetComponent<Destructible_Bateren>();
        Host.Step();
        // Each pass must bring the losses up to the next multiple of 4: the first call stays short
        // and leaves "damaged" off, and the second completes it.
        for (int k = 1; k <= 2; k++)
        {
            H.Hit(d, 3); Host.Step();
            Assert.False(a.GetBool("damaged"));
            H.Hit(d); Host.Step();
            // The agent runs at speed 10 during the knock-back and is back at 3.5 after three
            // seconds.
            Assert.True(a.GetBool("damaged") && agent.speed == 10f);
            Host.Run(1f);
            // The push goes away from the player at negative z, so z is 2 after the first pass and
            // 4 after the second.
            Assert.Equal(2f * k, b.transform.position.z, 2);  // 2 further from the player
            Host.Run(1f);  // the AI loop does not cut the pause short
            Assert.Equal(2f * k, b.transform.position.z, 2);
            Host.Run(1f);
            Assert.Equal(3.5f, agent.speed);
            a.ResetTrigger("damaged");
        }
    }

    static EnemyLegs Legs(GameObject p)
    {
        var go = new GameObject("Legs"); go.AddComponent<NavMeshAgent>();
        // retreatChance 0 limits Legs to chasing until a test raises it.
        return Scene.Add<EnemyLegs>(go, ("target", p.transform), ("retreatChance", 0f), ("footstep", Scene.Sound(go)));
    }

    [Fact]
    public void C13_EnemyLegs()
    {
        H.World();
        var p = Scene.Player(new Vector3(0, 0, 30));
        var l = Legs(p);
        var t = l.transform;
        // At z = 30 the player is outside chaseRange, so Legs never leaves the origin.
        Host.Run(0.5f);
        Assert.Equal(Vector3.zero, t.position);  // beyond chaseRange
        // With the player at z = 8 it stops near z = 6, so it halts 8 - 6 = 2 units short.
        p.transform.position = new Vector3(0, 0, 8); Host.Run(3f);
        Assert.InRange(t.position.z, 5.9f, 6.01f);  // stopped at stopRange
        // With retreatChance 1 every choice is a retreat. After 0.5 seconds it is more than 3 away
        // yet still faces the player within about 18 degrees (dot > 0.95).
        Host.Set(l, "retreatChance", 1f); Host.Run(0.5f);
        Vector3 to = p.transform.position - t.position;
        Assert.True(to.magnitude > 3f && Vector3.Dot(t.forward, to.normalized) > 0.95f);
        l.PlayFootstep();
        Assert.True(H.On(l.footstep));
    }

    [Fact]
    public void C13_KnifeAttackWindow()
    {
        LifeUI life = H.World();
        var l = Legs(Scene.Player(new Vector3(0, 0, 30)));
        // Outside the attack window a knife hit changes nothing, and H.Hp stays 4.
        l.DisableAttack(); l.OnKnifeHitPlayer();
        Assert.Equal(4, H.Hp);
        l.EnableAttack(); l.OnKnifeHitPlayer();
        Assert.True(H.Hp == 3 && H.Shown(life) == 3);
        // 2.1 seconds pass before the window closes, so the unchanged 3 comes from the closed
        // window rather than from any short delay after the last hit.
        Host.Run(2.1f);
        l.DisableAttack(); l.OnKnifeHitPlayer();
        Assert.Equal(3, H.Hp);
    }

    // Hung from `by` at hangLocalPosition with the state played; locked: W leaves Walk off.
    static void AssertHanged(GameObject p, Transform by, string state)
    {
        Assert.True(p.transform.parent == by && p.transform.localPosition == new Vector3(0, -1.5f, 0));
        Assert.Equal(state, p.GetComponent<Animator>().playedState);
        // Holding W for one step while Walk stays false shows that movement input is locked while
        // hanged.
        Host.SetKey(KeyCode.W, true); Host.Step();
        Assert.False(p.GetComponent<Animator>().GetBool("Walk"));
    }

    [Fact]
    public void C14_EnemyStepChase()
    {
        Host.Reset(); Scene.State();
        var p = Scene.Player(new Vector3(0, 0, 5));
        var legs = p.AddComponent<Count>();  // the leg-animation component
        Scene.Add<LegsAnimatorController>(p, ("legsAnimator", legs));
        var go = new GameObject("Chaser"); go.AddComponent<NavMeshAgent>().speed = 5f;
        var anim = go.AddComponent<Animator>();
        var sfx = go.AddComponent<CRI_SFXManager>(); sfx.SFXs = new[] { Scene.Sound(), Scene.Sound() };
        // The GameOver block is captured so that its execution count can be checked once the chase
        // ends.
        go.AddComponent<EnemyStepChase>().flowchart = Scene.Fc("GameOver", out Block blk);
        Host.Run(0.5f);
        // With the player at z = 5, half a second brings the chaser exactly 1 forward.
        Assert.Equal(1f, go.transform.position.z, 2);  // one step
        Assert.True(anim.GetBool("step") && H.On(sfx.SFXs[0]) && !anim.GetBool("death"));
        // Four more seconds let it reach the player. It then dies, plays the second sound,
        // disables the legs component, runs the block exactly once and hangs the player with
        // "hangedman 1".
        Host.Run(4f);
        Assert.True(anim.GetBool("death") && H.On(sfx.SFXs[1]) && !legs.enabled && blk.executionCount == 1);
        AssertHanged(p, go.transform, "hangedman 1");
    }

    [Fact]
    public void C15_Dog()
    {
        LifeUI life = H.World();
        var p = Scene.Player();
        var dog = Scene.Off("Dog", new Vector3(0, 0, 3));
        dog.AddComponent<BoxCollider>().isTrigger = true;
        dog.AddComponent<Dog>();
        dog.SetActive(true);
        // Holding W for 1.5 seconds walks the player from the origin into the dog's trigger at z =
        // 3; one contact takes H.Hp from 4 to 3.
        Host.SetKey(KeyCode.W, true); Host.Run(1.5f); Host.SetKey(KeyCode.W, false);
        Assert.True(H.Hp == 3 && H.Shown(life) == 3 && H.Tr(life, "damage"));
        for (int i = 0; i < 2; i++)
        {
            // On i = 0 the player re-enters after 0.1 seconds, inside the cooldown, so the value
            // stays 3. On i = 1 it waits 2.1 seconds and the re-entry takes it to 2.
            p.transform.position = Vector3.zero; Host.Run(i * 2f + 0.1f);
            p.transform.position = dog.transform.position; Host.Step();
            Assert.Equal(3 - i, H.Hp);  // the first re-entry falls in the cooldown
        }
        Assert.Equal(2, H.Shown(life));
    }

    [Fact]
    public void C16_Tank()
    {
        LifeUI life = H.World();
        var p = Scene.Player(new Vector3(20, 0, 0));
        // The three knots make an L: 10 units along +z, then 10 along +x.
        var spline = Scene.Add<SplineContainer>(new GameObject("Spline"), ("m_Knots", new[] { Vector3.zero, new Vector3(0, 0, 10), new Vector3(10, 0, 10) }));
        var go = new GameObject("Tank");
        var anim = go.AddComponent<Animator>();
        var tank = Scene.Add<TankSplineMover>(go, ("splineContainer", spline), ("animator", anim), ("moveSpeed", 0.5f));
        var area = new GameObject("DamageArea");
        area.transform.SetParent(go.transform);
        area.AddComponent<BoxCollider>().isTrigger = true;
        Scene.Add<TankDamageArea>(area, ("owner", tank));
        var track = new GameObject("Track").AddComponent<MeshRenderer>();
        var scroll = Scene.Add<TankTrackScroll>(go, ("targetRenderers", new Renderer[] { track }), ("spinAmount", 0.25f));
        Host.Run(0.6f);
        Transform t = go.transform;
        // After 0.6 seconds the tank is stepping along the first leg: x stays 0, z is past 2, and
        // it faces +z.
        Assert.True(anim.GetBool("step") && t.position.x == 0 && t.position.z > 2f && t.forward == Vector3.forward);
        scroll.Spin(); Host.Run(0.4f);
        float z = t.position.z; Host.Run(0.6f);
        // Once the step is under way, the following 0.6 seconds add at most 0.2 in z.
        Assert.InRange(t.position.z - z, 0f, 0.2f);  // the pause between steps
        // Each Spin adds spinAmount 0.25 to the track's y offset, so a second Spin gives 0.5.
        Assert.Equal(0.25f, track.material.mainTextureOffset.y, 4);
        scroll.Spin(); Host.Run(10f);
        Assert.Equal(0.5f, track.material.mainTextureOffset.y, 4);
        // Ten seconds are enough to reach the last knot, where the tank faces +x, the direction of
        // the final leg.
        Assert.True(t.position == new Vector3(10, 0, 10) && t.forward == Vector3.right);
        // Placing the player on the tank puts it inside the child DamageArea, and H.Hp drops from
        // 4 to 3.
        p.transform.position = t.position; Host.Step();
        Assert.True(H.Hp == 3 && H.Shown(life) == 3);
    }

    [Fact]
    public void C17_RopeSwing()
    {
        Host.Reset(); Scene.State();
        var p = Scene.Player(new Vector3(5, 0, 0));
        // Gravity is off so that the player stays exactly where the test places it.
        var rb = Scene.Add<Rigidbody>(p, ("m_UseGravity", false));
        var go = new GameObject("Rope"); go.transform.position = new Vector3(0, 2, 0);
        var anim = go.AddComponent<Animator>();
        var sound = Scene.Sound(go);
        go.AddComponent<BoxCollider>().isTrigger = true;
        Scene.Add<RopeSwing>(go, ("flowchart", Scene.Fc("GameOver", out Block blk)));
        Host.Run(0.25f);
        Assert.Equal(10f, go.transform.localEulerAngles.x, 2);  // the amplitude at a quarter period
        // A nonzero velocity before the catch shows that the catch itself zeroes it.
        rb.linearVelocity = Vector3.right;
        p.transform.position = new Vector3(0, 1.5f, 0); Host.Step();
        Assert.True(!p.GetComponent<CharacterController>().enabled && rb.isKinematic && rb.linearVelocity == Vector3.zero);
        Assert.True(anim.GetBool("up") && H.On(sound) && blk.executionCount == 1);
        AssertHanged(p, go.transform, "hangedman");
    }
}
