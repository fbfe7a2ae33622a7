/*
 * Groups static icon helpers keyed by instance id, texture name and rect; GetTex returns null for
 * every name.
 */
using UnityEngine;

public class FHierarchyIcons
{
    static FHierarchyIcons()
    {
    }

    static void EvaluateIcons( int instanceId, Rect selectionRect )
    {
        
    }

    static void DrawIcon( string texName, Rect rect )
    {
        
    }

    static Texture2D GetTex( string name )
    {
        return null;
    }
}
