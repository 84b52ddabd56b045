/*
 * Extension methods that reduce a vector to its dominant XY axis, measure its XY length, and build
 * a Z-only rotation that points from one position toward another.
 */
using System;
using UnityEngine;

public static class VectorNormalizer
{
    /// <summary>
    /// Normalizes over all three components, then keeps the larger of x and y, with ties going to
    /// y; (3,4,0) becomes (0,0.8,0), and the result's z is always 0.
    /// </summary>
    public static Vector3 GetNormalize(this Vector3 _vector)
    {
        _vector.Normalize();
        if (Mathf.Abs(_vector.x) > Mathf.Abs(_vector.y))
        {
            return new Vector2(_vector.x, 0);
        }
        else
        {
            return new Vector2(0, _vector.y);
        }
    }

    /// <summary>
    /// Mathf.Sign returns 1 for zero, so a zero vector yields (0,1,0).
    /// </summary>
    public static Vector3 GetNormalize01(this Vector3 _vector)
    {
        _vector.Normalize();
        if (Mathf.Abs(_vector.x) > Mathf.Abs(_vector.y))
        {
            return new Vector2(Mathf.Sign(_vector.x), 0);
        }
        else
        {
            return new Vector2(0, Mathf.Sign(_vector.y));
        }
    }

    /// <summary>
    /// Casting to Vector2 drops z, so (3,4,12) gives 5.
    /// </summary>
    public static float GetMagnitudeXY(this Vector3 _vector)
    {
        return ((Vector2)_vector).magnitude;
    }

    /// <summary>
    /// Returns the squared XY length, with no square root taken; (3,4,12) gives 25.
    /// </summary>
    public static float SqrtGetMagnitudeXY(this Vector3 _vector)
    {
        return ((Vector2)_vector).sqrMagnitude;
    }

    public static Vector2 GetNormalize01(this Vector2 _vector)
    {
        _vector.Normalize();
        if (Mathf.Abs(_vector.x) > Mathf.Abs(_vector.y))
        {
            return new Vector2(Mathf.Sign(_vector.x), 0);
        }
        else
        {
            return new Vector2(0, Mathf.Sign(_vector.y));
        }
    }

    public static Vector2 GetNormalize(this Vector2 _vector)
    {
        _vector.Normalize();
        if (Mathf.Abs(_vector.x) > Mathf.Abs(_vector.y))
        {
            return new Vector2(_vector.x, 0);
        }
        else
        {
            return new Vector2(0, _vector.y);
        }
    }

    public static Vector3 VectorRotationZOnly(this Vector3 _vector, Vector3 otherVector)
    {
        // Degrees of the direction from otherVector to this vector; _vector (0,1) with otherVector
        // (0,0) gives a z of 90.
        return new Vector3(0, 0, AngleInRad(otherVector, _vector) * (180 / Mathf.PI));
    }

    private static float AngleInRad(Vector3 vec1, Vector3 vec2)
    {
        return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x);
    }
}
