/*
 * Draws one grid cell for a config entry under a given quality tab: a frame sprite for the
 * quality, the entry's icon and name, an owned/needed piece count coloured by whether it is
 * enough, and a selection marker. Init needs the children that Awake finds, and each Init redraws
 * everything and clears the selection.
 */
using cfg;

namespace Assets.Scripts.Chapter
{
    using Resource;
    using Equipment;
    using UI;
    using UnityEngine;

    public class ZhuanShuWuQiItem : MonoBehaviour
    {
        private const string KuangAtlas = "KuangAtlas";

        private ZhuanShuWuQiHeCheng.PinZhiEnum _mPinZhi;
        private int _mCfgId;
        private bool _mIsSelected;

        private GameObject _mKuang; // 边框
        private GameObject _mItem; // 道具
        private UILabel _mName; // 道具名称
        private UILabel _mCount;
        private GameObject _mSelectObj;
        private Transform _mTrans;

        private void Awake()
        {
            _mTrans = transform;
            FindObjs();
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void FindObjs()
        {
            _mKuang = _mTrans.FindChild("Kuang").gameObject;
            _mItem = _mTrans.FindChild("Item").gameObject;
            _mCount = _mTrans.FindChild("Count").gameObject.GetComponent<UILabel>();
            _mName = _mTrans.FindChild("Name").GetComponent<UILabel>();
            _mSelectObj = _mTrans.FindChild("Select").gameObject;
        }

        /// <summary>
        /// The list view calls this right after creating the item; calling it again redraws the
        /// item for another quality.
        /// </summary>
        public void Init(ZhuanShuWuQiHeCheng.PinZhiEnum pinZhi, int cfgId)
        {
            _mPinZhi = pinZhi;
            _mCfgId = cfgId;
            FillItem();
        }

        private void FillItem()
        {
            string kuangName = string.Empty;
            string itemAtlas = string.Empty;
            string itemSprite = string.Empty;
            string countStr = string.Empty;
            string nameStr = string.Empty;
            int pinZhi = 2;

            bool enough = false;

            EquipPieceCfg equipPieceCfg = CfgGenericity<EquipPieceCfg>.Get(_mCfgId);
            // Frame and name quality is the tab value plus 2: LanSe (1) gives ZhuangBei3 and
            // quality 3, and ZuanShi (5) gives ZhuangBei7 and quality 7.
            pinZhi += (int) _mPinZhi;
            kuangName = ("ZhuangBei" + pinZhi);
            itemAtlas = equipPieceCfg.Icon;
            itemSprite = equipPieceCfg.IconName;
            nameStr = equipPieceCfg.Name;
            countStr = GetEquipPieceNumStr();
            enough = EquipmentMgr.Instance.CheckSuiPianIsEnough(_mCfgId, (int) _mPinZhi);

            ShowKuang(kuangName);
            ShowItem(itemAtlas, itemSprite);
            ShowCount(countStr, enough);
            ShowName(nameStr, pinZhi);
            // Each fill starts unselected; the list view highlights its selected item afterwards.
            SetSelect(false);
        }

        /// <summary>
        /// Builds the owned/needed text; for example, 3 owned pieces against a NeedNum of 10 for
        /// this tab gives 3/10. The tab value minus one picks the Consumptions entry.
        /// </summary>
        private string GetEquipPieceNumStr()
        {
            int equipPieceNum = 0;
            EquipPieceCfg equipPieceCfg = CfgGenericity<EquipPieceCfg>.Get(_mCfgId);
            PieceConsumption pieceConsumption = equipPieceCfg.Consumptions[(int) _mPinZhi - 1];
            var pieces = Singleton<EquipmentMgr>.Instance.EquipPieces;
            equipPieceNum = pieces[_mCfgId];
            return equipPieceNum + "/" + pieceConsumption.NeedNum;
        }

        private void ShowKuang(string kuangName)
        {
            View.SetUISpriteName(_mKuang, KuangAtlas, kuangName);
        }

        private void ShowItem(string itemAtlas, string itemSprite)
        {
            View.SetUISpriteName(_mItem, itemAtlas, itemSprite, false, false);
        }

        /// <summary>
        /// Red by default, green when EquipmentMgr reports enough pieces for this tab.
        /// </summary>
        private void ShowCount(string countStr, bool enough)
        {
            _mCount.text = countStr;
            _mCount.color = Color.red;
            if (enough)
            {
                _mCount.color = Color.green;
            }
        }

        private void ShowName(string nameStr, int quality)
        {
            Common.ShowTextAsPinZhi(_mName, nameStr, quality);
        }

        private void ShowSelect()
        {
            if (_mIsSelected)
            {
                _mSelectObj.SetActive(true);
            }
            else
            {
                _mSelectObj.SetActive(false);
            }
        }

        /// <summary>
        /// Stores the flag and sets the Select child to match.
        /// </summary>
        public void SetSelect(bool isSelected)
        {
            _mIsSelected = isSelected;
            ShowSelect();
        }
    }
}
