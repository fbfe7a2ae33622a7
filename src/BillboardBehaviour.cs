using UnityEngine;

public class BillboardBehaviour : MonoBehaviour
{
    [SerializeField]
    private Transform m_lookAtTarget;
    [SerializeField]
    private bool m_onlyAroundUpAxis; //上軸周りに回転させる

    private Transform m_transform;

    private void Awake()
    {
        m_transform = transform;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // m_lookAtTarget must be assigned.
        var vectorToTarget = m_lookAtTarget.position - m_transform.position;

        if (m_onlyAroundUpAxis)
        {
            // Dropping the vertical part keeps the sprite upright.
            vectorToTarget -= Vector3.Project(vectorToTarget, Vector3.up); //上軸を剥く

            // Looking at the mirrored point makes forward point away from the target.
            m_transform.LookAt(m_transform.position - vectorToTarget, Vector3.up);
        }
        else
        {
            m_transform.LookAt(m_transform.position - vectorToTarget, m_lookAtTarget.up);
        }
    }
}
