using UnityEngine;

/// <summary>
/// 让挂在NGUI界面上的粒子特效显示在界面前面(渲染顺序); 没有渲染时只是个标记
/// </summary>
public class ParticleFrontScript : MonoBehaviour
{
}
