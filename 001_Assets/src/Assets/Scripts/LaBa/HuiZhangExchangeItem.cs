using UnityEngine;
using Assets.Scripts.UI;
using cfg;
using Object = UnityEngine.Object;
using SGameRequest = GameServer.Proto.Request;
using SGameResponse = GameServer.Proto.Response;


namespace Assets.Scripts.JJC
{
    public class HuiZhangExchangeItem : MonoBehaviour
    {
        private const string KuangAtlas = "KuangAtlas";
        private const string StarAtlas = "TelvarelJiChangAtlas";

        HuiZhangGoodsType _mType;
        int _mCfgId;
        bool _mIsSelected;

        GameObject _mKuang;
        GameObject _mItem;
        GameObject _mStar;
        UILabel _mName;
        GameObject _mSelectObj;

        Transform _mTrans;
        
        void Awake()
        {
            _mTrans = transform;
            FindObjs();
        }

        void Start()
        {

        }

        void Update()
        {

        }

        void FindObjs()
        {
            _mKuang = _mTrans.FindChild("Kuang").gameObject;
            _mItem = _mTrans.FindChild("Item").gameObject;
            _mStar = _mTrans.FindChild("Star").gameObject;
            _mName = _mTrans.FindChild("Name").GetComponent<UILabel>();
            _mSelectObj = _mTrans.FindChild("Select").gameObject;
        }

        public void Init(HuiZhangGoodsType type, int cfgId)
        {
            _mType = type;
            _mCfgId = cfgId;
            FillItem();
        }

        void FillItem()
        {
            string kuangAtlas = string.Empty;
            string itemAtlas = string.Empty;
            string itemSprite = string.Empty;
            string itemName = string.Empty;
            bool showStar = false;
            string starName = string.Empty;
            int quality = 1;

            switch (_mType)
            {
                case HuiZhangGoodsType.HUIZHANG_CARD:
                    cfg.CardCfg jiangKaCfg = CardsCfg.Get(_mCfgId);
                    quality = jiangKaCfg.Quality;
                    kuangAtlas = "WuJiang" +  // 武将框(根据品质)
                        quality.ToString();


                    cfg.HeroModelCfg modelCfg = CfgGenericity<HeroModelCfg>.Get(jiangKaCfg.ModelId);
                    itemAtlas = modelCfg.headAtlas;// 武将头像
                    itemSprite = modelCfg.headSprite; // 武将头像
                     
                    itemName = jiangKaCfg.Name;

                    showStar = true;
                    starName = jiangKaCfg.StarLevel.ToString() + "Xing";
         
                    break;
                case HuiZhangGoodsType.HUIZHANG_EQUIPMENT:
                    EquipmentCfg zhuangbeiCfg = CfgGenericity<EquipmentCfg>.Get(_mCfgId);
                    quality = zhuangbeiCfg.Quality;
                    kuangAtlas = "ZhuangBei" +  // 装备框
                        quality.ToString();

                    itemAtlas = zhuangbeiCfg.Icon;
                    itemSprite = zhuangbeiCfg.IconName;
                    itemName = zhuangbeiCfg.Name;
                    showStar = false;

                    break;
                case HuiZhangGoodsType.HUIZHANG_TOKEN:
                    break;
                default:
                    GameDebug.LogError("--->HuiZhangExchangeItem.FillItem.HuiZhangGoodsType ERROR! type: " + _mType);
                    return;
            }

            ShowKuang(kuangAtlas);
            ShowItem(itemAtlas, itemSprite);
            ShowStar(showStar, starName);
            ShowName(itemName, quality);
            
            SetSelect(false);
        }

        void ShowKuang(string kuangName)
        {
            View.SetUISpriteName(_mKuang, KuangAtlas, kuangName, false, false);
        }

        void ShowItem(string itemAtlas, string itemSprite)
        {
            View.SetUISpriteName(_mItem, itemAtlas, itemSprite, false, false);            
        }

        void ShowStar(bool show, string star)
        {
            _mStar.SetActive(show);
            if (!show)
            {
                return;
            }
            View.SetUISpriteName(_mStar, StarAtlas, star, false, false);
        }

        void ShowName(string nameStr, int quality)
        {
            Common.ShowTextAsPinZhi(_mName, nameStr, quality);
        }

        void ShowSelect()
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

        public void SetSelect(bool isSelected)
        {
            _mIsSelected = isSelected;
            ShowSelect();
        }
    }

}
