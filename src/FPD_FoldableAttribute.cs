/*
 * Property attribute storing the name of the bool field given to its constructor.
 */
using UnityEngine;

public class FPD_FoldableAttribute : PropertyAttribute
{
    public string FoldVariable = null;

    public FPD_FoldableAttribute( string boolFoldVariable )
    {
        FoldVariable = boolFoldVariable;
    }
}
