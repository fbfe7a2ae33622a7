/*
 * Mouse-wheel control of the global time scale in 0.1 steps, from about 0.1 up to 1.0. It keeps
 * the physics step proportional to the scale and shows the rounded value on a TextMeshPro label on
 * the same object, if there is one; quitting restores the defaults.
 */
using TMPro;
using UnityEngine;

public class AdjustTimeScale : MonoBehaviour
{
    TextMeshProUGUI textMesh;

    private void Start()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
    }

    private void Update()
    {
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            // The scale is raised only while it is below 1.0, so raising stops once it reaches
            // 1.0.
            if (Time.timeScale < 1.0f)
            {
                Time.timeScale += 0.1f;
            }

            // At scale 0.5 the physics step becomes 0.01 s, so physics still runs 50 steps per
            // real second.
            Time.fixedDeltaTime = (0.02f * Time.timeScale);

            if (textMesh != null)
            {

                textMesh.text = "Time Scale : " + System.Math.Round(Time.timeScale, 2);
            }
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            // Lowered only while above 0.15 (0.2 less float rounding), so the scale bottoms out near 0.1.
            if (Time.timeScale > 0.15f)
            {
                Time.timeScale -= 0.1f;
            }

            Time.fixedDeltaTime = (0.02f * Time.timeScale);

            if (textMesh != null)
            {

                textMesh.text = "Time Scale : " + System.Math.Round(Time.timeScale, 2);
            }
        }
    }

    private void OnApplicationQuit()
    {
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = 0.02f;
    }
}
