/*
 * Chooses one of five scene names by the pattern index and passes it, together with the shared
 * fade colour and time, to Initiate.Fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeToSceneForTitle : MonoBehaviour
{
    public int pattern;
    public string sceneName;
    public string sceneName2;
    public string sceneName3;
    public string sceneName4;
    public string sceneName5;
    public Color loadToColor;
    public float fadeTime;

    public void FadeToSceneGo()
    {
        // Pattern 0 uses sceneName and 2 uses sceneName3. Any value outside 0 to 4 matches no
        // branch, so no fade starts.
        if(pattern == 0)
        {
            Initiate.Fade(sceneName, loadToColor, fadeTime);
        }
        else if(pattern == 1)
        {
            Initiate.Fade(sceneName2, loadToColor, fadeTime);
        }
        else if (pattern == 2)
        {
            Initiate.Fade(sceneName3, loadToColor, fadeTime);
        }
        else if (pattern == 3)
        {
            Initiate.Fade(sceneName4, loadToColor, fadeTime);
        }
        else if (pattern == 4)
        {
            Initiate.Fade(sceneName5, loadToColor, fadeTime);
        }

    }
}
