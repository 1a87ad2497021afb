/*
 * Moves a transform along a polyline of {x, y} points, driven by a progress value k. Create turns
 * each pair of consecutive points into a segment. Update picks the segment for k and places the
 * mover on it, with z set to 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PathMovementHandler
{
    private Transform m_mover;

    private List<Segment> m_segments = new List<Segment>();

    private PathMovementHandler() { }

    public static PathMovementHandler Create(Transform mover, params float[][] path)
    {
        var obj = new PathMovementHandler();
        obj.m_mover = mover;

        if (path.Length >= 2)
        {
            for (int i = 0; i < path.Length - 1; i++)
            {
                obj.m_segments.Add(new Segment(path[i][0], path[i][1], path[i + 1][0], path[i + 1][1]));
            }
        }
        else
        {
            // A single point becomes a tiny path, 0.01 up and back, so Update still has two
            // segments to divide k between.
            obj.m_segments.Add(new Segment(path[0][0], path[0][1], path[0][0], path[0][1] + 0.01f));
            obj.m_segments.Add(new Segment(path[0][0], path[0][1] + 0.01f, path[0][0], path[0][1]));
        }

        return obj;
    }

    public void Update(float k)
    {
        // Each segment gets an equal share of k whatever its length. With 4 segments, k = 0.6
        // gives n = 2 and kk = 0.4.
        var n = (int)(k * m_segments.Count);
        var kk = (k * m_segments.Count) % 1f;

        // A k of 1 or more would index past the end, so it is pinned to the end of the last
        // segment.
        if (n >= m_segments.Count)
        {
            n = m_segments.Count - 1;
            kk = 1f;
        }

        // set info to segment
        float x, y;
        m_segments[n].Update(kk, out x, out y);

        // set position
        m_mover.position = new Vector3(x, y, 0f);
    }

    private class Segment
    {
        public Segment(float ax, float ay, float bx, float by)
        {
            this.ax = ax;
            this.ay = ay;
            this.bx = bx;
            this.by = by;
        }

        private float ax, ay, bx, by;
        
        public void Update(float k, out float x, out float y)
        {
            if (bx - ax == 0)
            {
                x = ax;
            }
            else
            {
                x = (bx - ax) * k + ax;
            }

            if (by - ay == 0)
            {
                y = ay;
            }
            else
            {
                y = (by - ay) * k + ay;
            }
        }
    }
}
