/*
 * Hold Unity object references for one mine slot's UI and for one target's display widgets.
 */
using UnityEngine;
namespace Assets.Scripts.KuangChang
{
    public struct MineStruct
    {
        public GameObject MineParent;
        public GameObject BtnAdd;
        public GameObject HarvestLight;
        public GameObject InforBar;
    }

    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly.
    /// </summary>
    struct TargetFormat
    {
        public GameObject parent;
        public GameObject headIcon;
        public GameObject name;
        public GameObject quality;
        public GameObject level;
        public GameObject starsLevel;
    }
}
