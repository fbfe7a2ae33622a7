// Part of the Unity engine stand-in: navigation. No mesh is baked, so every path is the straight
// line from the agent to its destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        [SerializeField] float m_Speed = 3.5f;
        [SerializeField] float m_Acceleration = 8f;
        [SerializeField] float m_StoppingDistance;
        [SerializeField] bool m_UpdateRotation = true;
        bool m_HasPath;
        Vector3 m_Destination;

        public float speed
        {
            get => m_Speed;
            set => m_Speed = value;
        }

        public float acceleration
        {
            get => m_Acceleration;
            set => m_Acceleration = value;
        }

        public float stoppingDistance
        {
            get => m_StoppingDistance;
            set => m_StoppingDistance = value;
        }

        public bool updateRotation
        {
            get => m_UpdateRotation;
            set => m_UpdateRotation = value;
        }

        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        public bool pathPending => false;

        // Within a hair of the stopping distance counts as there (the last step's float rounding).
        public float remainingDistance
        {
            get
            {
                if (!m_HasPath) return 0f;
                float d = Vector3.Distance(transform.position, m_Destination);
                return d - m_StoppingDistance < 1e-4f ? Mathf.Min(d, m_StoppingDistance) : d;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void ResetPath() => m_HasPath = false;

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.corners = new[] { transform.position, targetPosition };
            return true;
        }

        // Moves toward the destination at speed and stops within stoppingDistance of it.
        internal override void HostUpdate()
        {
            Vector3 to = m_Destination - transform.position;
            float step = m_HasPath && !isStopped ? Mathf.Min(m_Speed * Time.deltaTime, to.magnitude - m_StoppingDistance) : 0f;
            if (step <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 dir = to.normalized;
            transform.position = transform.position + dir * step;
            velocity = dir * m_Speed;
            if (m_UpdateRotation && (dir.x != 0f || dir.z != 0f)) transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.z));
        }
    }

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Every point is on the (missing) mesh, so the answer is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }
}
