// Stand-in for the Unity engine's navigation (Unity 5.4: NavMeshAgent & co. in UnityEngine): agents walk straight in XZ (to a link's start first when the destination is on its far side), no navmesh is baked.
namespace UnityEngine
{
    public sealed class NavMeshAgent : Behaviour
    {
        const float Arrived = 0.01f;

        Vector3 dest, vel, sim;
        bool pathSet, followTransform = true;
        int velocityFrame = -1;
        OffMeshLinkData link;

        public float speed = 3.5f, stoppingDistance, radius = 0.5f;
        public bool autoTraverseOffMeshLink = true, updateRotation = true, autoRepath = true;

        public Vector3 destination { get { return pathSet ? dest : nextPosition; } set { SetDestination(value); } }
        public bool SetDestination(Vector3 target) { dest = target; pathSet = true; return true; }
        public bool hasPath { get { return pathSet; } }
        // Paths are found at once here, never pending; the path is one straight leg to the destination.
        public bool pathPending { get { return false; } }
        // A path that needs a link steers to the link's start first.
        public Vector3 steeringTarget { get { OffMeshLink l = Route(); return l != null ? l.startTransform.position : destination; } }
        public Vector3 pathEndPosition { get { return destination; } }
        public void ResetPath() { pathSet = false; vel = Vector3.zero; }

        // The simulated position: the transform while updatePosition is on, else the agent's own.
        public Vector3 nextPosition { get { return followTransform ? transform.position : sim; } set { sim = value; } }
        public bool updatePosition
        {
            get { return followTransform; }
            set { if (followTransform && !value) sim = transform.position; followTransform = value; }
        }

        // A velocity set by a script drives this frame's step instead of the speed.
        public Vector3 velocity { get { return vel; } set { vel = value; velocityFrame = Time.frameCount; } }

        public float remainingDistance { get { float d = FlatDistance(nextPosition, dest); return pathSet && d > Mathf.Max(stoppingDistance, Arrived) ? d : 0f; } }

        public NavMeshPath path { get { return new NavMeshPath { corners = pathSet ? new[] { nextPosition, dest } : new Vector3[0] }; } }

        public bool isOnOffMeshLink { get; private set; }
        public OffMeshLinkData currentOffMeshLinkData { get { return isOnOffMeshLink ? link : new OffMeshLinkData(); } }

        public void CompleteOffMeshLink()
        {
            if (!isOnOffMeshLink) return;
            PlaceXZ(link.endPos);
            isOnOffMeshLink = false;
            link = new OffMeshLinkData();
        }

        void PlaceXZ(Vector3 p)
        {
            if (followTransform) transform.position = new Vector3(p.x, transform.position.y, p.z);
            else sim = new Vector3(p.x, sim.y, p.z);
        }

        static float FlatDistance(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, 0f, a.z - b.z).magnitude; }

        // Called by the frame loop once per frame, at the nav-agents stage.
        internal static void StepAll()
        {
            foreach (NavMeshAgent agent in FindObjectsOfType<NavMeshAgent>())
                if (agent.enabled && agent.gameObject.activeInHierarchy) agent.Step();
        }

        void Step()
        {
            bool scripted = velocityFrame == Time.frameCount;
            Vector3 pos = nextPosition;
            if (!pathSet || isOnOffMeshLink || remainingDistance <= 0f || EnterLink(pos)) { vel = Vector3.zero; return; }

            Vector3 target = steeringTarget;
            Vector3 flat = scripted ? new Vector3(vel.x, 0f, vel.z) : new Vector3(target.x - pos.x, 0f, target.z - pos.z);
            Vector3 v = flat.normalized * (scripted ? vel.magnitude : speed);
            float step = v.magnitude * Time.deltaTime, dist = FlatDistance(pos, target);
            Vector3 next = step >= dist ? new Vector3(target.x, pos.y, target.z) : pos + v * Time.deltaTime;
            PlaceXZ(next);
            if (updateRotation && followTransform && v.sqrMagnitude > 0f) transform.rotation = Quaternion.LookRotation(v);
            vel = FlatDistance(next, dest) > Mathf.Max(stoppingDistance, Arrived) ? v : Vector3.zero;
        }

        // An activated link whose start is within radius, when the destination lies nearer its end.
        bool EnterLink(Vector3 pos)
        {
            foreach (OffMeshLink l in FindObjectsOfType<OffMeshLink>())
            {
                if (!Usable(l)) continue;
                Vector3 start = l.startTransform.position, end = l.endTransform.position;
                if (FlatDistance(pos, start) > radius || FlatDistance(dest, end) >= FlatDistance(dest, start)) continue;
                link = new OffMeshLinkData { endPos = end, offMeshLink = l };
                isOnOffMeshLink = true;
                if (autoTraverseOffMeshLink) CompleteOffMeshLink();
                return true;
            }
            return false;
        }

        static bool Usable(OffMeshLink l)
        {
            return l.activated && l.enabled && l.gameObject.activeInHierarchy && l.startTransform != null && l.endTransform != null;
        }

        // A point is on a link's end side when it lies nearer the end than the start, across and in height.
        static bool EndSide(Vector3 p, OffMeshLink l)
        {
            Vector3 start = l.startTransform.position, end = l.endTransform.position;
            return FlatDistance(p, end) < FlatDistance(p, start) && Mathf.Abs(p.y - end.y) < Mathf.Abs(p.y - start.y);
        }

        // The link a path from the start side to a destination on the end side goes through, if any.
        OffMeshLink Route()
        {
            if (!pathSet) return null;
            foreach (OffMeshLink l in FindObjectsOfType<OffMeshLink>())
                if (Usable(l) && EndSide(dest, l) && !EndSide(nextPosition, l)) return l;
            return null;
        }
    }

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public sealed class OffMeshLink : Behaviour
    {
        public Transform startTransform, endTransform;
        public bool activated = true;
    }

    public struct OffMeshLinkData
    {
        public Vector3 endPos { get; internal set; }
        public OffMeshLink offMeshLink { get; internal set; }
    }

    public sealed class NavMeshObstacle : Behaviour { }

    public struct NavMeshHit
    {
        public Vector3 position;
        public bool hit;
    }

    public static class NavMesh
    {
        // There is no baked navmesh: every point counts as on it.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }
    }
}
