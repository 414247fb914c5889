using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Waypoints for effects that fly from one point to another (coins, hearts, hints, clues).
/// </summary>
public static class GetMovePath
{
    /// <summary>
    /// The waypoints after from, ending at to. The flight swings out to one side first: a point
    /// beside the start, a point beside the middle at half that swing, then the target, so the path
    /// bends like two sides of a diamond. Swings are fractions of the distance, so the path keeps
    /// its shape at any scale. Circle goes round a half circle over the from-to line.
    /// </summary>
    public static List<Vector3> GetDiamondMovePath(Vector3 from, Vector3 to, ParticleMoveType type)
    {
        float distance = Vector3.Distance(from, to);
        var path = new List<Vector3>();
        if (type == ParticleMoveType.Circle)
        {
            var center = (from + to) / 2;
            var radius = (from - to) / 2;
            // Perpendicular to the from-to line, on its left as seen going from from to to.
            var side = new Vector3(radius.y, -radius.x, 0);
            const int steps = 8;
            for (int i = 1; i <= steps; i++)
            {
                float angle = Mathf.PI * i / steps;
                path.Add(center + radius * Mathf.Cos(angle) + side * Mathf.Sin(angle));
            }
            return path;
        }

        var swing = Swing(type) * distance;
        path.Add(from + swing);
        path.Add(Vector3.Lerp(from, to, 0.5f) + swing * 0.5f);
        path.Add(to);
        return path;
    }

    /// <summary>The first swing away from the start, as a fraction of the distance.</summary>
    private static Vector3 Swing(ParticleMoveType type)
    {
        switch (type)
        {
            case ParticleMoveType.LeftUp:
                return new Vector3(-0.3f, 0.3f, 0);
            case ParticleMoveType.LeftUpSmall:
                return new Vector3(-0.15f, 0.15f, 0);
            case ParticleMoveType.RightUpSmall:
                return new Vector3(0.15f, 0.15f, 0);
            case ParticleMoveType.LeftBottomUp:
                // Dips down and left, then rises to the target.
                return new Vector3(-0.3f, -0.3f, 0);
            case ParticleMoveType.LeftBottomMove:
                // Drifts left and a little down, then moves across to the target.
                return new Vector3(-0.3f, -0.1f, 0);
            default:
                return Vector3.zero;
        }
    }
}
