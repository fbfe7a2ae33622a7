/*
 * Switches the FLookAnimator's ObjectToFollow to the next entry in Targets, in list order, each
 * time a countdown ends, then restarts the countdown at a random length within TimeRange.
 */
using UnityEngine;
using System.Collections.Generic;
using FIMSpace.FLook;

public class FLookAnimator_Demo_TimedTarget : MonoBehaviour
{
    public Vector2 TimeRange = new Vector2( 3f, 4f );

    public FLookAnimator Look;
    public List<Transform> Targets;

    private float timer;
    private int current;

    private Transform GetTarget()
    {
        // Wraps before reading, so the first target comes after the last.
        if( current >= Targets.Count ) current = 0;
        return Targets[current++];
    }

    void Update()
    {
        timer -= Time.deltaTime;

        if( timer < 0f )
        {
            Look.ObjectToFollow = GetTarget();
            timer = Random.Range( TimeRange.x, TimeRange.y );
        }
    }
}
