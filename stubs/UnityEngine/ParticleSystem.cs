// Part of the Unity engine stand-in: ParticleSystem. No particles are simulated; a collision comes
// from the host part (Host.ParticleHit) and is listed by GetCollisionEvents.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        public Component colliderComponent { get; internal set; }
    }

    public sealed class ParticleSystem : Component
    {
        internal readonly List<ParticleCollisionEvent> collisions = new List<ParticleCollisionEvent>();

        // Plays from the start, as with Unity's default Play On Awake.
        public bool isPlaying { get; private set; } = true;

        public void Stop() => isPlaying = false;

        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            foreach (ParticleCollisionEvent e in collisions)
            {
                if (e.colliderComponent.gameObject == go) collisionEvents.Add(e);
            }
            return collisionEvents.Count;
        }
    }
}
