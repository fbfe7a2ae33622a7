using UnityEngine;

/// <summary>
/// Walks Noah straight ahead while enabled.
/// </summary>
public class NoaFrontWalk : MonoBehaviour
{
    [SerializeField] private float walkSpeed = 1f;

    void Update()
    {
        transform.position += transform.forward * (walkSpeed * Time.deltaTime);
    }
}
