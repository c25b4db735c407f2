using UnityEngine;

/// <summary>
/// 角色材质选择器
/// </summary>
public class RoleMaterialSelector : MonoBehaviour
{
    /// <summary>
    /// 红色兵贴图
    /// </summary>
    public Texture2D RedTexture;

    /// <summary>
    /// 蓝色兵贴图
    /// </summary>
    public Texture2D BlueTexture;
}
