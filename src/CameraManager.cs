using UnityEngine;

/// <summary>
/// Keeps one of its cameras active; CameraTrigger switches between them.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance;

    [SerializeField] private GameObject[] cameras;

    protected virtual void Awake()
    {
        Instance = this;
    }

    public void SwitchCamera(int index)
    {
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].SetActive(i == index);
        }
    }
}
