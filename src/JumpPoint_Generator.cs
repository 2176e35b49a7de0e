/*
 * Builds jump links around a box-shaped platform at Start, using settings from
 * JumpLinkManager.instance. Four corners come from the position and the serialized size, pulled
 * inward by 1.5 agent radii. Evenly spaced start points are created along the edges as child
 * objects facing outward from the platform centre. Each start point then casts rays downward from
 * a range of distances ahead of it, and each hit becomes an end point parented to that start
 * point. The getters return all start points, all end points, or the start point that owns a given
 * end point.
 */
using System.Collections.Generic;
using UnityEngine;

public class JumpPoint_Generator : MonoBehaviour
{
    private Vector3 pos;
    [SerializeField]
    private Vector3 scale;
    JumpLinkManager JLManager;
    #region Private Variable
    /// <summary>
    /// Each entry pairs one start point with the end points found from it. generateStartLink fills
    /// this list before generateEndLink reads it.
    /// </summary>
    private List<JumpLink> JLinkList = new List<JumpLink>();

    private Vector3 topRight;
    private Vector3 topLeft;
    private Vector3 bottomRight;
    private Vector3 bottomLeft;

    #endregion

    #region Unity Function

    void Start()
    {
        JLManager = JumpLinkManager.instance;
        NavMeshAgent agent = JLManager._agent;

        pos = transform.position;
        // The serialized size is halved in place, so the corners lie half a size from the centre.
        // For example, a size of 10 gives a half-extent of 5.
        scale = scale * 0.5f;

        // With an agent radius of 0.5, the padding is 0.75, and each corner moves that far inward
        // on x and z.
        float padding = agent.radius * 1.5f;

        // Example: centre 0, half-size 5 and padding 0.75 give topRight (4.25, 5, 4.25) and
        // bottomLeft (-4.25, 5, -4.25). y is raised by the half height.
        topRight = pos + Vector3.Scale(scale, new Vector3(1, 1, 1)) - new Vector3(padding, 0, padding);
        topLeft = pos + Vector3.Scale(scale, new Vector3(-1, 1, 1)) - new Vector3(-padding, 0, padding);
        bottomLeft = pos + Vector3.Scale(scale, new Vector3(-1, 1, -1)) + new Vector3(padding, 0, padding);
        bottomRight = pos + Vector3.Scale(scale, new Vector3(1, 1, -1)) + new Vector3(-padding, 0, padding);

        generateStartLink();
        generateEndLink();
    }

    #endregion

    #region Generate JumpLink

    void generateStartLink()
    {
        //get the distance between both axes
        Vector3 distance = Vector3.zero;
        // These are the spans on x and z between opposite corners, 8.5 each in the example above.
        distance.x = topRight.x - bottomLeft.x;
        distance.z = topRight.z - bottomLeft.z;

        //get the number of points that required between each axes
        int numOfPoint = JLManager._pointsPerAxis;

        //get the offset distance each point should be placed
        Vector3 offSet = Vector3.zero;
        // Dividing by the count plus one keeps points off the corners. For example, 3 points over
        // 8.5 give a step of 2.125, so points sit at 2.125, 4.25 and 6.375.
        offSet.x = distance.x / (numOfPoint + 1);
        offSet.z = distance.z / (numOfPoint + 1);

        //Generate jump link position for [x axis]topRight -> BottomLeft | [z axis] TopLeft -> topRight
        for (int i = 0; i < numOfPoint; i++)
        {
            // Points step in -x from topRight and bottomRight along the back and front edges, and
            // in -z from topLeft and topRight along the left and right edges. Each edge gets
            // numOfPoint start points.
            Generate_XAxis(topRight, (i + 1) * offSet.x);
            Generate_XAxis(bottomRight, (i + 1) * offSet.x);
            Generate_ZAxis(topLeft, (i + 1) * offSet.z);
            Generate_ZAxis(topRight, (i + 1) * offSet.z);
        }
    }

    void generateEndLink()
    {
        int minRay = JLManager._minJumpLinkOffset;
        int maxRay = JLManager._maxJumpLinkOffset;

        foreach (JumpLink link in JLinkList)
        {
            Transform startPoint = link.startPoint.transform;

            // Both bounds are inclusive. Each ray starts x units along the start point's forward
            // and casts 10 units along its local down. Every hit adds an end point, so one link
            // can get up to max-min+1 end points.
            for (int x = minRay; x <= maxRay; x++)
            {
                RaycastHit hit;
                Vector3 rayOrigin = startPoint.position + startPoint.forward * x;
                if (Physics.Raycast(rayOrigin, -startPoint.up, out hit, 10))
                {
                    GeneratePoint(hit.point, false, link);
                }
            }
        }
    }

    #endregion

    #region Curve Generator

    /// <summary>
    /// Generate Jump Link only on X axis
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="offset"></param>
    void Generate_XAxis(Vector3 pos, float offset)
    {
        // pos is a copy, so the corner fields stay unchanged.
        pos.x -= offset;
        GeneratePoint(pos);
    }

    /// <summary>
    /// Generate Jump Link only on Z axis
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="offset"></param>
    void Generate_ZAxis(Vector3 pos, float offset)
    {
        pos.z -= offset;
        GeneratePoint(pos);
    }

    #endregion

    #region Generator

    /// <summary>
    /// A default JumpLink has a null endPoint list. Start links must keep the default, and end
    /// links must pass a real link.
    /// </summary>
    void GeneratePoint(Vector3 pos, bool isStartLink = true, JumpLink link = new JumpLink())
    {
        GameObject ball = new GameObject();
        ball.transform.position = pos;

        // Corners are built axis-aligned, so each start point is turned about the platform centre by
        // its yaw to match a rotated platform. End points are ray hits, already in world space.
        if (isStartLink)
        {
            ball.transform.RotateAround(transform.position, transform.up, transform.rotation.eulerAngles.y);
        }

        // The centre is raised by half the local y scale. Forward points from that mid point to
        // the new point, so start points face away from the platform centre.
        Vector3 mid = transform.position + new Vector3(0, transform.localScale.y * .5f, 0);

        ball.transform.forward = (ball.transform.position - mid).normalized;

        if (isStartLink)
        {
            ball.transform.parent = gameObject.transform;
            ball.name = "Start Link";

            // JumpLink is a struct, but its list is a reference. End points added later through
            // the foreach copy in generateEndLink still land in this entry's list.
            JumpLink newLink = new JumpLink(ball);

            JLinkList.Add(newLink);
        }
        else
        {
            // End points are created as children of their start point.
            ball.transform.parent = link.startPoint.transform;
            ball.name = "End Link";

            link.endPoint.Add(ball);
        }

    }

    #endregion

    public void OnDrawGizmos()
    {
    }

    public List<GameObject> getStartLink()
    {
        List<GameObject> list = new List<GameObject>();

        foreach (JumpLink link in JLinkList)
        {
            list.Add(link.startPoint);
        }

        return list;
    }

    /// <summary>
    /// Searches all links in order and returns null if the object is not a known end point.
    /// </summary>
    public GameObject getStartLink(GameObject endLink)
    {
        foreach (JumpLink link in JLinkList)
        {
            foreach (GameObject l in link.endPoint)
            {
                if (endLink == l)
                {
                    return link.startPoint;
                }
            }
        }

        return null;
    }

    public List<GameObject> getEndLink()
    {
        List<GameObject> list = new List<GameObject>();

        foreach (JumpLink link in JLinkList)
        {
            foreach (GameObject l in link.endPoint)
            {
                list.Add(l);
            }
        }

        return list;
    }

    struct JumpLink
    {
        public GameObject startPoint;
        public List<GameObject> endPoint;

        public JumpLink(GameObject startPoint)
        {
            this.startPoint = startPoint;
            endPoint = new List<GameObject>();
        }
    }
}
