/*
 * Each frame, moves the object back to its Start position once it has drifted distanceToReset
 * units or more from it.
 */
using UnityEngine;

public class ResetPosition : MonoBehaviour
{
    Vector3 startPosition;
    public float distanceToReset = 5.0f;

    void Start()
    {
        startPosition = transform.position;
    }

    void Update()
    {
        if (Vector3.Distance(startPosition, transform.position) >= distanceToReset)
        {
            transform.position = startPosition;
        }
    }
}
