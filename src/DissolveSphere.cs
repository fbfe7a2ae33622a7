/*
 * Swings the material's _DissolveAmount between 0 and 1 on a sine of elapsed time.
 */
using UnityEngine;

public class DissolveSphere : MonoBehaviour
{
    private Material mat;

    void Start()
    {
        mat = GetComponent<Renderer>().material;
    }

    void Update()
    {
        mat.SetFloat("_DissolveAmount", Mathf.Sin(Time.time) / 2.0f + 0.5f);
    }
}
