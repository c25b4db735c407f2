/*
 * Displays a hero head icon whose parts are all set from plain values. Init sets the frame, the
 * portrait, the star sprite and the JiBan object in turn. Awake must have run first, because it
 * resolves the JiBan, WuJiangHead and WuJiangXingXing children and the frame UISprite on this
 * object.
 */
using cfg;
using GameServer.Proto.Public;
using UnityEngine;

namespace Assets.Scripts.Card
{
    public class ShowHeroHeadJiBan : MonoBehaviour
    {
        #region 常量

        private const string MKuangName = "WuJiang";

        #endregion 常量

        #region 成员变量

        private Transform _mHeadTrans;
        private UISprite _mKuangSprite;
        private UISprite _mHeadSprite;
        private UISprite _mStarLevelSprite;
        private GameObject _mJiBanObj;

        #endregion 成员变量

        #region Unity回调

        private void Awake()
        {
            _mHeadTrans = transform;
            FindObjs();
        }


        #endregion Unity回调

        #region 私有方法

        private void FindObjs()
        {
            _mJiBanObj = _mHeadTrans.Find("JiBan").gameObject;

            _mKuangSprite = _mHeadTrans.GetComponent<UISprite>();
            _mHeadSprite = _mHeadTrans.Find("WuJiangHead").GetComponent<UISprite>();

            _mStarLevelSprite = _mHeadTrans.Find("WuJiangXingXing").GetComponent<UISprite>();
        }



        #endregion 私有方法

        #region 功能方法

        public void Init(int quality, string headName, int starLevel, bool isJiBan)
        {
            ShowKuang(quality);
            ShowIcon(headName);
            ShowStarLevel(starLevel);
            ShowJiBan(isJiBan);
        }

        private void ShowJiBan(bool isJiBan)
        {
            // The JiBan child is shown only when isJiBan is true.
            _mJiBanObj.SetActive(isJiBan);
        }

        private void ShowIcon(string headName)
        {
            _mHeadSprite.spriteName = headName;
        }

        private void ShowStarLevel(int starLevel)
        {

            // Star sprite names are the level followed by Xing, so level 5 gives 5Xing.
            _mStarLevelSprite.spriteName = starLevel.ToString() + "Xing";
        }

        private void ShowKuang(int quality)
        {


            // Frame sprite names are WuJiang followed by the quality, so quality 3 gives WuJiang3.
            string kuangSpriteName = MKuangName + quality.ToString();

            _mKuangSprite.spriteName = kuangSpriteName;
        }

        #endregion 功能方法
    }
}
