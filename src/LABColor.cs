/*
 * Converts Unity Color values to CIE L*a*b* and back through XYZ with a D65 white, and offers
 * Lab-space interpolation and Euclidean distance. Components live in private fields exposed
 * through the l, a and b properties. The Color-taking constructor and both Lerp overloads go
 * through FromColor, and ToColor is the inverse path. Equality compares the three floats exactly.
 */
using UnityEngine;
using System;

[Serializable]
public struct LABColor
{
    float L;
    float A;
    float B;

    public LABColor(float _l, float _a, float _b)
    {
        L = _l;
        A = _a;
        B = _b;
    }

    /// <summary>
    /// Delegates to FromColor and copies the result, since all three fields must be set before the
    /// struct constructor returns.
    /// </summary>
    public LABColor(Color col)
    {
        LABColor temp = FromColor(col);
        L = temp.l;
        A = temp.a;
        B = temp.b;
    }

    /// <summary>
    /// Get Luminosity in range [0;100]
    /// </summary>
    public float l
    {
        get
        {
            return L;
        }
        set
        {
            L = value;
        }
    }

    /// <summary>
    /// About [-128;127]
    /// </summary>
    public float a
    {
        get
        {
            return A;
        }
        set
        {
            A = value;
        }
    }

    /// <summary>
    /// About [-128;127]
    /// </summary>
    public float b
    {
        get
        {
            return B;
        }
        set
        {
            B = value;
        }
    }

    public static LABColor Lerp(LABColor a, LABColor b, float t)
    {
        return new LABColor(Mathf.Lerp(a.l, b.l, t), Mathf.Lerp(a.a, b.a, t), Mathf.Lerp(a.b, b.b, t));
    }

    /// <summary>
    /// Interpolates in Lab rather than RGB, so the blend follows lightness and the two color axes.
    /// The result's alpha comes from ToColor, not from either input.
    /// </summary>
    public static Color Lerp(Color a, Color b, float t)
    {

        LABColor A = LABColor.FromColor(a);
        LABColor B = LABColor.FromColor(b);

        return Lerp(A, B, t).ToColor();
    }

    /// <summary>
    /// Plain Euclidean distance over all three components. Identical colors give 0, and white
    /// against black gives about 100, since only L differs between them.
    /// </summary>
    public static float Distance(LABColor a, LABColor b)
    {
        return Mathf.Sqrt(Mathf.Pow(a.l - b.l, 2) + Mathf.Pow(a.a - b.a, 2) + Mathf.Pow(a.b - b.b, 2));
    }

    /// <summary>
    /// Undoes sRGB gamma per channel, multiplies by the sRGB-to-XYZ matrix, and clamps XYZ to
    /// between 0 and the reference white. It then applies the cube-root curve, with its linear
    /// segment for small ratios, and forms L, a and b. For Color(1,1,1), X is 0.9505, Y is 1 and Z
    /// is 1.089, so every ratio is 1 and the result is L=100, a=0, b=0. Black gives ratios of 0,
    /// each curve value is 0.13793103, and L comes out at about 0. Alpha is ignored.
    /// </summary>
    public static LABColor FromColor(Color c)
    {
        //Observer. = 2°, Illuminant = D65
        float ReferenceX = 0.9505f;
        float ReferenceY = 1.000f;
        float ReferenceZ = 1.089f;

        float BorderToWhite = 0.04045f;
        float InvBorderToWhite = 0.055f;
        float CoefDoNormalizeNotWhiteColors = 12.92f;

        float gamma = 2.4f;

        float x = c.r;
        float y = c.g;
        float z = c.b;

        // A channel at or below the threshold uses the linear divide instead of the power curve,
        // following the piecewise sRGB definition.
        float bigx = (x > BorderToWhite ? Mathf.Pow((x + InvBorderToWhite) / (1 + InvBorderToWhite), gamma) : x / CoefDoNormalizeNotWhiteColors);
        float bigy = (y > BorderToWhite ? Mathf.Pow((y + InvBorderToWhite) / (1 + InvBorderToWhite), gamma) : y / CoefDoNormalizeNotWhiteColors);
        float bigz = (z > BorderToWhite ? Mathf.Pow((z + InvBorderToWhite) / (1 + InvBorderToWhite), gamma) : z / CoefDoNormalizeNotWhiteColors);

        float X = bigx * 0.4124f + bigy * 0.3576f + bigz * 0.1805f;
        float Y = bigx * 0.2126f + bigy * 0.7152f + bigz * 0.0722f;
        float Z = bigx * 0.0193f + bigy * 0.11920f + bigz * 0.9505f;

        // Clamping keeps each ratio below within [0, 1], so input outside the gamut cannot push L
        // above 100.
        X = X > ReferenceX ? ReferenceX : X < 0 ? 0 : X;
        Y = Y > ReferenceY ? ReferenceY : Y < 0 ? 0 : Y;
        Z = Z > ReferenceZ ? ReferenceZ : Z < 0 ? 0 : Z;

        LABColor temp = new LABColor(0, 0, 0);

        float toF = 3;
        float xDivX = X / ReferenceX;
        float yDivY = Y / ReferenceY;
        float zDivZ = Z / ReferenceZ;

        float epsylon = 0.008856f;
        float k = 7.787f;
        float grey = 0.13793103f;

        float lightnessCoef = 116f;
        float leftCoef = 16f;

        xDivX = (xDivX > epsylon) ? Mathf.Pow(xDivX, 1f / toF) : (k * xDivX + grey);
        yDivY = (yDivY > epsylon) ? Mathf.Pow(yDivY, 1f / toF) : (k * yDivY + grey);
        zDivZ = (zDivZ > epsylon) ? Mathf.Pow(zDivZ, 1f / toF) : (k * zDivZ + grey);

        float aCoef = 500f;
        float bCoef = 200f;

        temp.l = (lightnessCoef * yDivY) - leftCoef;
        temp.a = aCoef * (xDivX - yDivY);
        temp.b = bCoef * (yDivY - zDivZ);

        return temp;
    }
    /// <summary>
    /// Reverses FromColor. It recovers the curve values from L, a and b, expands them back to XYZ
    /// (cubing above the threshold, linear below), applies the XYZ-to-linear-RGB matrix, and then
    /// applies sRGB gamma. For L=100, a=0, b=0, all three curve values are 1, which gives the
    /// reference white and roughly (1,1,1).
    /// </summary>
    public static Color ToColor(LABColor lab)
    {
        //Observer. = 2°, Illuminant = D65
        float ReferenceX = 0.9505f;
        float ReferenceY = 1.000f;
        float ReferenceZ = 1.089f;

        float epsylon = 0.20689656f;

        float lightnessCoef = 116f;
        float leftCoef = 16;
        float aCoef = 500f;
        float bCoef = 200f;

        float y = (lab.l + leftCoef) / lightnessCoef;
        float x = y + lab.a / aCoef;
        float z = y - lab.b / bCoef;

        float bigX = (x > epsylon ? ReferenceX * (x * x * x) : (x - 0.13793103f) * 3f * (epsylon * epsylon) * ReferenceX);
        float bigY = (y > epsylon ? ReferenceY * (y * y * y) : (y - 0.13793103f) * 3f * (epsylon * epsylon) * ReferenceY);
        float bigZ = (z > epsylon ? ReferenceZ * (z * z * z) : (z - 0.13793103f) * 3f * (epsylon * epsylon) * ReferenceZ);

        float X = bigX * 3.241f - bigY * 1.5374f - bigZ * 0.4986f;
        float Y = -bigX * 0.9692f + bigY * 1.876f + bigZ * 0.0416f;
        float Z = bigX * 0.0556f - bigY * 0.204f + bigZ * 1.057f;

        X = (X <= 0.0031308f ? 12.92f * X : 1.055f * Mathf.Pow(X, 1f / 2.4f) - 0.055f);
        Y = (Y <= 0.0031308f ? 12.92f * Y : 1.055f * Mathf.Pow(Y, 1f / 2.4f) - 0.055f);
        Z = (Z <= 0.0031308f ? 12.92f * Z : 1.055f * Mathf.Pow(Z, 1f / 2.4f) - 0.055f);

        // Only negatives are clamped; channels above 1 pass through to the Color unchanged.
        X = X < 0 ? 0 : X;
        Y = Y < 0 ? 0 : Y;
        Z = Z < 0 ? 0 : Z;

        // The three-argument Color constructor sets alpha to 1.
        return new Color(X, Y, Z);
    }

    public Color ToColor()
    {
        return ToColor(this);
    }

    public override string ToString()
    {
        return "L:" + l + " A:" + a + " B:" + b;
    }

    public override bool Equals(object obj)
    {
        if (obj == null || GetType() != obj.GetType())
            return false;

        return this == ((LABColor)obj);
    }

    /// <summary>
    /// XOR of the three component hashes, so colors whose components are merely permuted produce
    /// the same hash.
    /// </summary>
    public override int GetHashCode()
    {
        return l.GetHashCode() ^ a.GetHashCode() ^ b.GetHashCode();
    }

    public static bool operator ==(LABColor item1, LABColor item2)
    {
        return item1.l == item2.l &&
            item1.a == item2.a &&
            item1.b == item2.b;
    }


    public static bool operator !=(LABColor item1, LABColor item2)
    {
        return item1.l != item2.l ||
            item1.a != item2.a ||
            item1.b != item2.b;
    }
}
