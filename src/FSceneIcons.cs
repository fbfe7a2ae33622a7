/*
 * The MonoBehaviour overload ignores null and passes the object's runtime type on to the Type
 * overload.
 */
using System;
using UnityEngine;

public static class FSceneIcons
{
    public static void SetGizmoIconEnabled( MonoBehaviour beh, bool on )
    {
        if( beh == null ) return;
        SetGizmoIconEnabled( beh.GetType(), on );
    }

    public static void SetGizmoIconEnabled( Type type, bool on )
    {
        
    }
}
