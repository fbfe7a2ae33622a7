// The start: does the engine's part for one small scene built from the real scripts. It steps
// frames with scripted input (walk into the dog, swing at the trap until it breaks, face the door
// and press Enter) and prints what the scripts log, then the state that carried over.
using CriWare;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    const int EnemyLayer = 8;

    static void Main()
    {
        Host.Reset();
        Host.AddScene("Chapel", BuildChapel);
        BuildHall();

        Debug.Log("--- swing at the trap (right button held, three left clicks)");
        Host.SetMouseButton(1, true);
        for (int i = 0; i < 3; i++)
        {
            Host.SetMouseButton(0, true);
            Host.Step();
            Host.SetMouseButton(0, false);
            Host.Run(0.4f);
        }
        Host.SetMouseButton(1, false);

        Debug.Log("--- walk forward through the dog to the door");
        Host.SetKey(KeyCode.W, true);
        Host.Run(2.5f);
        Host.SetKey(KeyCode.W, false);
        Host.Step();

        Debug.Log("--- press Enter at the door");
        Host.SetKey(KeyCode.Return, true);
        Host.Step();
        Host.SetKey(KeyCode.Return, false);
        Host.Run(1f);

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Debug.Log("--- result");
        Debug.Log("player hp: " + GameStateManager.I.playerHp);
        Debug.Log("trap-1 killed: " + GameStateManager.I.IsEnemyKilled("trap-1"));
        Debug.Log("active scene: " + SceneManager.GetActiveScene().name);
        Debug.Log("player position: " + player.transform.position);
    }

    // First scene: the player, the HUD's life icons, a dog, a trap and a door to the chapel.
    static void BuildHall()
    {
        new GameObject("GameStateManager").AddComponent<GameStateManager>();

        GameObject life = new GameObject("LifeUI") { tag = "LifeComponent" };
        life.SetActive(false);
        life.AddComponent<Animator>();
        var icons = new GameObject[5];
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i] = new GameObject("Life" + i);
            icons[i].transform.SetParent(life.transform);
        }
        Host.Set(life.AddComponent<LifeUI>(), "lifeIcons", icons);
        life.SetActive(true);

        GameObject player = new GameObject("Player") { tag = "Player" };
        player.SetActive(false);
        player.AddComponent<CharacterController>();
        player.AddComponent<Animator>();
        player.AddComponent<PlayerMove>().guitarAttackEnabled = true;
        GameObject guitar = new GameObject("Guitar");
        guitar.transform.SetParent(player.transform);
        var zone = guitar.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.center = new Vector3(0f, 1f, 0f);
        zone.size = new Vector3(3f, 2f, 3f);
        var swing = guitar.AddComponent<AlternatingBatSwing>();
        swing.colliderZone = zone;
        swing.damageMask = 1 << EnemyLayer;
        player.SetActive(true);

        GameObject dog = new GameObject("Dog");
        dog.transform.position = new Vector3(0f, 0f, 3f);
        dog.AddComponent<BoxCollider>().isTrigger = true;
        dog.AddComponent<Dog>();

        GameObject trap = new GameObject("Trap") { layer = EnemyLayer };
        trap.SetActive(false);
        trap.transform.position = new Vector3(-1.4f, 0.5f, 0f);
        trap.AddComponent<BoxCollider>();
        trap.AddComponent<Animator>();
        trap.AddComponent<CriAtomSource>().cueName = "trap_break";
        Host.Set(trap.AddComponent<Destructible_torabasami>(), "enemyId", "trap-1");
        trap.SetActive(true);

        GameObject door = new GameObject("Door");
        door.transform.position = new Vector3(0f, 1f, 5f);
        door.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.5f);
        var doorway = door.AddComponent<DoorInteraction>();
        doorway.targetObject = player.transform;
        doorway.scene = "Chapel";
        doorway.spawnIdInTarget = "from-hall";
    }

    // Second scene: its own copy of the state keeper (it gives way to the first), a player and a spawn point.
    static void BuildChapel()
    {
        new GameObject("GameStateManager").AddComponent<GameStateManager>();

        GameObject player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<CharacterController>();

        GameObject point = new GameObject("SpawnPoint");
        point.transform.position = new Vector3(10f, 0f, 4f);
        point.AddComponent<SpawnPoint>().id = "from-hall";

        GameObject spawner = new GameObject("PlayerSpawner");
        spawner.SetActive(false);
        Host.Set(spawner.AddComponent<PlayerSpawner>(), "player", player);
        spawner.SetActive(true);
    }
}
