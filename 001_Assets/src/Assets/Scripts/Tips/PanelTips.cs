/*
 * Shows a panel holding one image. onShow sets the content sprite and resizes both the sprite and
 * its BoxCollider to the width and height in a PanelTipsInfo. Clicking the close button or the Bg
 * object destroys the panel through ViewManager. Awake moves the panel under the UI camera at the
 * origin with unit scale.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Public;
using Assets.Scripts.UI;

namespace Assets.Scripts.Tips
{
    public class PanelTips : UI.View
    {
        private UnityEngine.GameObject _content;
        private UnityEngine.GameObject _close;
        private UnityEngine.GameObject _bg;

        void Find()
        {
            _content = transform.Find("Content").gameObject;
            _close = _content.transform.Find("Close").gameObject;
            _bg = transform.Find("Bg").gameObject;
        }
        protected override void Awake()
        {
            Find();
            // Both the animated close button and a click on Bg go to OnClose, which destroys
            // whichever PanelTips ViewManager holds.
            PublicFunExt.AttachButtonAnimation(_close, new List<EventDelegate> {new EventDelegate(() => OnClose(_close))});
            UIEventListener.Get(_bg).onClick += OnClose;
            ViewManager.Ins.addView(this);
            //放置点击外侧UI仍旧生效
            this.transform.parent = UnityEngine.GameObject.Find("UI Root/Camera").transform;
            // Position and scale are reset after reparenting because the parent setter keeps the
            // old world transform.
            this.transform.localPosition = UnityEngine.Vector3.zero;
            this.transform.localScale = UnityEngine.Vector3.one;
        }

        private static void OnClose(UnityEngine.GameObject obj)
        {
            ViewManager.Ins.Destroy<PanelTips>();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            // Explicit cast: a param of another type throws. A null param returns after the
            // component lookups, leaving the sprite and collider as they are in the prefab.
            PanelTipsInfo cell = (PanelTipsInfo)param;
            UISprite sprite = _content.GetComponent<UISprite>();
            UnityEngine.BoxCollider box = _content.GetComponent<UnityEngine.BoxCollider>();
            if (cell == null)
                return;
            Utils.SetSprite(sprite, cell.ContentAtlas, cell.ContentSprite);
            sprite.width = cell.Width;
            sprite.height = cell.Height;
            // The collider follows the sprite's size, e.g. Width 400 and Height 300 give a 400×300
            // box with zero depth.
            box.size = new UnityEngine.Vector3(cell.Width, cell.Height);
        }

        protected override void onDestroy()
        {
        }

        protected override void onInit()
        {
        }
    }

    public class PanelTipsInfo
    {
        public string ContentAtlas { get; set; }
        public string ContentSprite { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
