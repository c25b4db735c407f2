using UnityEngine;

/// <summary>
/// 空组件：给没有脚本的物体挂上，用来跑协程（特效、震屏、相机移动）
/// </summary>
public class EmptyComponent : MonoBehaviour
{
}
