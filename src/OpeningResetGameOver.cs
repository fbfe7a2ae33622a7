using UnityEngine;

public class OpeningResetGameOver : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Clears any leftover game-over state when the opening starts.
        GameStateManager.I.ResetGameOver();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
