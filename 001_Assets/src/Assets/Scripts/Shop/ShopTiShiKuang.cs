/*
 * A purchase confirmation box for one shop item. Init stores the item config and the clicked
 * item's object, shows the box and its background, fills in the price, hooks the two buttons, and
 * records the item id in ShopMgr.PurchaseItemCfgId. If the item is not priced in YuanBao, costs
 * more than the role's Yuanbao, and has a GainType different from ShopTypeId, a MessageBox appears
 * instead and this box hides itself. Confirming that MessageBox switches the shop panel to the
 * YuanBao tab. OK sends the purchase and hides the box, and back hides it and clears the recorded
 * id.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Assets.Scripts.Role;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Resource;




namespace Assets.Scripts.Shop
{
    public class ShopTiShiKuang : MonoBehaviour
    {
        private GameObject _root;
        private GameObject _shangDianTiShiKuang;

        private GameObject _btnBack;
        private GameObject _btnOk;
        private GameObject _huoBi;
        private GameObject _shuZi;
        private GameObject _txtTiShi;
        private GameObject _txtShiFouGouMai;

        private GameObject _backgroundObj;
        private cfg.ShopDetailsCfg _itemcfg;
        private GameObject _itemObj;

        /// <summary>
        /// Child paths are relative to this object and must match the hierarchy exactly, including
        /// "Btton". _root is found by name, so ShopUIPanel must be active when this runs.
        /// </summary>
        public void FindObj()
        {
            _root = GameObject.Find("ShopUIPanel");
            _shangDianTiShiKuang = transform.gameObject;
            _btnBack = _shangDianTiShiKuang.transform.FindChild("Btton/btn_back").gameObject;
            _btnOk = _shangDianTiShiKuang.transform.FindChild("Btton/btn_ok").gameObject;
            _huoBi = _shangDianTiShiKuang.transform.FindChild("HuoBi").gameObject;
            _shuZi = _shangDianTiShiKuang.transform.FindChild("ShuZi").gameObject;
            _txtTiShi = _shangDianTiShiKuang.transform.FindChild("txt_TiShi").gameObject;
            _txtShiFouGouMai = _shangDianTiShiKuang.transform.FindChild("txt_ShiFouGouMai").gameObject;
            _backgroundObj = _shangDianTiShiKuang.transform.FindChild("BackgroundObj").gameObject;

        }




        /// <summary>
        /// FindObj must run first because every later step reads the cached objects. The id is
        /// recorded even when TiShiKuangChange took the MessageBox path and hid the box.
        /// </summary>
        public void Init(cfg.ShopDetailsCfg itemcfg, GameObject go)
        {
            _itemcfg = itemcfg;
            _itemObj = go;
            FindObj();
            TiShiKuangActive();
            TiShiKuangChange();
            AddItemDelegate();
            Singleton<ShopMgr>.Instance.PurchaseItemCfgId = _itemcfg.Id;
        }

        private void TiShiKuangActive()
        {
            _shangDianTiShiKuang.SetActive(true);
            _backgroundObj.SetActive(true);
        }

        private void TiShiKuangChange()
        {
            _huoBi.GetComponent<UISprite>().spriteName = _itemcfg.PicPath;
            _shuZi.GetComponent<UILabel>().text = _itemcfg.CostAmount.ToString();

            // YuanBao-priced items go straight to the normal prompt without checking the balance.
            // Other items are compared with RoleMgr.Yuanbao: a cost of 500 against a balance of
            // 300, with GainType different from ShopTypeId, leads to the MessageBox branch, while
            // a cost of 200 shows the normal prompt.
            if (_itemcfg.CostType == (int)EBuyType.BY_YUAN_BAO)
            {
                _txtTiShi.GetComponent<UILabel>().text = Utils.GetString(14102);
                _txtShiFouGouMai.GetComponent<UILabel>().text = Utils.GetString(14104);
                _btnOk.SetActive(true);
            }


            else if (_itemcfg.CostAmount > RoleMgr.Instance.Yuanbao && _itemcfg.GainType != _itemcfg.ShopTypeId)
            {

                MessageBoxContext boxCtx = new MessageBoxContext();
                boxCtx.IsHaveBiaoTi = false;
                boxCtx.IsShowWuPin = false;
                boxCtx.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
                MessageBoxContext.MessageBoxContent boxTemp = new MessageBoxContext.MessageBoxContent();
                string stringColour = Utils.GetString(Utils.GetString(StringsConst.COLOUR_DEFALT));
                // The text is the colour prefix, then the resolved message, then "[-]", which
                // closes the colour in NGUI markup.
                boxTemp.TextStr = stringColour + Utils.GetString(Utils.GetString(14307)) + "[-]";

                boxCtx.MessageBoxContentList.Add(boxTemp);

                // OnChongZhiClick is passed as the MessageBox's first callback, and this box is
                // hidden right away so only the MessageBox is visible.
                MessageBox.Show(boxCtx, OnChongZhiClick, null, null);
                base.gameObject.SetActive(false);
            }
            else
            {
                _txtTiShi.GetComponent<UILabel>().text = Utils.GetString(14102);
                _txtShiFouGouMai.GetComponent<UILabel>().text = Utils.GetString(14104);
                _btnOk.SetActive(true);
            }
        }

        /// <summary>
        /// Switches the shop panel to the YuanBao tab by setting TabId and then calling Init, so
        /// the panel rebuilds with that tab.
        /// </summary>
        void OnChongZhiClick()
        {
            RemoveDelegate();
            ShopUIPanel shop = _root.GetComponent<ShopUIPanel>();
            shop.TabId = (int)ShopType.YuanBao;
            shop.Init();
        }

        /// <summary>
        /// This runs right after the request is sent, before any reply arrives. A count of 1 means
        /// this purchase will bring it to zero, so the item's sprites are re-applied early:
        /// ChongZhi 1 gives 1 - 1 == 0.
        /// </summary>
        private void IsXianGou()
        {
            // The current currency sprite name is read first so that it is re-applied unchanged.
            UISprite huoBi = _itemObj.transform.FindChild("HuoBi").GetComponent<UISprite>();
            string huoBiSprite = huoBi.spriteName;
            int num = RoleMgr.Instance.ChongZhi[(int)_itemcfg.ResetType];
            if (num - 1 == 0 && _itemcfg.GainType != _itemcfg.ShopTypeId)
            {
                View.SetUISpriteName(_itemObj, _itemcfg.IconName, true);
                View.SetUISpriteName(huoBi.gameObject, huoBiSprite, true);
            }
        }

        /// <summary>
        /// The request is sent before the box is hidden. Content1/ShouChong_ibtn must exist under
        /// the panel, or FindChild returns null and the .gameObject access throws.
        /// </summary>
        private void Onbtn_okClick()
        {
            Singleton<ShopMgr>.Instance.Purchase(_itemcfg.Id);
            Audio.AudioMgr.Instance.PlayClickButton();
            GameObject shouChongObj = _root.transform.FindChild("Content1/ShouChong_ibtn").gameObject;
            if (shouChongObj.activeInHierarchy)
            {
                shouChongObj.SetActive(false);
            }
            _shangDianTiShiKuang.SetActive(false);
            _backgroundObj.SetActive(false);
            RemoveDelegate();
            IsXianGou();
        }

        /// <summary>
        /// Resetting PurchaseItemCfgId to 0 means the stored id no longer names this item once the
        /// purchase is cancelled.
        /// </summary>
        private void Onbtn_backClick()
        {
            Audio.AudioMgr.Instance.PlayClickButton();
            _shangDianTiShiKuang.SetActive(false);
            _backgroundObj.SetActive(false);
            RemoveDelegate();
            Singleton<ShopMgr>.Instance.PurchaseItemCfgId = 0;
        }

        /// <summary>
        /// Each button gets its own EventDelegate list through the AttachButtonAnimation extension:
        /// back calls Onbtn_backClick and OK calls Onbtn_okClick.
        /// </summary>
        private void AddItemDelegate()
        {
            List<EventDelegate> lstAni = new List<EventDelegate>();
            List<EventDelegate> lstBtnGen = new List<EventDelegate>();
            lstBtnGen.Add(new EventDelegate(Onbtn_backClick));
            _btnBack.AttachButtonAnimation(lstBtnGen);
            lstAni.Add(new EventDelegate(Onbtn_okClick));
            _btnOk.AttachButtonAnimation(lstAni);
        }

        private void RemoveDelegate()
        {
            List<EventDelegate> lstAni = new List<EventDelegate>();
            List<EventDelegate> lstBtnGen = new List<EventDelegate>();
            lstBtnGen.Remove(new EventDelegate(Onbtn_backClick));
            lstAni.Remove(new EventDelegate(Onbtn_okClick));
        }
    }
}
