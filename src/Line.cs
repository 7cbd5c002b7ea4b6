/*
 * 2D segment between from and to, with derived vectors computed on demand and geometric tests
 * built on one crossing formula. RatioOnThis, RatioOnInput and the static RatioOnLine give where
 * two lines cross as a fraction along one of them. Intersect, InRect and LineInRect test those
 * fractions against 0..1. The derived getters write into private cached fields and return them as
 * Vector2 copies.
 */
using UnityEngine;

[System.Serializable]
public class Line {
    // navigation vars
    public Vector2 from;
    public Vector2 to;

    public Vector2 delta
    {
        get
        {
            _delta.x = to.x - from.x;
            _delta.y = to.y - from.y;
            return _delta;
        }
    }
    public Vector2 normal
    {
        get
        {
            // The normal is the delta turned by -90 degrees: from (0,0) to (2,0) gives (0,-2),
            // normalized to (0,-1).
            _normal.x = to.y - from.y;
            _normal.y = (to.x - from.x) * -1f;
            _normal.Normalize();
            return _normal;
        }
    }
    public Vector2 tangent
    {
        get 
        {
            _tangent = delta;
            _tangent.Normalize();
            return _tangent;
        }
    }
    public Vector2 center
    {
        get
        {
            _center.x = from.x + (to.x - from.x) * 0.5F;
            _center.y = from.y + (to.y - from.y) * 0.5F;
            return _center;
        }
    }
    public float angle
    {
        get 
        { 
            // Result is in radians within -π..π; from (0,0) to (0,1) gives π/2.
            return Mathf.Atan2(to.y - from.y, to.x - from.x);
        }
    }
    public float length
    {
        get
        {
            return Mathf.Sqrt(Mathf.Pow(to.x - from.x, 2) + Mathf.Pow(to.y - from.y, 2));
        }
    }

    #region private
    private Vector2 _delta;
    private Vector2 _normal;
    private Vector2 _tangent;
    private Vector2 _center;
    private Rect _bounds;
    #endregion

    public Rect bounds()
    {
        // Works with endpoints in either order: from (3,1) to (1,4) gives xMin 1, xMax 3, yMin 1,
        // yMax 4.
        _bounds.xMin = from.x <= to.x ? from.x : to.x;
        _bounds.xMax = from.x <= to.x ? to.x : from.x;
        _bounds.yMin = from.y <= to.y ? from.y : to.y;
        _bounds.yMax = from.y <= to.y ? to.y : from.y;

        return _bounds;
    }

    // CONSTRUCTORS
    public Line()
    {
        from = new Vector2();
        to = new Vector2();
    }

    public Line(Vector2 oFrom, Vector2 oTo)
    {
        from = oFrom;
        to = oTo;
    }

    public Line Clone()
    {
        return new Line(from, to);
    }

    public float RatioOnInput(float xFromX, float xFromY, float xToX, float xToY)
    {
        // Fraction along the input segment where it crosses the infinite line through this one.
        // With this (0,0)-(2,0) and input (1,-1)-(1,1), the numerator is -2 and the denominator
        // -4, so the ratio is 0.5 and the point is (1,0).
        return ((to.x - from.x) * (xFromY - from.y) - (to.y - from.y) * (xFromX - from.x))
                / ((to.y - from.y) * (xToX - xFromX) - (to.x - from.x) * (xToY - xFromY));
    }

    public float RatioOnThis(float xFromX, float xFromY, float xToX, float xToY)
    {
        // Uses the same denominator but gives the fraction along this line; the example above also
        // gives 0.5. Parallel lines make the denominator zero, so the ratio is infinite or NaN and
        // fails every 0..1 test.
        return ((xToX - xFromX) * (xFromY - from.y) - (xToY - xFromY) * (xFromX - from.x))
                / ((to.y - from.y) * (xToX - xFromX) - (to.x - from.x) * (xToY - xFromY));
    }

    public bool Intersect(Vector2 oFrom, Vector2 oTo, ref Vector2 pOut)
    {
        bool ret = false;

        float ratioToInput = RatioOnInput(oFrom.x, oFrom.y, oTo.x, oTo.y);
        float ratioToThis = RatioOnThis(oFrom.x, oFrom.y, oTo.x, oTo.y);

        // Both fractions must lie in 0..1, ends included, so the crossing lies on both segments.
        if (ratioToInput >= 0 && ratioToInput <= 1 && ratioToThis >= 0 && ratioToThis <= 1)
        {
            ret = true;
            pOut.x = oFrom.x + ratioToInput * (oTo.x - oFrom.x);
            pOut.y = oFrom.y + ratioToInput * (oTo.y - oFrom.y);
        }

        return ret;
    }

    public bool InRect(float xLeft, float xTop, float xRight, float xBottom, float xError = 0)
    {
        // The rectangle grows by xError on every side; top is the smaller y here.
        xLeft -= xError;
        xRight += xError;
        xTop -= xError;
        xBottom += xError;

        float ratioOnLeft = RatioOnThis(xLeft, xTop, xLeft, xBottom);
        float ratioOnRight = RatioOnThis(xRight, xTop, xRight, xBottom);
        float ratioOnTop = RatioOnThis(xLeft, xTop, xRight, xTop);
        float ratioOnBottom = RatioOnThis(xLeft, xBottom, xRight, xBottom);

        float ratioInputOnLeft = RatioOnInput(xLeft, xTop, xLeft, xBottom);
        float ratioInputOnRight = RatioOnInput(xRight, xTop, xRight, xBottom);
        float ratioInputOnTop = RatioOnInput(xLeft, xTop, xRight, xTop);
        float ratioInputOnBottom = RatioOnInput(xLeft, xBottom, xRight, xBottom);

        // Counts endpoints inside plus edges crossed and needs at least two. A segment fully
        // inside scores 2, one leaving through one edge scores 2, and one passing straight through
        // scores 2 from its two edge crossings.
        return (from.x >= xLeft && from.x <= xRight && from.y >= xTop && from.y <= xBottom ? 1 : 0)
            + (to.x >= xLeft && to.x <= xRight && to.y >= xTop && to.y <= xBottom ? 1 : 0)

            + (ratioInputOnLeft >= 0 && ratioInputOnLeft <= 1 && ratioOnLeft >= 0 && ratioOnLeft <= 1 ? 1 : 0)
            + (ratioOnRight >= 0 && ratioOnRight <= 1 && ratioInputOnRight >= 0 && ratioInputOnRight <= 1 ? 1 : 0)
            + (ratioOnTop >= 0 && ratioOnTop <= 1 && ratioInputOnTop >= 0 && ratioInputOnTop <= 1 ? 1 : 0)
            + (ratioOnBottom >= 0 && ratioOnBottom <= 1 && ratioInputOnBottom >= 0 && ratioInputOnBottom <= 1 ? 1 : 0) >= 2;
    }

    public override string ToString()
    {
        return string.Format("[Line: from={0}, to={1}, length={2}]", from, to, length);
    }

    // STATICS
    static public float RatioOnLine(float a_FromX, float a_FromY, float a_ToX, float a_ToY, float b_FromX, float b_FromY, float b_ToX, float b_ToY)
    {
        // Fraction along segment a where segment b crosses it; it is the same formula as
        // RatioOnThis with a as this line.
        return ((b_ToX - b_FromX) * (b_FromY - a_FromY) - (b_ToY - b_FromY) * (b_FromX - a_FromX))
                / ((a_ToY - a_FromY) * (b_ToX - b_FromX) - (a_ToX - a_FromX) * (b_ToY - b_FromY));
    }

    static public bool LineInRect(float xFromX, float xFromY, float xToX, float xToY, float xLeft, float xTop, float xRight, float xBottom, float xError = 0)
    {
        float ratioOnLeft = RatioOnLine(xLeft, xTop, xLeft, xBottom, xFromX, xFromY, xToX, xToY);
        float ratioOnRight = RatioOnLine(xRight, xTop, xRight, xBottom, xFromX, xFromY, xToX, xToY);
        float ratioOnTop = RatioOnLine(xLeft, xTop, xRight, xTop, xFromX, xFromY, xToX, xToY);
        float ratioOnBottom = RatioOnLine(xLeft, xBottom, xRight, xBottom, xFromX, xFromY, xToX, xToY);

        float ratioInputOnLeft = RatioOnLine(xFromX, xFromY, xToX, xToY, xLeft, xTop, xLeft, xBottom);
        float ratioInputOnRight = RatioOnLine(xFromX, xFromY, xToX, xToY, xRight, xTop, xRight, xBottom);
        float ratioInputOnTop = RatioOnLine(xFromX, xFromY, xToX, xToY, xLeft, xTop, xRight, xTop);
        float ratioInputOnBottom = RatioOnLine(xFromX, xFromY, xToX, xToY, xLeft, xBottom, xRight, xBottom);

        // Unlike InRect, xError widens only the endpoint test; the edge crossings use the
        // rectangle as given.
        return (xFromX >= xLeft - xError && xFromX <= xRight + xError && xFromY >= xTop - xError && xFromY <= xBottom + xError ? 1 : 0)
            + (xToX >= xLeft - xError && xToX <= xRight + xError && xToY >= xTop - xError && xToY <= xBottom + xError ? 1 : 0)

            + (ratioInputOnLeft >= 0 && ratioInputOnLeft <= 1 && ratioOnLeft >= 0 && ratioOnLeft <= 1 ? 1 : 0)
            + (ratioOnRight >= 0 && ratioOnRight <= 1 && ratioInputOnRight >= 0 && ratioInputOnRight <= 1 ? 1 : 0)
            + (ratioOnTop >= 0 && ratioOnTop <= 1 && ratioInputOnTop >= 0 && ratioInputOnTop <= 1 ? 1 : 0)
            + (ratioOnBottom >= 0 && ratioOnBottom <= 1 && ratioInputOnBottom >= 0 && ratioInputOnBottom <= 1 ? 1 : 0) >= 2;
    }

    static public bool Intersect(float xFromAX, float xFromAY, float xToAX, float xToAY, float xFromBX, float xFromBY, float xToBX, float xToBY, Range pIntersectRatioRange, ref Vector2 pOut)
    {
        bool ret = false;

        float ratioAOnB = RatioOnLine(xFromAX, xFromAY, xToAX, xToAY, xFromBX, xFromBY, xToBX, xToBY);
        float ratioBOnA = RatioOnLine(xFromBX, xFromBY, xToBX, xToBY, xFromAX, xFromAY, xToAX, xToAY);

        // only intersects if both lines are sure to intersect
        if (pIntersectRatioRange.In(ratioAOnB) && pIntersectRatioRange.In(ratioBOnA))
        {
            ret = true;

            pOut.x = xFromAX + ratioAOnB * (xToAX - xFromAX);
            pOut.y = xFromAY + ratioAOnB * (xToAY - xFromAY);
        }

        return ret;
    }
}
