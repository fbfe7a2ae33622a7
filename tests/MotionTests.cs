/*
 * These tests check scenery, effect and animation helpers one component per test. Each test opens
 * with Host.Reset(), builds a bare object with its fields set by name, and usually activates it
 * last. It then advances the host clock and compares positions, directions, material values, IK
 * goals or object counts with numbers that follow from the fields it set.
 */
using System.Collections.Generic;
using CriWare;
using FIMSpace.FLook;
using UnityEngine;
using Xunit;

public class MotionTests
{
    static Transform[] Scroller(params float[] xs)
    {
        var bgs = System.Array.ConvertAll(xs, x => Scene.T(x));
        GameObject go = Scene.Off("Scroller");
        // moveSpeed 6 and width 20 drive both M1 tests: a piece moves 6 per second and wraps by
        // one width.
        Scene.Add<BackgroundScroller>(go, ("backgrounds", bgs), ("moveSpeed", 6f), ("backgroundWidth", 20f));
        go.SetActive(true);
        return bgs;
    }

    [Fact]
    public void M1_BackgroundsScrollLeft()
    {
        Host.Reset();
        Transform[] bgs = Scroller(0, 20, 40);
        Host.Run(1f);
        // In one second each piece moves 6 left: 0 becomes -6 and 40 becomes 34.
        Scene.Near(new Vector3(-6, 0, 0), bgs[0].position);
        Scene.Near(new Vector3(34, 0, 0), bgs[2].position);
    }

    [Fact]
    public void M1_PieceWrapsBehindRightmost()
    {
        Host.Reset();
        Transform[] bgs = Scroller(-19.95f, 0.05f, 20.05f);
        Host.Step(0.1f);
        // In 0.1 seconds every piece moves 0.6 left. The first goes from -19.95 to -20.55, past
        // one width, and lands behind the rightmost one at 20.05 - 0.6 + 20 = 39.45.
        Scene.Near(new Vector3(39.45f, 0, 0), bgs[0].position);
    }

    [Fact]
    public void M2_BillboardFacesAwayFromTarget()
    {
        Host.Reset();
        GameObject go = Scene.Off("Sprite");
        var b = Scene.Add<BillboardBehaviour>(go, ("m_lookAtTarget", Scene.T(0, 5, 5)), ("m_onlyAroundUpAxis", true));
        go.SetActive(true);
        Host.Step();
        // The target is at (0, 5, 5). Turning only about the up axis ignores its height, so the
        // sprite faces straight back along -z.
        Scene.Near(new Vector3(0, 0, -1), go.transform.forward);
        Host.Set(b, "m_onlyAroundUpAxis", false);
        Host.Step();
        // With free rotation the forward points directly away from the target, including height:
        // (0, -1, -1) normalized.
        Scene.Near(new Vector3(0, -1, -1).normalized, go.transform.forward);
    }

    [Fact]
    public void M3_DissolveOwnMaterialFollowsSine()
    {
        Host.Reset();
        var shared = new Material((Shader)null);
        GameObject go = Scene.Off("Sphere");
        Scene.Add<MeshRenderer>(go, ("m_Material", shared));
        go.AddComponent<DissolveSphere>();
        go.SetActive(true);
        Host.Run(1f);
        float v = go.GetComponent<Renderer>().material.GetFloat("_DissolveAmount");
        // renderer.material gives the sphere its own material copy. Near t = 1, sin(1) / 2 + 0.5
        // is about 0.92, above the 0.9 check, while the shared material stays at 0.
        Assert.Equal(Mathf.Sin(Time.time) / 2f + 0.5f, v, 5);
        Assert.True(v > 0.9f);
        Assert.Equal(0f, shared.GetFloat("_DissolveAmount"));
    }

    [Fact]
    public void M4_ResetPositionSnapsBack()
    {
        Host.Reset();
        Transform t = Scene.T(1);
        t.gameObject.AddComponent<ResetPosition>();
        Host.Step();
        t.position = new Vector3(5.9f, 0, 0);
        Host.Step();
        // Starting from x = 1, a position of 5.9 is left alone.
        Assert.Equal(5.9f, t.position.x);
        t.position = new Vector3(6, 0, 0);
        Host.Step();
        // At 6 the object snaps back to its starting x of 1.
        Assert.Equal(1f, t.position.x);
    }

    [Fact]
    public void M5_TrainStartsAfterDelayAndAccelerates()
    {
        Host.Reset();
        GameObject go = Scene.Off("Train");
        var s = go.AddComponent<CriAtomSource>();
        Scene.Add<TrainStartMover>(go, ("delayBeforeStart", 1f), ("maxSpeed", 10f), ("accelerationDuration", 1f));
        go.SetActive(true);
        Host.Run(0.9f);
        Assert.Equal(0f, go.transform.position.x);
        Assert.Equal(CriAtomSourceBase.Status.Stop, s.status);
        Host.Run(1.2f);
        Assert.Equal(CriAtomSourceBase.Status.Playing, s.status);
        float x = go.transform.position.x;
        // The train starts at t = 1 and ramps to 10 over one second, covering an average of 5. The
        // extra 0.1 second at full speed adds 1, giving about 6 at t = 2.1.
        Assert.InRange(x, 5f, 7f);
        Host.Run(1f);
        // At full speed, one more second adds exactly 10.
        Assert.Equal(10f, go.transform.position.x - x, 2);
    }

    [Fact]
    public void M6_HandIKFollowsTargetsWithinReach()
    {
        Host.Reset();
        GameObject go = Scene.Off("Rider");
        var anim = go.AddComponent<Animator>();
        anim.GetBoneTransform(HumanBodyBones.LeftUpperLeg).localPosition = new Vector3(0, 1, 0);
        Transform l = Scene.T(0.3f, 1.2f, 0.4f), r = Scene.T(0, 1, 2), chest = Scene.T(0, 1.5f, 1);
        l.rotation = Quaternion.Euler(0, 90, 0);
        Scene.Add<BicycleHandIKController>(go, ("animator", anim), ("leftHandTarget", l), ("rightHandTarget", r), ("chestTarget", chest));
        go.SetActive(true);
        Host.Step();
        Scene.Near(l.position, anim.GetIKPosition(AvatarIKGoal.LeftHand));
        // The right target at (0, 1, 2), about 2.24 from the origin, is pulled in to 0.8 along the
        // same direction, at full weight.
        Scene.Near(new Vector3(0, 1, 2).normalized * 0.8f, anim.GetIKPosition(AvatarIKGoal.RightHand));
        Assert.Equal(1f, anim.GetIKPositionWeight(AvatarIKGoal.RightHand));
        Scene.Near(chest.position, anim.lookAtPosition);
        Assert.Equal(0.4f, anim.lookAtWeight);
        l.position += new Vector3(0.2f, 0, 0);
        Host.Step();
        // The left target moved 0.2 in x, but the IK goal moved only 0.05 after one step, so it
        // eases toward the target instead of snapping.
        Scene.Near(new Vector3(0.35f, 1.2f, 0.4f), anim.GetIKPosition(AvatarIKGoal.LeftHand));
        Host.Run(1f);
        Assert.True(l.rotation == anim.GetIKRotation(AvatarIKGoal.LeftHand));
    }

    [Fact]
    public void M7_PlaneColliderPushesOutAndWindBlows()
    {
        Host.Reset();
        var c = Scene.T(0, 1).gameObject.AddComponent<DynamicBonePlaneCollider>();
        c.m_Direction = DynamicBoneColliderBase.Direction.Y;
        c.Prepare();
        Vector3 below = new Vector3(2, 0.5f, 0), above = new Vector3(0, 3, 0);
        // The plane lies at y = 1 facing Y. A point below it is pushed up onto the plane, while a
        // point above is left alone.
        Assert.True(c.Collide(ref below, 0.1f));
        Assert.False(c.Collide(ref above, 0.1f));
        Scene.Near(new Vector3(2, 1, 0), below);
        c.m_Bound = DynamicBoneColliderBase.Bound.Inside;
        // With Bound.Inside the rule flips, and the point above is pulled down to y = 1.
        Assert.True(c.Collide(ref above, 0.1f));
        Scene.Near(new Vector3(0, 1, 0), above);

        var bone = new GameObject("Hair").AddComponent<DynamicBone>();
        var w = new GameObject("Wind").AddComponent<DynamicBoneWind>();
        // The null entry must be skipped without stopping the other bone from getting wind.
        w.bones = new[] { bone, null };
        Host.Run(0.5f);
        Vector3 f = bone.m_Force;
        Assert.Equal(0f, f.y);
        // The wind leaves y at 0, keeps x and z within 0.025, and changes between the two
        // half-second samples.
        Assert.True(f.magnitude > 0f && Mathf.Abs(f.x) <= 0.025f && Mathf.Abs(f.z) <= 0.025f);
        Host.Run(0.5f);
        Assert.NotEqual(f, bone.m_Force);
    }

    [Fact]
    public void M8_LookTargetsCycleOnTimer()
    {
        Host.Reset();
        var look = new GameObject("Head").AddComponent<FLookAnimator>();
        Transform a = Scene.T(0), b = Scene.T(1);
        var d = new GameObject("Demo").AddComponent<FLookAnimator_Demo_TimedTarget>();
        d.Look = look;
        d.Targets = new List<Transform> { a, b };
        // A range of 0.5 to 0.5 fixes each interval at 0.5 seconds.
        d.TimeRange = new Vector2(0.5f, 0.5f);
        Host.Step();
        Assert.Same(a, look.ObjectToFollow);
        Host.Run(0.45f);
        Assert.Same(a, look.ObjectToFollow);
        Host.Run(0.1f);
        Assert.Same(b, look.ObjectToFollow);
        Host.Run(0.5f);
        // At 0.55 seconds the look has moved to b. By 1.05 it has wrapped back to a, so the list
        // cycles.
        Assert.Same(a, look.ObjectToFollow);
    }

    [Fact]
    public void M9_KnightDiesOnce()
    {
        Host.Reset();
        GameObject go = Scene.Off("Knight");
        var clip = new AnimationClip();
        Host.Set(clip, "m_Length", 1.2f);
        var anim = go.AddComponent<Animation>();
        anim.AddClip(clip, "die_1");
        // The 1.2-second clip at speed 2 lasts 0.6 seconds, so it has finished within the
        // 0.7-second run.
        var k = Scene.Add<KnightDieController>(go, ("animationSpeed", 2f));
        go.SetActive(true);
        Host.Step();
        Assert.False(anim.IsPlaying("die_1"));
        Host.SetKey(KeyCode.Return, true);
        Host.Step();
        Assert.True(anim.IsPlaying("die_1"));
        Assert.Equal(2f, anim["die_1"].speed);
        Host.Run(0.7f);
        Assert.False(anim.IsPlaying("die_1"));
        k.Die();
        // A second Die after the first death starts nothing.
        Assert.False(anim.IsPlaying("die_1"));
    }

    /// <summary>
    /// Count looks up objects by exact name, so clones are counted by their "(Clone)" names.
    /// </summary>
    static int Count(string n) => System.Array.FindAll(Object.FindObjectsOfType<GameObject>(), g => g.name == n).Length;

    [Fact]
    public void M10_MuzzleFlashBurst()
    {
        Host.Reset();
        GameObject go = Scene.Off("Gun", new Vector3(1, 2, 3));
        Scene.Add<MachineGunMuzzleFlash>(go, ("muzzleFlashPrefab", Host.Prefab("Flash")), ("shotCount", 3), ("interval", 0.2f));
        go.SetActive(true);
        Scene.Press(KeyCode.Return);
        Host.SetKey(KeyCode.Return, true);
        Host.Run(0.5f);
        // One press while Return stays held gives exactly shotCount 3 flashes, at 0, 0.2 and 0.4
        // seconds, with no repeat.
        Assert.Equal(3, Count("Flash(Clone)"));
        GameObject f = Scene.Find("Flash(Clone)");
        Assert.Equal(new Vector3(30, 30, 30), f.transform.localScale);
        Assert.Equal(new Vector3(1, 2, 3), f.transform.position);
        Host.SetKey(KeyCode.Return, false);
        Host.Run(0.2f);
        Host.SetKey(KeyCode.Return, true);
        Host.Step();
        // Releasing Return and pressing it again starts a new burst, bringing the total to 4.
        Assert.Equal(4, Count("Flash(Clone)"));
    }

    [Fact]
    public void M11_WaterPutsOutFireDecalExpires()
    {
        Host.Reset();
        var hose = new GameObject("Hose");
        var ps = hose.AddComponent<ParticleSystem>();
        hose.AddComponent<ParticleCollision>();
        GameObject fire = Scene.Off("Fire");
        var flame = new GameObject("Flame").AddComponent<ParticleSystem>();
        Scene.Add<ExtinguishableFire>(fire, ("particleSystems", new[] { flame }));
        var fc = fire.AddComponent<BoxCollider>();
        fire.SetActive(true);
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        var decal = new GameObject("Decal").AddComponent<DecalDestroyer>();
        decal.lifeTime = 1f;
        Host.Step();
        Host.ParticleHit(ps, wall);
        // A particle hit on the wall leaves the flame playing; only a hit on the fire's own
        // collider puts it out.
        Assert.True(flame.isPlaying);
        Host.ParticleHit(ps, fc);
        Assert.False(flame.isPlaying);
        Host.Run(0.9f);
        Assert.True(decal);
        Host.Run(0.2f);
        // With a lifetime of 1, the decal still exists at 0.9 seconds and is gone by 1.1.
        Assert.False(decal);
    }
}
