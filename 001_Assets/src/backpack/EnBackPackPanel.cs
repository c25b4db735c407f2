/*
 * Defines the backpack tab numbers and the material tab. The material tab reuses the goods tab's
 * list and detail window but reads catalog 4 and reloads its list on every show. It adds a make
 * button that turns a material into the equipment named in its goods config. The make response
 * reloads the list, reopens or closes the detail window depending on whether any of the material
 * is left, and shows the compose popup.
 */
using System;
using UnityEngine;
using Assets.Scripts.Equipment;
using Assets.Scripts.Chapter;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using GameServer.Proto.Protocol;
using cfg;

namespace Assets.Scripts.Backpack
{
    //背包页签，值即边框按钮序号
    public enum EnBackPackPanel
    {
        BackpackGoods = 0,
        BackpackDNA = 1,
        BackpackEquip = 2,
        BackpackMaterial = 3,
    }

    //材料页签（装备合成材料），由 BackpackElement 挂接；列表、详情同道具页签
    public class BackpackMaterialPanel : BackpackGoodsPanel
    {
        private GameObject _btnMake;
        protected override int TabId { get { return 4; } }//目录4是材料

        protected override void Awake()
        {
            base.Awake();
            _btnMake = _detailWin.FindChildGameObject("btn_Make");
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            //每次打开重新读取材料
            _goodsList.Clear();
            LoadGoodsCatalogList();
            ShowGoodsCatalog();
            base.onShow(param, childView);
        }

        protected override void EvenRegister()
        {
            base.EvenRegister();
            // This subscription is paired with the removal in EventRemove.
            EquipmentMgr.Instance.OnSPieceMake += OnSPieceMake;
        }

        protected override void EventRemove()
        {
            base.EventRemove();
            EquipmentMgr.Instance.OnSPieceMake -= OnSPieceMake;
        }

        protected override void LoadGoodsElement(GameObject goodsElement, ItemBase mitem, bool isReName2Id = true)
        {
            base.LoadGoodsElement(goodsElement, mitem, isReName2Id);
            if (isReName2Id)
            {
                goodsElement.GetComponent<BackpackElement>().ElementItem = mitem;
            }
        }

        protected override void ShowDetailWin(int cfgId)
        {
            base.ShowDetailWin(cfgId);
            // Materials have no use action, so the use button inherited from the goods tab is
            // hidden.
            _btnUseOnce.SetActive(false);
            //未拥有该装备时可合成（同 Common.IsEquipmentCanCompose），材料不足则按钮置灰
            EquipmentCfg equipCfg = CfgGenericity<EquipmentCfg>.Get(CfgGenericity<GoodsCfg>.Get(cfgId).lstSynthetic[1]);
            _btnMake.SetActive(equipCfg != null && EquipmentMgr.Instance.GetEquipByCfgId(equipCfg.CfgId) == null);
            // Returning here also guarantees that equipCfg is non-null below.
            if (!_btnMake.activeSelf)
            {
                return;
            }
            // Items[cfgId] must hold this material. Example: holding 30 with AdvanceGoodCount 50
            // greys the button, while 50 or more enables it.
            Common.EnableButton(BackpackMgr.Instance.Items[cfgId].Count >= equipCfg.AdvanceGoodCount, _btnMake.GetComponent<UISprite>(),
                _btnMake.FindChildGameObject("txt_Make").GetComponent<UILabel>(), _btnMake.GetComponent<BoxCollider>());
            UIEventListener.Get(_btnMake).onClick = (btn) =>
                {
                    EquipmentMgr.Instance.ZhuangBeiHeCheng(cfgId, equipCfg.CfgId);
                };
        }

        //合成后响应
        private void OnSPieceMake(SPieceMake msg)
        {
            if (!msg.IsSuccess)
            {
                MsgAlert.AlertBox.Show(Utils.GetString(StringsConst.WU_QI_SUI_PIAN_HE_CHENG_FAIL), 54, 54, 54, 255);
                return;
            }
            _goodsList.Clear();
            LoadGoodsCatalogList();
            ShowGoodsCatalog();
            // If making used up the material, its entry is gone, so the detail window closes
            // instead of showing a missing item.
            if (BackpackMgr.Instance.Items.ContainsKey(msg.Id))
            {
                ShowDetailWin(msg.Id);
            }
            else
            {
                _detailWin.SetActive(false);
            }
            HeChengHuoDeKuang.Show(new SuiPianHeChengContext { CfgId = EquipmentMgr.Instance[msg.EquipId].CfgId });
        }
    }
}
