/*
 * Passes sceneName, loadToColor and fadeTime to Initiate.Fade when FadeToSceneGo is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeToScene : MonoBehaviour
{
    public string sceneName;
    public Color loadToColor;
    public float fadeTime;

    public void FadeToSceneGo()
    {
        Initiate.Fade(sceneName, loadToColor, fadeTime);
    }
}
