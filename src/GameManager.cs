using UnityEngine;

/// <summary>
/// Holds the player's data; DisplayHitPoint reads it through Instance.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public PlayerData playerData = new PlayerData();

    void Awake()
    {
        Instance = this;
    }
}
