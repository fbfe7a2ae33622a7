/*
 * Acts as a plane collider for DynamicBone particles. Prepare builds a world-space plane whose
 * normal is the chosen local axis and which passes through m_Center. Collide then moves any
 * particle on the forbidden side back onto that plane. Prepare must run before Collide so the
 * plane follows the current transform.
 */
using UnityEngine;

[AddComponentMenu("Dynamic Bone/Dynamic Bone Plane Collider")]
public class DynamicBonePlaneCollider : DynamicBoneColliderBase
{
	private Plane m_Plane;

	void OnValidate()
	{
	}

	public override void Prepare()
	{
		Vector3 direction = Vector3.up;
		switch (m_Direction)
		{
		case Direction.X:
			direction = transform.right;
			break;
		case Direction.Y:
			direction = transform.up;
			break;
		case Direction.Z:
			direction = transform.forward;
			break;
		}
		Vector3 point = transform.TransformPoint(m_Center);
		m_Plane.SetNormalAndPosition(direction, point);
	}

	public override bool Collide(ref Vector3 particlePosition, float particleRadius)
	{
		float distanceToPoint = m_Plane.GetDistanceToPoint(particlePosition);
		if ((m_Bound == Bound.Outside && distanceToPoint < 0f) || (m_Bound == Bound.Inside && distanceToPoint > 0f))
		{
			// Subtracting the normal times the signed distance projects the particle onto the
			// plane. For example, a distance of -0.2 moves it 0.2 along the normal. The radius is
			// ignored.
			particlePosition = particlePosition - m_Plane.normal * distanceToPoint;
			return true;
		}
		return false;
	}

	void OnDrawGizmosSelected()
	{
		if (!enabled)
		{
			return;
		}
		// The gizmo rebuilds the plane first, so it matches the transform even outside simulation.
		Prepare();
		if (m_Bound == Bound.Outside)
		{
			Gizmos.color = Color.yellow;
		}
		else
		{
			Gizmos.color = Color.magenta;
		}
		Vector3 point = transform.TransformPoint(m_Center);
		Gizmos.DrawLine(point, point + m_Plane.normal);
	}
}
