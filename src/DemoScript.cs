/*
 * Starts a fade into the named scene in loadToColor through Initiate.Fade, for wiring to UI
 * events.
 */
using UnityEngine;

public class DemoScript : MonoBehaviour
{
    public Color loadToColor = Color.white;
    public string scene;

    public void GoFade()
    {
        Initiate.Fade(scene, loadToColor, 1.0f);
    }
}
