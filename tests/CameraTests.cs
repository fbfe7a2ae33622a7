/*
 * Xunit tests for the camera scripts. Each one builds a small scene through Scene and Host, runs
 * frames, and checks the result. The behaviours covered are a trigger that moves a camera after a
 * delay, triggers that switch which camera is active, zone-driven tweens and their rules,
 * Cinemachine priority and pitch clamping, a cross-fade between two images, and an animator flag.
 * Each test begins with Host.Reset. Objects are mostly made with Scene.Off, given their serialized
 * fields through Scene.Add's name-value pairs, and only then activated with SetActive(true).
 */
using System.Reflection;
using CriWare;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraTests
{
    /// <summary>
    /// Makes the game state keeper first and then the player at the given point; the trigger zones
    /// in these tests react to this player's movement.
    /// </summary>
    static GameObject P(Vector3 at)
    {
        Scene.State();
        return Scene.Player(at);
    }

    [Fact]
    public void K1_TriggerMovesCameraAfterDelay()
    {
        Host.Reset();
        // Sets the private static isSystemReady back to false through reflection. A static field
        // is shared by every test in the process, so it is set explicitly here rather than left at
        // whatever an earlier test wrote.
        typeof(CameraMoveTrigger).GetField("isSystemReady", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        var cam = Scene.Off("Cam");
        var snd = cam.AddComponent<CriAtomSource>();
        Scene.Add<CameraMover>(cam, ("atomSource", snd));
        Transform to = Scene.T(0, 5, 10, 90);
        var trig = Scene.Zone("Trig", Vector3.up);
        Scene.Add<CameraMoveTrigger>(trig, ("cameraTarget", to));
        cam.SetActive(true);
        trig.SetActive(true);
        var p = P(Vector3.zero);
        // For the first 0.3 s the camera must stay at the origin, even though the player starts
        // inside the trigger zone placed at (0, 1, 0).
        Host.Run(0.3f);
        Scene.Near(Vector3.zero, cam.transform.position);
        // The player leaves for one frame and comes back, which makes a fresh entry into the zone.
        p.transform.position = Vector3.right * 9;
        Host.Step();
        p.transform.position = Vector3.zero;
        // After 1.1 s more, the camera must match the target's position and its rotation to within
        // 0.1 degrees, and the mover's sound must be playing.
        Host.Run(1.1f);
        Scene.Near(to.position, cam.transform.position);
        Assert.True(Quaternion.Angle(to.rotation, cam.transform.rotation) < 0.1f);
        Assert.Equal(CriAtomSource.Status.Playing, snd.status);
    }

    [Fact]
    public void K2_TriggerSwitchesCamera()
    {
        Host.Reset();
        var cams = new[] { new GameObject("C0"), new GameObject("C1") };
        var scams = new[] { new GameObject("S0"), new GameObject("S1") };
        var m = Scene.Off("M");
        Scene.Add<CameraManager>(m, ("cameras", cams));
        var s = Scene.Off("MS");
        Scene.Add<CameraManagerForSincere>(s, ("cameras", scams));
        var z = Scene.Zone("Z", Vector3.up);
        Scene.Add<CameraTrigger>(z, ("cameraIndex", 1));
        var zs = Scene.Zone("ZS", new Vector3(10, 1, 0));
        Scene.Add<CameraTriggerForSincere>(zs, ("cameraIndex", 0));
        foreach (var g in new[] { m, s, z, zs }) g.SetActive(true);
        var p = P(Vector3.zero);
        // One frame with the player in zone Z, whose cameraIndex is 1, must leave only cams[1]
        // active, while both Sincere cameras stay on until their own zone at x = 10 is entered.
        Host.Step();
        Assert.False(cams[0].activeSelf);
        Assert.True(cams[1].activeSelf);
        Assert.True(scams[0].activeSelf && scams[1].activeSelf);
        p.transform.position = new Vector3(10, 0, 0);
        // Entering the Sincere zone, whose cameraIndex is 0, must leave only scams[0] active.
        Host.Step();
        Assert.True(scams[0].activeSelf);
        Assert.False(scams[1].activeSelf);
    }

    // Zones 0 (player inside at start) and 1 (x=10); ignoreSameZone on.
    static (GameObject p, GameObject cam, CriAtomSource snd, CameraZoneManagerForMove m, ITweenCameraMover mv) ZoneScene()
    {
        var cam = Scene.Off("Cam");
        // Target 0 is at (0, 3, -5) with no turn and target 1 is at (10, 3, -5) with a fourth
        // argument of 90, which K3 reads back as the camera's y angle.
        var mv = Scene.Add<ITweenCameraMover>(cam, ("targets", new[] { Scene.T(0, 3, -5), Scene.T(10, 3, -5, 90) }));
        var z0 = Scene.Zone("Z0", Vector3.up);
        var z1 = Scene.Zone("Z1", new Vector3(10, 1, 0));
        var mo = Scene.Off("M");
        var snd = mo.AddComponent<CriAtomSource>();
        // colliderZones and cameraPositions are matched by position in their arrays to the
        // zoneIndex each CameraZoneReporter below gives.
        var m = Scene.Add<CameraZoneManagerForMove>(mo, ("colliderZones", new[] { z0.GetComponent<BoxCollider>(), z1.GetComponent<BoxCollider>() }),
            ("cameraPositions", new[] { z0.transform, z1.transform }), ("mover", mv), ("ignoreSameZone", true), ("sound", snd));
        Scene.Add<CameraZoneReporter>(z0, ("switcher", m), ("zoneIndex", 0));
        Scene.Add<CameraZoneReporter>(z1, ("switcher", m), ("zoneIndex", 1));
        foreach (var g in new[] { cam, z0, z1, mo }) g.SetActive(true);
        return (P(Vector3.zero), cam, snd, m, mv);
    }

    [Fact]
    public void K3_ZoneTweensCameraToTarget()
    {
        Host.Reset();
        var (p, cam, snd, _, _) = ZoneScene();
        Host.Step();
        p.transform.position = new Vector3(10, 0, 0);
        // Moving into zone 1 and running 1.1 s must bring the camera to target 1 at (10, 3, -5)
        // with a y angle of 90, and the switch sound must play.
        Host.Run(1.1f);
        Scene.Near(new Vector3(10, 3, -5), cam.transform.position);
        Assert.Equal(90f, cam.transform.eulerAngles.y, 1);
        Assert.Equal(CriAtomSource.Status.Playing, snd.status);
    }

    [Fact]
    public void K3_Rules_StartZoneSameZoneBadIndex()
    {
        Host.Reset();
        var (p, cam, snd, m, mv) = ZoneScene();
        // The starting zone causes no move: after 0.5 s the camera is still at the origin and the
        // sound is stopped.
        Host.Run(0.5f);
        Scene.Near(Vector3.zero, cam.transform.position);
        Assert.Equal(CriAtomSource.Status.Stop, snd.status);
        p.transform.position = new Vector3(10, 0, 0);
        Host.Run(1.1f);
        snd.Stop();
        // After reaching zone 1, the player leaves to x = 20 and re-enters zone 1; with
        // ignoreSameZone on, this must add no iTween to the camera and play no sound.
        p.transform.position = new Vector3(20, 0, 0);
        Host.Step();
        p.transform.position = new Vector3(10, 0, 0);
        Host.Step();
        Assert.Empty(cam.GetComponents<iTween>());
        Assert.Equal(CriAtomSource.Status.Stop, snd.status);
        // Returning to zone 0 must tween the camera back to target 0 at (0, 3, -5).
        p.transform.position = Vector3.zero;
        Host.Run(1.1f);
        Scene.Near(new Vector3(0, 3, -5), cam.transform.position);
        // An index past the last zone, and a negative mover index, must each be reported in the
        // captured log with the bad index in the text.
        string log = Scene.Log(() => { m.SwitchToZone(2); mv.Move(-1, 1f); });
        Assert.Contains("index=2", log);
        Assert.Contains("index=-1", log);
    }

    [Fact]
    public void K4_ZoneRaisesTargetCamera()
    {
        Host.Reset();
        var c = new CinemachineCamera[3];
        for (int i = 0; i < 3; i++)
        {
            c[i] = new GameObject("V" + i).AddComponent<CinemachineCamera>();
            c[i].Priority.Value = 5;
        }
        var z = Scene.Zone("Z", Vector3.up);
        Scene.Add<CinemachineZoneSwitcher>(z, ("targetCamera", c[0]), ("otherCameras", c));
        z.SetActive(true);
        P(Vector3.zero);
        // All three cameras start at priority 5. After one frame inside the zone, the target goes
        // to 10 and the others go to 0, even though c[0] is also listed in otherCameras.
        Host.Step();
        Assert.Equal(10, c[0].Priority.Value);
        Assert.Equal(0, c[1].Priority.Value);
        Assert.Equal(0, c[2].Priority.Value);
    }

    /// <summary>
    /// Builds a Cinemachine camera pitched x degrees with a yaw of 30, runs one frame so the clamp
    /// extension acts, and returns the pitch it ends with. The yaw must come through unchanged.
    /// </summary>
    static float Pitch(float x)
    {
        var v = new GameObject("V");
        v.transform.rotation = Quaternion.Euler(x, 30, 0);
        var cam = v.AddComponent<CinemachineCamera>();
        v.AddComponent<CinemachineClampPitchExtension>();
        Host.Step();
        Assert.Equal(30f, cam.State.RawOrientation.eulerAngles.y, 2);
        return cam.State.RawOrientation.eulerAngles.x;
    }

    [Fact]
    public void K5_AimPitchClamped()
    {
        Host.Reset();
        // A 60 degree pitch, looking down, is clamped to 15.
        Assert.Equal(15f, Pitch(60), 2);
    }

    [Fact]
    public void K5_Rule_PitchAbove180IsNegative()
    {
        Host.Reset();
        // Euler angles read back in the range 0 to 360. So -10 is within range and returns as 350,
        // while -50 is clamped to -30 and returns as 330.
        Assert.Equal(350f, Pitch(-10), 2);
        Assert.Equal(330f, Pitch(-50), 2);
    }

    [Fact]
    public void K6_SwitchCrossFades()
    {
        Host.Reset();
        var go = Scene.Off("F");
        var a = new GameObject("A").AddComponent<RawImage>();
        var b = new GameObject("B").AddComponent<RawImage>();
        var f = Scene.Add<CameraFadeSwitcher>(go, ("camAImage", a), ("camBImage", b));
        go.SetActive(true);
        f.SwitchCamera();
        // Halfway through a fade of about one second, image B is near half opaque. After it ends,
        // A is clear and B is opaque, and a second switch fades back the other way.
        Host.Run(0.5f);
        Assert.InRange(b.color.a, 0.4f, 0.6f);
        Host.Run(0.6f);
        Assert.Equal((0f, 1f), (a.color.a, b.color.a));
        f.SwitchCamera();
        Host.Run(1.1f);
        Assert.Equal((1f, 0f), (a.color.a, b.color.a));
    }

    [Fact]
    public void K7_FarOnOff()
    {
        Host.Reset();
        var cam = Scene.Off("OpCam");
        var an = cam.AddComponent<Animator>();
        var s = cam.AddComponent<OpCamAnimSetter>();
        var c = Scene.Add<OpenCamSetController>(cam, ("cam", s));
        cam.SetActive(true);
        // farOn and farOff go through OpCamAnimSetter and must set and clear the Animator's "far"
        // bool on the same object.
        c.farOn();
        Assert.True(an.GetBool("far"));
        c.farOff();
        Assert.False(an.GetBool("far"));
    }
}
