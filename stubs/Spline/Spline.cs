// Stand-in for the third-party Spline script: moves a point along a smooth curve (Catmull-Rom
// through all points, measured by length) at a bounded speed.
using System.Collections.Generic;
using UnityEngine;

public enum EasingType { None }

public static class Spline
{
    /// <summary>
    /// Moves currentPosition toward the curve point at pathPosition (0..1 of the curve's length), at
    /// most maxSpeed * Time.deltaTime; on reaching it, pathPosition grows by 1/smoothnessFactor and
    /// the move goes on with what is left.
    /// </summary>
    public static Vector3 MoveOnPath(Vector3[] pts, Vector3 currentPosition, ref float pathPosition, float maxSpeed, float smoothnessFactor, EasingType ease, bool easeIn, bool easeOut)
    {
        List<Vector3> samples = Sample(pts);
        float left = maxSpeed * Time.deltaTime;
        while (true)
        {
            Vector3 target = At(samples, Mathf.Clamp01(pathPosition));
            float d = Vector3.Distance(currentPosition, target);
            if (d > left) return currentPosition + (target - currentPosition) * (left / d);
            currentPosition = target;
            left -= d;
            if (pathPosition >= 1) return currentPosition;
            pathPosition += 1 / smoothnessFactor;
        }
    }

    const int Steps = 16;

    static List<Vector3> Sample(Vector3[] p)
    {
        List<Vector3> samples = new List<Vector3>();
        for (int i = 0; i < p.Length - 1; i++)
        {
            Vector3 p0 = p[i == 0 ? 0 : i - 1], p1 = p[i], p2 = p[i + 1], p3 = p[i + 2 < p.Length ? i + 2 : p.Length - 1];
            for (int s = 0; s < Steps; s++)
            {
                float t = (float)s / Steps;
                samples.Add(0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (t * t) + (3 * p1 - p0 - 3 * p2 + p3) * (t * t * t)));
            }
        }
        samples.Add(p[p.Length - 1]);
        return samples;
    }

    static Vector3 At(List<Vector3> samples, float u)
    {
        float total = 0;
        for (int i = 1; i < samples.Count; i++) total += Vector3.Distance(samples[i - 1], samples[i]);
        float goal = u * total;
        for (int i = 1; i < samples.Count; i++)
        {
            float step = Vector3.Distance(samples[i - 1], samples[i]);
            if (goal <= step && step > 0) return Vector3.Lerp(samples[i - 1], samples[i], goal / step);
            goal -= step;
        }
        return samples[samples.Count - 1];
    }
}
