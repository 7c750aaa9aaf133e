using UnityEngine;

/// <summary>
/// Vector3 helpers: "p" adds to a component, "s" sets one.
/// </summary>
public static class VectorExtension
{
    public static Vector3 pX(this Vector3 v, float x)
    {
        v.x += x;
        return v;
    }

    public static Vector3 pXY(this Vector3 v, float x, float y)
    {
        v.x += x;
        v.y += y;
        return v;
    }

    /// <summary>
    /// With no argument y becomes 0, which leaves the horizontal position for distance checks.
    /// </summary>
    public static Vector3 sY(this Vector3 v, float y = 0f)
    {
        v.y = y;
        return v;
    }

    public static Vector3 sZ(this Vector3 v, float z)
    {
        v.z = z;
        return v;
    }
}
