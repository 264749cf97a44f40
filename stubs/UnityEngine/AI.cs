// Stand-in for the engine's navigation (UnityEngine.AI and its NavMeshSurface component): an agent
// walks straight to its destination at its speed and stops on it; there is nothing to bake.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        Vector3 _destination;
        bool _subscribed;

        public bool isStopped { get; set; }
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public Vector3 velocity { get; private set; }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, _destination) : 0;

        public Vector3 destination
        {
            get { return _destination; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            hasPath = true;
            if (!_subscribed)
            {
                _subscribed = true;
                Engine.frameUpdate += Move;
            }
            return true;
        }

        void Move()
        {
            if (_destroyed) { Engine.frameUpdate -= Move; return; }
            velocity = Vector3.zero;
            if (!enabled || !gameObject.activeInHierarchy || isStopped || !hasPath) return;
            var pos = transform.position;
            var flat = new Vector3(_destination.x - pos.x, 0, _destination.z - pos.z);
            var next = Vector3.MoveTowards(pos, _destination, speed * Time.deltaTime);
            if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat, Vector3.up);
            velocity = (next - pos) / Time.deltaTime;
            transform.position = next;
            if (next == _destination) { hasPath = false; velocity = Vector3.zero; }
        }
    }

    public class NavMeshSurface : Behaviour
    {
        public void BuildNavMesh() { }
    }
}
