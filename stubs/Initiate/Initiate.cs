// Stand-in for the Initiate scene-fade helper: Fade makes a fader kept across loads whose alpha
// rises by multiplier x deltaTime each frame (so each half takes 1 / multiplier seconds); at 1 it
// loads the scene, then lowers the alpha the same way and destroys itself at 0. Nothing is drawn.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Initiate
{
    internal static Fader running;

    /// <summary>Fades to the colour, loads the scene and fades back; ignored while a fade runs.</summary>
    public static void Fade(string scene, Color col, float multiplier)
    {
        if (running) return;
        var go = new GameObject("Fader");
        Object.DontDestroyOnLoad(go);
        running = go.AddComponent<Fader>();
        running.color = col;
        running.scene = scene;
        running.speed = multiplier;
    }

    public class Fader : MonoBehaviour
    {
        public Color color;
        internal string scene;
        internal float speed;
        bool loaded;

        /// <summary>The fade colour's current opacity, 0..1.</summary>
        public float alpha { get; private set; }

        internal override void HostUpdate()
        {
            if (!loaded)
            {
                alpha = Mathf.Min(1f, alpha + speed * Time.deltaTime);
                if (alpha < 1f) return;
                loaded = true;
                SceneManager.LoadScene(scene);
            }
            else
            {
                alpha = Mathf.Max(0f, alpha - speed * Time.deltaTime);
                if (alpha <= 0f) Destroy(gameObject);
            }
        }
    }
}
