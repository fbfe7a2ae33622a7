using UnityEngine;
using CriWare;

public class StopCRISound : MonoBehaviour
{
    CriAtomSource sound;
    // Start is called before the first frame update
    void Start()
    {
        sound = GetComponent<CriAtomSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// sound is fetched in Start, so call this only after Start has run.
    /// </summary>
    public void StopSound()
    {
        sound.Stop();
    }
}
