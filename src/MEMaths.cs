using System;
using UnityEngine;

public static class MEMaths
{
    public static Rect RectMove(Rect a_rect, Vector2 a_move)
    {
        a_rect.x += a_move.x;
        a_rect.y += a_move.y;
        return a_rect;
    }

    public static Vector2 RectPosition(Rect a_rect)
    {
        return new Vector2(a_rect.x, a_rect.y);
    }

    // only for planar cases, other cases could be unexpected
    public static Vector3 SetVectorLength(Vector3 vector, float size)
    {
        //normalize the vector
        Vector3 vectorNormalized = Vector3.Normalize(vector);

        //scale the vector
        vectorNormalized = vectorNormalized * size;


        return vectorNormalized;

    }

    public static float SignedDistancePlanePoint(Vector3 planeNormal, Vector3 planePoint, Vector3 point)
    {
        // Equals the true distance only when planeNormal has length 1; otherwise the result is
        // scaled by its length.
        return Vector3.Dot(planeNormal, (point - planePoint));
    }

    public static Vector3 ProjectPointOnPlane(Vector3 planeNormal, Vector3 planePoint, Vector3 point)
    {
        float distance = SignedDistancePlanePoint(planeNormal, planePoint, point);

        // Negated so the offset points back toward the plane, e.g. a point 3 above gets moved by
        // -3 along the normal.
        distance *= -1;

        // The normal is normalised here, so the distance is divided by its length: the move is the
        // true distance even if planeNormal is not unit length.
        Vector3 translationVector = SetVectorLength(planeNormal, distance / planeNormal.magnitude);

        return point + translationVector;
    }
}
///////////////////////////////////////////////////////////////////////////////////////////////
