// Stands in for UnityEngine.AI.NavMeshAgent, plainly: no navmesh, the agent moves its transform
// straight toward the destination at its speed (turning to face where it goes) while it is not
// stopped; the host moves it each frame after Update.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3 m_Destination;
        bool m_HasPath;

        public Vector3 velocity { get; set; }
        public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }

        /// <summary>Straight-line distance left to the destination; 0 without one.</summary>
        public float remainingDistance => m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;

        /// <summary>Only an enabled agent on an active object takes a destination.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
                return false;
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;
        internal void Step(float dt)
        {
            Vector3 to = m_Destination - transform.position;
            float dist = to.magnitude;
            if (!m_HasPath || isStopped || dist <= 0f || dt <= 0f)
            {
                if (m_HasPath && !isStopped)
                    velocity = Vector3.zero;
                return;
            }
            Vector3 dir = to.normalized;
            velocity = dir * speed;
            transform.position += dir * Mathf.Min(speed * dt, dist);
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (flat != Vector3.zero)
                transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
