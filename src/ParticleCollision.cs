/*
 * Extinguishes fires hit by this object's particles. On each particle collision with an object,
 * every collision event is checked, and any ExtinguishableFire on the hit collider's object gets
 * Extinguish called.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleCollision : MonoBehaviour
{
    private ParticleSystem m_ParticleSystem;

    /// <summary>
    /// A reused list that GetCollisionEvents fills, so no new list is allocated per collision.
    /// </summary>
    List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();

    // Start is called before the first frame update
    void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    void OnParticleCollision(GameObject other)
    {
        int numCollisionEvents = m_ParticleSystem.GetCollisionEvents(other, m_CollisionEvents);

        for (int i = 0; i < numCollisionEvents; i++)
        {
            ExtinguishableFire fire = m_CollisionEvents[i].colliderComponent.GetComponent<ExtinguishableFire>();

            if (fire != null)
            {
                fire.Extinguish();
            }
        }
    }
}
