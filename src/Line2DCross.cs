using UnityEngine;

/// <summary>
/// 2D线段辅助类
/// </summary>
public static class Line2DCross
{
    /// <summary>
    /// 计算直线CD与线段AB交点在AB上的比例
    /// 两直线平行时返回NaN
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <param name="c"></param>
    /// <param name="d"></param>
    /// <returns></returns>
    public static float LineCDCutAB(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        // 首先提取两条目标线，并判断直线是否平行

        var lineD = d - c;
        // A perpendicular of CD. Dotting with it measures distance across the line CD.
        var dirNormal = new Vector2(lineD.y, -lineD.x);
        var lineAB = b - a;
        // Zero when AB is parallel to CD. Example: a(0,0) b(2,0) c(1,-1) d(1,1) gives normal
        // (2,0), denominator 4, numerator 2, ratio 0.5.
        float denominator = Vector2.Dot(lineAB, dirNormal);
        if (denominator != 0)
            return Vector2.Dot(c - a, dirNormal) / denominator;

        return float.NaN;
    }

    /// <summary>
    /// 计算线段AB和CD交点cross
    /// </summary>
    /// <param name="a">2D线段AB的A端</param>
    /// <param name="b">2D线段AB的B端</param>
    /// <param name="c">2D线段CD的C端</param>
    /// <param name="d">2D线段CD的D端</param>
    /// <param name="cross">交点</param>
    /// <returns>返回是否有交点</returns>
    public static bool CalculateCross(
        Vector2 a, Vector2 b,
        Vector2 c, Vector2 d,
        out Vector2 cross)
    {
        float abCutC = LineCDCutAB(a, b, c, d);
        // With the arguments swapped, this gives the ratio along CD, which is needed to test that
        // the crossing lies within CD too.
        float cdCutA = LineCDCutAB(c, d, a, b);
        if (float.IsNaN(abCutC) || float.IsNaN(cdCutA))
        {
            cross = new Vector2(float.NaN, float.NaN);
            return false;
        }

        // The point is computed on the infinite lines even when it returns false, so callers may
        // read it outside both segments.
        cross = (b - a) * abCutC + a;
        // Endpoints count as crossings because 0 and 1 are inclusive.
        return abCutC >= 0 && abCutC <= 1 && cdCutA >= 0 && cdCutA <= 1;
    }
}
