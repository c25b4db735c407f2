/*
 * Builds and shows a currency tooltip. HuoBiInfo packs a caller transform, currency type and
 * amount from a loose argument array. HuoBiTips, a TipBase, fills its icon and labels from that
 * info and the matching MoneyDescCfg entry. Positioning and click-to-close come from TipBase,
 * which calls InitInfo and GetCaller when the tip is shown.
 */
using System;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;

namespace Assets.Scripts.Tips
{
    public class HuoBiInfo : TipInfoBase
    {
        public RolePropertysType Type { get; set; }
        public UnityEngine.Transform Caller { get; set; }
        public int Amount { get; set; }

        /// <summary>
        /// Only Money rewards produce info; other types return null. Expected arguments are
        /// paras[0] the caller Transform, paras[1] a boxed int currency type and paras[2] a boxed
        /// int amount. Fewer than three arguments throw IndexOutOfRangeException, and a non-int in
        /// slot 1 or 2 throws InvalidCastException.
        /// </summary>
        public override TipInfoBase MakeInfo(EnumRewardType type, params object[] paras)
        {
            if (type != EnumRewardType.Money)
                return null;
            HuoBiInfo info = new HuoBiInfo
            {
                Caller = paras[0] as UnityEngine.Transform,
                Amount = (int)paras[2],
                Type = (RolePropertysType)(int)paras[1]
            };
            return info;
        }
    }

    public class HuoBiTips : TipBase
    {
        private UnityEngine.GameObject _icon;
        private UnityEngine.GameObject _lableType;
        private UnityEngine.GameObject _labelAmount;
        private UnityEngine.GameObject _labelDesc;

        void Find()
        {
            _icon = transform.FindChild("IconObj/Icon").gameObject;
            _lableType = transform.FindChild("LabelTypeName").gameObject;
            _labelAmount = transform.FindChild("LabelAmountValue").gameObject;
            _labelDesc = transform.FindChild("Desc").gameObject;
        }

        protected override void InitInfo(TipInfoBase infoBase)
        {
            HuoBiInfo info = (HuoBiInfo) infoBase;
            // Takes the first config entry whose Type matches. If there is none, InitInfo returns
            // and the widgets keep their prefab content.
            MoneyDescCfg moneyCfg = cfg.CfgGenericity<MoneyDescCfg>.GetAllList().FirstOrDefault(s => s.Type == info.Type);
            if (moneyCfg == null)
                return;
            string name = Utils.GetMoneySpriteName(info.Type);
            Utils.SetSprite(_icon.GetComponent<UISprite>(), "HuoBi", name);
            _lableType.GetComponent<UILabel>().text = moneyCfg.ChineseName;
            // Formatted with the invariant culture, e.g. 1500 shows as "1500".
            _labelAmount.GetComponent<UILabel>().text = info.Amount.ToString(CultureInfo.InvariantCulture);
            _labelDesc.GetComponent<UILabel>().text = moneyCfg.Desc;
        }

        protected override UnityEngine.Transform GetCaller(TipInfoBase infoBase)
        {
            HuoBiInfo info = (HuoBiInfo)infoBase;
            return info.Caller;
        }

        protected override void Awake()
        {
            // Children are cached before base.Awake runs.
            Find();
            ViewManager.Ins.addView(this);
            base.Awake();
        }
    }
}
