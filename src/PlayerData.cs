/// <summary>
/// The player's HP as GameManager keeps it.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public int currentHP;
    public int maxHP;
}
