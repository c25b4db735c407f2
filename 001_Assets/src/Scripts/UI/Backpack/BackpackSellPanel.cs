/*
 * Sale dialog for one backpack item. The item data arrives as the show parameter and fills the
 * description and price panels. The quantity buttons keep the chosen count between 1 and the owned
 * count and refresh the total price. Confirm sells ordinary goods by config id and amount, or
 * recycles a single equipment piece by its instance id. Server replies arrive through BackpackMgr
 * and EquipmentMgr events and close the panel on success.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Equipment;
using cfg;
using GameServer.Proto.Protocol;
using UnityEngine;
using Assets.Scripts.UI;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Audio;

public class BackpackSellPanel : BackpackView
{
    GameObject Root;

    GameObject _btnClose;

    GameObject _detailWin;
    GameObject _itemIcon_des;
    GameObject _ownNum_des;
    GameObject _desContent;

    GameObject _sellInforWin;
    GameObject _subd_Up;
    GameObject _goodsName;
    GameObject _sellCrystalIcon_up;
    GameObject _priceUnit;
    GameObject _subd_Mid;
    GameObject _sellNum;
    GameObject _totalNum;
    GameObject _btnMinus;
    GameObject _btnAdd;
    GameObject _btnMax;
    GameObject _subd_Low;
    GameObject _sellCrystalIcon_low;
    GameObject _totalPrice;
    GameObject _btnConfirm;

    /// <summary>
    /// The item shown. It is set in onShow and read by every button handler, so the buttons work
    /// only after a non-null show parameter.
    /// </summary>
    ItemSell _itemSellInfo;
    /// <summary>
    /// Selected quantity; it starts at 1 and is not reset by onShow.
    /// </summary>
    int _realSellNum = 1;

    /// <summary>
    /// Caches child objects by name from a fixed hierarchy: a left detail pane, and a right pane
    /// with upper, middle and lower sections. Button handlers are wired once here; a renamed child
    /// would leave its field null.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ViewManager.Ins.addView(this);

        Root = gameObject;

        _btnClose = Root.FindChildGameObject("btn_Close");

        _detailWin = Root.FindChildGameObject("subd_Left");

        _itemIcon_des = _detailWin.FindChildGameObject("GoodsElement");
        _ownNum_des = _detailWin.FindChildGameObject("txt_OwnNum");
        _desContent = _detailWin.FindChildGameObject("txt_Description");

        _sellInforWin = Root.FindChildGameObject("subd_Right");

        _subd_Up = _sellInforWin.FindChildGameObject("subd_Up");
        _goodsName = _subd_Up.FindChildGameObject("txt_ItemName");
        _sellCrystalIcon_up = _subd_Up.FindChildGameObject("CrystalIcon");
        _priceUnit = _subd_Up.FindChildGameObject("txt_PricePerUnit");

        _subd_Mid = _sellInforWin.FindChildGameObject("subd_Mid");
        _sellNum = _subd_Mid.FindChildGameObject("txt_SellNum");
        _totalNum = _subd_Mid.FindChildGameObject("txt_TotalNum");
        _btnMinus = _subd_Mid.FindChildGameObject("btn_Minus");
        _btnAdd = _subd_Mid.FindChildGameObject("btn_Add");
        _btnMax = _subd_Mid.FindChildGameObject("btn_Max");

        _subd_Low = _sellInforWin.FindChildGameObject("subd_Low");
        _sellCrystalIcon_low = _subd_Low.FindChildGameObject("CrystalIcon");
        _totalPrice = _subd_Low.FindChildGameObject("txt_PriceTotal");
        _btnConfirm = _subd_Low.FindChildGameObject("btn_Confirm");

        AddButtonEvent();
    }

    override protected void onShow(object param = null, Type childView = null)
    {
        base.onShow(param, childView);
        // Sets the panel's local position to z = -30 each time it is shown.
        this.transform.localPosition = new Vector3(0, 0, -30);

        if (param != null)
        {
            _itemSellInfo = (ItemSell)param;

            LoadDescription();
            LoadSellInfor();
        }
        else
        {
            // Without item data, the panel destroys itself and shows an alert instead of opening.
            ViewManager.Ins.Destroy<BackpackSellPanel>();
            AlertBox.Show("没有此物品出售信息", (byte)54, (byte)54, (byte)54, (byte)255);
            Debug.LogError("没有此物品出售信息");
        }
    }

    protected override void EvenRegister()
    {
        Singleton<BackpackMgr>.Instance.OnSellGoodsRespondEvens += OnSellGoodsRespond;
        Singleton<EquipmentMgr>.Instance.SEquipRecycleHandler += OnSellEquipRespond;
    }

    protected override void EventRemove()
    {
        Singleton<BackpackMgr>.Instance.OnSellGoodsRespondEvens -= OnSellGoodsRespond;
        Singleton<EquipmentMgr>.Instance.SEquipRecycleHandler -= OnSellEquipRespond;
    }


    void AddButtonEvent()
    {
        UIEventListener.Get(_btnClose).onClick = OnClickClose;

        UIEventListener.Get(_btnMinus).onClick = btn =>
        {
            // Minus stops at 1: at 1 the count stays 1 and only the labels are refreshed.
            if (_realSellNum > 1)
            {
                _realSellNum--;
            }

            UpdateSellNum();
        };
        UIEventListener.Get(_btnAdd).onClick = btn =>
        {
            // Add stops at the owned count: with Count 5, pressing at 5 leaves it at 5.
            if (_realSellNum < _itemSellInfo.Count)
            {
                _realSellNum++;
            }

            UpdateSellNum();
        };
        UIEventListener.Get(_btnMax).onClick = btn =>
        {
            // Max jumps to the owned count; with Count 1 the count is already 1, so nothing
            // changes.
            if (_itemSellInfo.Count > 1)
            {
                _realSellNum = _itemSellInfo.Count;
            }

            UpdateSellNum();
        };

        UIEventListener.Get(_btnConfirm).onClick = btn =>
        {
            // An Id of zero means stackable goods sold by config id and amount. A nonzero Id is
            // one equipment instance that is recycled alone, so the chosen quantity is not sent.
            if (_itemSellInfo.Id == 0 /*物品非装备*/)
            {
                Singleton<BackpackMgr>.Instance.SellGood(_itemSellInfo.CfgId, _realSellNum);
            }
            else
            {
                List<long> idlist = new List<long>();
                idlist.Add(_itemSellInfo.Id);

                Singleton<EquipmentMgr>.Instance.Recycle(idlist);
            }
        };
    }

    void LoadDescription()
    {
        LoadGoodsElement(_itemIcon_des, _itemSellInfo);

        _desContent.GetComponent<UILabel>().text = _itemSellInfo.Desc;
    }

    void LoadSellInfor()
    {
        Common.ShowTextAsPinZhi(_goodsName.GetComponent<UILabel>(), _itemSellInfo.Name, _itemSellInfo.ItemQuality);
        _priceUnit.GetComponent<UILabel>().text = _itemSellInfo.PricePerUnit.ToString();

        // PriceType 0 leaves both currency icons as they are; any other value looks up the sprite
        // in MoneyIconCfg.
        if (_itemSellInfo.PriceType != 0)
        {
            _sellCrystalIcon_up.GetComponent<UISprite>().spriteName = CfgGenericity<MoneyIconCfg>.Get(_itemSellInfo.PriceType).MoneySpriteName;
            _sellCrystalIcon_low.GetComponent<UISprite>().spriteName = CfgGenericity<MoneyIconCfg>.Get(_itemSellInfo.PriceType).MoneySpriteName;
        }

        UpdateSellNum();

        _totalNum.GetComponent<UILabel>().text = "/" + _itemSellInfo.Count.ToString();
    }

    void UpdateSellNum()
    {
        _sellNum.GetComponent<UILabel>().text = _realSellNum.ToString();
        // The total is unit price times quantity; for example, 25 per unit with 4 selected shows
        // 100.
        _totalPrice.GetComponent<UILabel>().text = (_itemSellInfo.PricePerUnit * _realSellNum).ToString();
    }

    void OnClickClose(GameObject go)
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        // Unsubscribes from both sale responses before the view is destroyed.
        EventRemove();
        ViewManager.GetInstance().Destroy<BackpackSellPanel>();
    }

    void OnSellGoodsRespond(object arg)
    {
        SSellGood msg = (SSellGood)arg;
        // The reward text uses the amount from the response and the currency name looked up in
        // MoneyDescCfg by CurrencyType.
        string str = string.Format("您获得了{0}{1}", msg.Count, CfgGenericity<MoneyDescCfg>.Get(msg.CurrencyType).ChineseName);
        AlertBox.Show(str, true);
        ViewManager.Ins.Destroy<BackpackSellPanel>();
    }

    void OnSellEquipRespond(SEquipRecycle msg)
    {
        // Only a successful recycle closes the panel; on failure it stays open and shows an alert.
        if (msg.Result)
        {
            ViewManager.Ins.Destroy<BackpackSellPanel>();
        }
        else
        {
            AlertBox.Show("出售失败", (byte)54, (byte)54, (byte)54, (byte)255);
            Debug.LogError("Error:SEquipFenJie wrong!");
        }
    }


    void LoadGoodsElement(GameObject goodsElement, ItemSell mitem)
    {
        goodsElement.FindChildGameObject("Frame").GetComponent<UISprite>().spriteName = GetItemQualityFrame(mitem.ItemQuality);
        goodsElement.FindChildGameObject("GoodsIcon").GetComponent<UISprite>().spriteName = mitem.IconSpriteName;

        // Also fills the owned-count label in the detail pane, which is not a child of
        // goodsElement.
        _ownNum_des.GetComponent<UILabel>().text = mitem.Count.ToString();
    }
}
