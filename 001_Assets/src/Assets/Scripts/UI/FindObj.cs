using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary> 挂在 UI 相机上：记住从哪个界面（如好友界面）进入的切磋/布阵，返回时恢复它 </summary>
    public class FindObj : MonoBehaviour
    {
        public GameObject Obj;
    }
}
