/*
 * Serializable data for one particle example: a title, description text, a weapon-effect flag, a
 * prefab, and a position and rotation.
 */
using UnityEngine;

[System.Serializable]
public class ParticleExamples
{
    public string title;

    [TextArea]
    public string description;

    public bool isWeaponEffect;
    public GameObject particleSystemGO;
    public Vector3 particlePosition;
    public Vector3 particleRotation;
}
