using UnityEngine;
using CriWare;

public class PlayCRISound : MonoBehaviour
{
    CriAtomSource sound;
    // Start is called before the first frame update
    void Start()
    {
        sound = GetComponent<CriAtomSource>();
    }

    /// <summary>
    /// sound is fetched in Start, so this must not be called before Start has run.
    /// </summary>
    public void PlaySound()
    {
        sound.Play();
        Debug.Log("test");
    }
}
