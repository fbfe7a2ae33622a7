using UnityEngine;

/// <summary>
/// Behavior which will attempt to push any rigibodies the character controller
/// comes in contact with.
/// </summary>
public class BasicRigidBodyPush : MonoBehaviour
{
    public LayerMask pushLayers;

    public bool canPush;

    [Range(0.5f, 5f)]
    public float strength = 1.1f;

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Only push objects if push power is on
        if (canPush)
        {
            PushRigidBodies(hit);
        }
    }

    void PushRigidBodies(ControllerColliderHit hit)
    {
        // Null for colliders without a rigidbody.
        var body = hit.collider.attachedRigidbody;

        // Don't push if no rigid body
        if (body == null || body.isKinematic)
            return;

        // Skip if not in correct layer.
        var bodyLayerMask = 1 << body.gameObject.layer;
        if ((bodyLayerMask & pushLayers.value) == 0)
            return;

        // Don't push objects below us as we'd have to be standing on top of them.
        if (hit.moveDirection.y < -0.3f)
            return;

        // Create push and move other object. Ignore height as we don't want
        // to be able to push objects into the air or press them into the
        // ground.
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        // An impulse is applied on every hit, so a steady push keeps adding force.
        body.AddForce(pushDir * strength, ForceMode.Impulse);
    }
}
