/*
 * Property attribute declaring no members, so it marks fields by its type alone.
 */
using UnityEngine;

public class FPD_LayersAttribute : PropertyAttribute
{
}
