using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves targetObject along a Catmull-Rom curve through controlPointsList. The first and last two
/// points only shape the curve; the object travels between points 1 and Count-2.
/// </summary>
public class SplineMover : MonoBehaviour
{
    [SerializeField]
    public bool moving;
    [SerializeField]
    public float currentPointProgress;
    [SerializeField]
    public bool repeat = true;
    [SerializeField]
    public List<Transform> controlPointsList = new List<Transform>();
    [SerializeField]
    public int targetControlPoint = 1;
    public GameObject targetObject;
    public float moveSpeed = 5f;
    [SerializeField]
    public bool drawSpline = true;

    private void Update()
    {
        // Each segment needs a point before and two after the one in use, so fewer than four
        // points would leave nothing to travel.
        if (controlPointsList.Count >= 4)
        {
            MoveObject();
        }
    }

    /// <summary>
    /// Moves the target object along the curve defined by the control points
    /// </summary>
    public void MoveObject()
    {
        if (currentPointProgress < 1f)
        {
            // moveSpeed is in segments per second, not world units, so long and short segments
            // take the same time. For example, 5 finishes a segment in 0.2 s.
            currentPointProgress += moveSpeed * Time.deltaTime;
            
            if (currentPointProgress >= 1f)
            {
                // The last segment starts at Count-3. For example, with 6 points the object runs
                // segments 1, 2 and 3, then wraps back to 1.
                if (targetControlPoint < controlPointsList.Count - 3)
                {
                    targetControlPoint++;
                    // Any overshoot past 1 is thrown away, so each segment restarts exactly at its
                    // first point.
                    currentPointProgress = 0f;
                }
                else if (repeat)
                {
                    targetControlPoint = 1;
                    currentPointProgress = 0f;
                }
            }
        }

        // When repeat is off, progress stays at or above 1 and the last position is evaluated
        // again each frame, so the object holds still at the end.
        if (targetControlPoint != 0 && targetControlPoint != controlPointsList.Count - 2 && targetControlPoint != controlPointsList.Count - 1)
        {
            //Uses the Catmull–Rom spline formula with the points around the traveling point to get a point on the spline.[https://en.wikipedia.org/wiki/Centripetal_Catmull%E2%80%93Rom_spline]
            Vector3 p0 = controlPointsList[ClampListPos(targetControlPoint - 1)].position;
            Vector3 p1 = controlPointsList[targetControlPoint].position;
            Vector3 p2 = controlPointsList[ClampListPos(targetControlPoint + 1)].position;
            Vector3 p3 = controlPointsList[ClampListPos(targetControlPoint + 2)].position;

            //Moving the object along the lines that the control points create
            targetObject.transform.position = ReturnCatmullRom(currentPointProgress,
                p0,
                p1,
                p2,
                p3);

            // Faces the way the current segment runs, from p1 toward p2.
            Vector3 aimPos = targetObject.transform.position + (p2 - p1);
            targetObject.transform.LookAt(aimPos);
        }
    }

    /// <summary>
    /// Moving along the spline with the Catmull–Rom formula
    /// </summary>
    /// <param name="t">Value from 0-1 to determine how far along the spline is </param>
    /// <param name="p0">The point before the first control point</param>
    /// <param name="p1">The first control point</param>
    /// <param name="p2">The second control point</param>
    /// <param name="p3">The third control point</param>
    /// <returns></returns>
    private Vector3 ReturnCatmullRom(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        //Catmull rom spline formula
        return 0.5f * ((2f * p1) + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t * t + (-p0 + 3f * p1 - 3f * p2 + p3) * t * t * t);
    }
    
    /// <summary>
    /// Wraps an index that falls outside the list. -1 becomes the last point, Count becomes 0 and
    /// anything above Count becomes 1. Callers only step one or two past the range.
    /// </summary>
    private int ClampListPos(int pos)
    {

        if (pos < 0)
        {
            pos = controlPointsList.Count - 1;
        }

        if (pos > controlPointsList.Count)
        {
            pos = 1;
        }
        else if (pos > controlPointsList.Count - 1)
        {
            pos = 0;
        }
        return pos;
    }

    /// <summary>
    /// Displays the unereal tournament style spline in the editor
    /// </summary>
    private void OnDrawGizmos()
    {
        if (drawSpline)
        {
            Gizmos.color = Color.white;

            for (int i = 0; i < controlPointsList.Count; i++)
            {
                Gizmos.DrawWireSphere(controlPointsList[i].position, 0.3f);
            }

            for (int i = 0; i < controlPointsList.Count; i++)
            {
                // These skips match the segment range used in MoveObject, so the gizmo draws the
                // same curve the object travels.
                if (i == 0 || i == controlPointsList.Count - 2 || i == controlPointsList.Count - 1)
                {
                    continue;
                }

                DisplayCatmullRomSpline(i);
            }
        }
    }

    /// <summary>
    /// Draw the spline curves with the Catmull–Rom formula
    /// </summary>
    /// <param name="pos">The control point to draw the surrounding curves between</param>
    private void DisplayCatmullRomSpline(int pos)
    {
        Vector3 p0 = controlPointsList[ClampListPos(pos - 1)].position;
        Vector3 p1 = controlPointsList[pos].position;
        Vector3 p2 = controlPointsList[ClampListPos(pos + 1)].position;
        Vector3 p3 = controlPointsList[ClampListPos(pos + 2)].position;

        Vector3 lastPos = Vector3.zero;

        // Draws about ten straight pieces per segment. Float steps of 0.1 may not land exactly on
        // 1, so the closing line to p2 finishes the segment.
        for (float t = 0; t < 1; t += 0.1f)
        {
            Vector3 newPos = ReturnCatmullRom(t, p0, p1, p2, p3);
            if (t == 0)
            {
                lastPos = newPos;
            }
            else
            {
                Gizmos.DrawLine(lastPos, newPos);
                lastPos = newPos;
            }
        }
        Gizmos.DrawLine(lastPos, p2);
    }
}
