using UnityEngine;

public class OpenCamSetController : MonoBehaviour
{
    public OpCamAnimSetter cam;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Forwards to cam, which must be assigned; both methods throw otherwise.
    /// </summary>
    public void farOn()
    {
        cam.farOn();
    }

    public void farOff()
    {
        cam.farOff();
    }
}
