// Stand-in for the extinguishable-fire effect script: a fire made of particle systems that
// Extinguish stops, the first time only.
using UnityEngine;

public class ExtinguishableFire : MonoBehaviour
{
    public ParticleSystem[] particleSystems;
    bool extinguished;

    public void Extinguish()
    {
        if (extinguished) return;
        extinguished = true;
        foreach (ParticleSystem system in particleSystems)
        {
            if (system != null) system.Stop();
        }
    }
}
