/*
 * A clickable cell that lists one way to obtain an item. One of three Init methods sets a stage
 * id, a shop type or the munition-shop flag, and writes the label. Awake wires the click to
 * OnClickCell, which checks the munition flag first, then the common shop type, then the stage id,
 * and opens the matching panel.
 */
using UnityEngine;
using Assets.Scripts.UI;
using Assets.Scripts.Chapter;
using GameServer.Proto.Public;
using cfg;

namespace Assets.Scripts.Card
{
    /// <summary>
    /// 获取途径单元格：关卡、普通商店、军需商店，点击前往
    /// </summary>
    public class GetPathCell : MonoBehaviour
    {
        private int _mStageId;
        /// <summary>
        /// eNull means no common shop, just as a stage id of 0 means no stage.
        /// </summary>
        private EnumShopType _mShopType = EnumShopType.eNull;
        private bool _mIsMunitionShop;

        void Awake()
        {
            UIEventListener.Get(gameObject).onClick = OnClickCell;
        }

        //关卡
        public void Init(int stageId)
        {
            _mStageId = stageId;
            var stage = CfgGenericity<StageCfg>.Get(stageId);
            View.SetLabelText(transform.Find("Name").gameObject, stage != null ? stage.name : stageId.ToString());
        }

        //普通商店
        public void InitCommonShop(EnumShopType shopType)
        {
            _mShopType = shopType;
            View.SetLabelText(transform.Find("Name").gameObject, "商店");
        }

        //军需商店
        public void InitMunitionShop(int shopId)
        {
            _mIsMunitionShop = true;
            View.SetLabelText(transform.Find("Name").gameObject, "军需商店");
        }

        private void OnClickCell(GameObject go)
        {
            if (_mIsMunitionShop)
            {
                // Both shop panels open at LAYER_WAITTING, while the stage panel passes -1 to keep
                // its prefab depth.
                ViewManager.Ins.ShowView<UIShopMilitary>(View.LAYER_WAITTING, new UIShopMilitary.InParam { fromWhich = FromWhichPanel.None });
            }
            else if (_mShopType != EnumShopType.eNull)
            {
                ViewManager.Ins.ShowView<UIShop>(View.LAYER_WAITTING, new UIShop.InParam { fromWhich = FromWhichPanel.None, shopType = _mShopType });
            }
            else if (_mStageId != 0)
            {
                var stage = CfgGenericity<StageCfg>.Get(_mStageId);
                // A stage id with no config opens nothing.
                if (stage == null)
                    return;
                // The stage panel is opened on the stage's chapter, not on the stage itself.
                ViewManager.Ins.ShowView<GuanQiaJieMianPanel>(-1, new GuanQiaJieMianPanel.InParam { fromWhich = FromWhichPanel.None, chapterId = stage.chapterId });
            }
        }
    }
}
