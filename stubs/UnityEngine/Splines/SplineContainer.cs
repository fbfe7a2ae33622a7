// Part of the Unity engine stand-in: SplineContainer as a polyline. Its knots are the
// [SerializeField] Vector3[] m_Knots, local to the container's transform (set them with Host.Set);
// results are in world space, t in 0..1 running along the line by length.
namespace UnityEngine.Splines
{
    public sealed class SplineContainer : MonoBehaviour
    {
        [SerializeField] Vector3[] m_Knots = new Vector3[0];

        public Vector3 EvaluatePosition(float t) => Evaluate(t, out _);

        // The derivative along the line: the segment's direction times the whole length.
        public Vector3 EvaluateTangent(float t)
        {
            Evaluate(t, out Vector3 tangent);
            return tangent;
        }

        Vector3 Evaluate(float t, out Vector3 tangent)
        {
            tangent = Vector3.zero;
            if (m_Knots.Length < 2) return m_Knots.Length == 0 ? transform.position : transform.TransformPoint(m_Knots[0]);
            var points = new Vector3[m_Knots.Length];
            float total = 0f;
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = transform.TransformPoint(m_Knots[i]);
                if (i > 0) total += Vector3.Distance(points[i - 1], points[i]);
            }
            float left = Mathf.Clamp01(t) * total;
            for (int i = 1; i < points.Length; i++)
            {
                Vector3 segment = points[i] - points[i - 1];
                float length = segment.magnitude;
                if (length == 0f) continue;
                tangent = segment.normalized * total;
                if (left <= length || i == points.Length - 1) return points[i - 1] + segment * Mathf.Min(left / length, 1f);
                left -= length;
            }
            return points[points.Length - 1];
        }
    }
}
