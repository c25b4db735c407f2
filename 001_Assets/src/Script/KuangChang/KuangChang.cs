/*
 * Holds references to a root object and its close and detail buttons. Init must run first: it
 * finds the close button by a fixed path and the detail button by a child search.
 */
using Assets.Scripts.BattleView;
using UnityEngine;

namespace Assets.Scripts.KuangChang
{
public class KuangChang
    {
        public Transform RootTransform;
        public GameObject Root;
        public GameObject BtnClose, BtnDetail;

        public void Init(GameObject root)
        {
            this.Root = root;
            this.RootTransform = root.transform;
            this.BtnClose = this.Root.transform.Find("UITitlePanel/Root/ibtn_Close").gameObject;
            this.BtnDetail = RootTransform.FindChildGameObject("Details");
        }
    }
}
