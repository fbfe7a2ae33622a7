// Scene pieces that the tests share; each test builds its scene with these and the Host.
using System;
using System.IO;
using CriWare;
using Fungus;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using SM = UnityEngine.SceneManagement.SceneManager;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
    /// <summary>An inactive object: components go on and fields are set before Awake, as when a scene loads.</summary>
    public static GameObject Off(string name, Vector3 position = default)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        return go;
    }

    /// <summary>Adds a component and sets its fields as the Inspector would.</summary>
    public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        foreach (var (field, value) in fields) Host.Set(c, field, value);
        return c;
    }

    public static GameStateManager State() => new GameObject("GameStateManager").AddComponent<GameStateManager>();

    /// <summary>The player as the scenes have it: tag Player, CharacterController, Animator, PlayerMove.</summary>
    public static GameObject Player(Vector3 position = default)
    {
        GameObject player = Off("Player", position);
        player.tag = "Player";
        player.AddComponent<CharacterController>();
        player.AddComponent<Animator>();
        player.AddComponent<PlayerMove>();
        player.SetActive(true);
        return player;
    }

    /// <summary>The HUD's LifeComponent with five life icons.</summary>
    public static LifeUI Life()
    {
        GameObject life = Off("LifeUI");
        life.tag = "LifeComponent";
        life.AddComponent<Animator>();
        var icons = new GameObject[5];
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i] = new GameObject("Life" + i);
            icons[i].transform.SetParent(life.transform);
        }
        LifeUI ui = Add<LifeUI>(life, ("lifeIcons", icons));
        life.SetActive(true);
        return ui;
    }

    /// <summary>A key pressed for one frame and released the next.</summary>
    public static void Press(KeyCode key)
    {
        Host.SetKey(key, true);
        Host.Step();
        Host.SetKey(key, false);
        Host.Step();
    }

    /// <summary>A flowchart of its own with one block.</summary>
    public static Flowchart Fc(string block, out Block b, string message = "", float duration = 0f)
    {
        var go = new GameObject("Flowchart");
        b = Add<Block>(go, ("blockName", block), ("message", message), ("duration", duration));
        return go.AddComponent<Flowchart>();
    }

    /// <summary>A CRI sound source for the cue, on the given object or one of its own.</summary>
    public static CriAtomSource Sound(GameObject go = null, string cue = "") =>
        Add<CriAtomSource>(go ?? new GameObject("Sound"), ("cueName", cue));

    /// <summary>An inactive 2x2x2 trigger box.</summary>
    public static GameObject Zone(string name, Vector3 at)
    {
        GameObject zone = Off(name, at);
        Add<BoxCollider>(zone, ("m_IsTrigger", true), ("m_Size", Vector3.one * 2f));
        return zone;
    }

    /// <summary>A transform at (x, y, z), turned yaw degrees about y.</summary>
    public static Transform T(float x, float y = 0f, float z = 0f, float yaw = 0f)
    {
        Transform t = new GameObject("T").transform;
        t.position = new Vector3(x, y, z);
        t.rotation = Quaternion.Euler(0f, yaw, 0f);
        return t;
    }

    public static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"{expected} != {actual}");

    public static GameObject Find(string name) => Array.Find(Object.FindObjectsOfType<Transform>(), t => t.name == name)?.gameObject;

    public static string Now => SM.GetActiveScene().name;

    /// <summary>Everything the scripts log while the action runs.</summary>
    public static string Log(Action action)
    {
        var writer = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return writer.ToString();
    }
}
