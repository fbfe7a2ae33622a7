// Part of the Unity engine stand-in: the host part for particle collisions.
namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>The system's particles hit the collider: the hit is recorded on the system (in
        /// place of the last one) and OnParticleCollision(collider's object) goes to the system's object.</summary>
        public static void ParticleHit(ParticleSystem system, Collider collider)
        {
            system.collisions.Clear();
            system.collisions.Add(new ParticleCollisionEvent { colliderComponent = collider });
            system.gameObject.SendMessage("OnParticleCollision", collider.gameObject);
        }
    }
}
