// Stand-in for Dynamic Bone: the base of its colliders, with the fields and virtuals that
// DynamicBonePlaneCollider uses. The base itself prepares nothing and collides with nothing.
using UnityEngine;

public class DynamicBoneColliderBase : MonoBehaviour
{
    public enum Direction { X, Y, Z }

    public enum Bound { Outside, Inside }

    public Direction m_Direction;
    public Vector3 m_Center;
    public Bound m_Bound;

    public virtual void Prepare()
    {
    }

    /// <summary>Pushes the particle out of the collider; true when it was moved.</summary>
    public virtual bool Collide(ref Vector3 particlePosition, float particleRadius) => false;
}
