/*
 * Adds an Inspector context-menu command that saves a screenshot of the game view to the path in
 * fileName.
 */
using UnityEngine;

public class ArtUtil : MonoBehaviour
{
    public string fileName;
    public float offset;
    public float offsetY;

    [ContextMenu("CaptureScreenshot")]
    public void CaptureScreenshot()
    {
        ScreenCapture.CaptureScreenshot(fileName);
    }

    [ContextMenu("Layout")]
    public void Layout()
    {
    }
}
