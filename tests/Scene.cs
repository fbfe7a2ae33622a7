// Scene pieces that the tests share; each test builds its scene with these and the Host.
using System;
using System.IO;
using UnityEngine;
using Xunit;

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
