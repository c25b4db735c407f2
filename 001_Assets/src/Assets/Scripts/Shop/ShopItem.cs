/*
 * Drives one entry in the shop grid. Init stores the item's config, caches its child widgets and
 * the panel's confirmation box, fills in the icon, currency and price, and attaches a click
 * handler. When the role's ChongZhi count for the item's ResetType is zero and GainType differs
 * from ShopTypeId, the handler is detached again and the sprites are re-applied through
 * View.SetUISpriteName. A click that passes the YuanBao and count checks hands the config and this
 * item's object to ShopTiShiKuang, which runs the confirmation and purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Role;
using Assets.Scripts.Public;
using Assets.Scripts.UI;

namespace Assets.Scripts.Shop
{
    public class ShopItem : MonoBehaviour
    {
        private GameObject _root;
        private GameObject _huoBi;
        private GameObject _shuZi;
        private cfg.ShopDetailsCfg _shopCfg;
        private GameObject _ShopUIPanel;
        private GameObject _tiShiKuang = null;

        /// <summary>
        /// Needs an active object named ShopUIPanel with a ShangDianTiShiKuang child, and HuoBi and
        /// ShuZi children on this item; if any is missing, FindChild returns null and the
        /// .gameObject access throws. Scale and position are reset so the item sits at its parent's
        /// origin at unit size.
        /// </summary>
        private void FindObj()
        {
            _root = gameObject;
            _ShopUIPanel = GameObject.Find("ShopUIPanel");
            _tiShiKuang = _ShopUIPanel.transform.FindChild("ShangDianTiShiKuang").gameObject;
            _huoBi = _root.transform.FindChild("HuoBi").gameObject;
            _shuZi = _root.transform.FindChild("ShuZi").gameObject;
            _root.transform.localScale = new Vector3(1f, 1f, 1f);
            _root.transform.localPosition = new Vector3(0f, 0f, 0f);

        }

        /// <summary>
        /// The order matters: FindObj fills the fields that every later step reads, and AddDelegate
        /// must run before IsXianGou so that IsXianGou has a handler to detach.
        /// </summary>
        public void Init(cfg.ShopDetailsCfg cfg)
        {
            _shopCfg = cfg;
            FindObj();
            SetItemInfo();
            AddDelegate();
            IsXianGou();
        }



        /// <summary>
        /// 设置Item
        /// </summary>
        private void SetItemInfo()
        {
            _root.GetComponent<UISprite>().spriteName = _shopCfg.IconName;
            _huoBi.GetComponent<UISprite>().spriteName = _shopCfg.PicPath;
            double str = _shopCfg.CostAmount;

            // When GainType equals ShopTypeId, the cost is shown with two decimals (6 shows as
            // "6.00"). Otherwise it is shown as plain text, centred, and moved to x = 10 while its
            // y is kept.
            if (_shopCfg.GainType == _shopCfg.ShopTypeId)
            {
                _shuZi.GetComponent<UILabel>().text = Convert.ToDouble(str).ToString("0.00");
            }
            else
            {
                _shuZi.GetComponent<UILabel>().text = _shopCfg.CostAmount.ToString();
                _shuZi.GetComponent<UILabel>().alignment = NGUIText.Alignment.Center;
                _shuZi.transform.localPosition = new Vector2(10, _shuZi.transform.localPosition.y);
            }
        }

        private void IsXianGou()
        {
            int num = RoleMgr.Instance.ChongZhi[(int)_shopCfg.ResetType];
            // A zero count combined with GainType differing from ShopTypeId detaches the click
            // handler, so the entry no longer opens the confirmation box.
            if (num == 0 &&  _shopCfg.GainType != _shopCfg.ShopTypeId)
            {
                RemoveDelegate();
                View.SetUISpriteName(_root, _shopCfg.IconName, true);
                View.SetUISpriteName(_huoBi, _huoBi.GetComponent<UISprite>().spriteName, true);
            }
        }


        private void OnItemClick(GameObject go)
        {
            // A YuanBao-priced item is rejected with a message while ShopMgr.OpenToBuyYuanBao is
            // false, and this happens before the click sound plays.
            if (_shopCfg.CostType == (int) Role.EBuyType.BY_YUAN_BAO && !ShopMgr.Instance.OpenToBuyYuanBao)
            {
                string commonString = Utils.GetString(Resource.StringsConst.YUAN_BAO_CHONG_ZHI_NOT_OPEN);
                List<string> lstStr = new List<string>() { commonString };
                Common.ShowMany(lstStr);
                return;
            }
            Audio.AudioMgr.Instance.PlayClickButton();

            // This repeats the IsXianGou condition, so a click that still reaches this handler
            // does nothing once the count is zero.
            if (Singleton<RoleMgr>.Instance.ChongZhi[(int)_shopCfg.ResetType] == 0 && _shopCfg.GainType != _shopCfg.ShopTypeId)
            {
                return;
            }
            ShopTiShiKuang tiShiKuang = _tiShiKuang.GetComponent<ShopTiShiKuang>();
            tiShiKuang.Init(_shopCfg, _root);
        }

        private void AddDelegate()
        {
            UIEventListener gol =UIEventListener.Get(_root);
            gol.onClick += OnItemClick;
        }

        private void RemoveDelegate()
        {
            UIEventListener gol = UIEventListener.Get(_root);
            gol.onClick -= OnItemClick;
        }

        /// <summary>
        /// Detaching here stops the UIEventListener on this object from calling back into a
        /// destroyed item.
        /// </summary>
        public void OnDestroy()
        {
            RemoveDelegate();
        }
    }
}
