/*
 * Extension-method front for PublicFunExt. Most methods pass their arguments straight through with
 * the receiver moved to the first parameter, so their results are whatever PublicFunExt returns.
 * Two methods carry their own logic: converting a model-camera position into UI-camera world
 * space, and a depth-first name search over a transform's descendants.
 */
using UnityEngine;

/// <summary>
/// 调用方按扩展方法写的布阵/战场坐标工具 (转到 PublicFunExt 的静态方法)
/// </summary>
public static class PublicFunExtensions
{
    public static Vector3 GetWorldPositionFromIdx(this int index, bool isAttacker, float intervalX, float intervalZ, SVector2 leftBottomPos)
    {
        return PublicFunExt.GetWorldPositionFromIdx(index, isAttacker, intervalX, intervalZ, leftBottomPos);
    }

    public static Quaternion GetDirectionFromAttackInfo(this bool isAttacker)
    {
        return PublicFunExt.GetDirectionFromAttackInfo(isAttacker);
    }

    public static void GetArmysPosIdx(this SVector2 leftBottomPos, System.Collections.Generic.List<int> indexRowCol, float intervalX, float intervalZ)
    {
        PublicFunExt.GetArmysPosIdx(leftBottomPos, indexRowCol, intervalX, intervalZ);
    }

    public static int GetArmysMaxRow(this SVector2 leftBottomPos, float intervalZ)
    {
        return PublicFunExt.GetArmysMaxRow(leftBottomPos, intervalZ);
    }

    public static int GetIdxFromWorldCoordinates(this Vector3 v3, SVector2 leftBottomPos, float intervalX, float intervalZ, int currentMaxRow)
    {
        return PublicFunExt.GetIdxFromWorldCoordinates(v3, leftBottomPos, intervalX, intervalZ, currentMaxRow);
    }

    public static int GetRowFromPosition(this Vector3 position, SVector2 leftBottomPos, float armysInterval)
    {
        return PublicFunExt.GetRowFromPosition(position, leftBottomPos, armysInterval);
    }

    public static int GetIndexFromMousePosition(this Camera currentCamera, float intervalX, float intervalZ, SVector2 leftBottomPos)
    {
        return PublicFunExt.GetIndexFromMousePosition(currentCamera, intervalX, intervalZ, leftBottomPos);
    }

    /// <summary>
    /// 布阵模型相机下的世界坐标 -> UI相机下的世界坐标
    /// </summary>
    public static Vector3 GetUIPositionFromBuZhenIndex(this Vector3 worldPosition, Camera modelCamera)
    {
        Vector3 screenPos = modelCamera.WorldToScreenPoint(worldPosition);
        Camera uiCamera = UICamera.currentCamera;
        // With no current UI camera, the screen-space point is returned as it is: pixel x and y
        // with depth in z, not a world position.
        if (uiCamera == null)
        {
            return screenPos;
        }
        return uiCamera.ScreenToWorldPoint(screenPos);
    }

    /// <summary>
    /// 在子孙节点中按名字查找
    /// </summary>
    public static Transform RecursiveFindGameObject(this Transform parent, string name)
    {
        // Depth-first: a child's whole subtree is searched before its next sibling, and parent
        // itself is never compared. The first match wins, so with two "Icon" nodes the one reached
        // earlier in that order is returned; the result is null when nothing matches.
        foreach (Transform child in parent)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform found = child.RecursiveFindGameObject(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
