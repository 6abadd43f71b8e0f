/*
 * Shared Vector3 constants and a clamp that gives the point of a rectangle nearest a given point.
 */
using UnityEngine;

public static class Utilities
{
    public static readonly Vector3 v3_zero = new Vector3(0f, 0f, 0f);
    public static readonly Vector3 v3_one = new Vector3(1f, 1f, 1f);

    public static Vector2 ClosestPointofRect(Vector2 point, Rect rect)
    {
        return new Vector2(Mathf.Clamp(point.x, rect.xMin, rect.xMax),
                           Mathf.Clamp(point.y, rect.yMin, rect.yMax));
    }
}
