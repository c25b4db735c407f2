using UnityEngine;

/// <summary>
/// 3D 数学工具
/// </summary>
public static class Math3d
{
    /// <summary> 点投影到平面（planeNormal 为单位法线，planePoint 为平面上一点） </summary>
    public static Vector3 ProjectPointOnPlane(Vector3 planeNormal, Vector3 planePoint, Vector3 point)
    {
        float distance = Vector3.Dot(planeNormal, point - planePoint);
        return point - planeNormal * distance;
    }
}
