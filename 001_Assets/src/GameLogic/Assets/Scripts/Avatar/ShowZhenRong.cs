/*
 * Fills one troop slot: Init stores the Troop, finds the child sprites and calls Show. Show looks
 * up the troop's CfgId in CardsCfg, takes the head sprite from HeroModelCfg through the card's
 * ModelId, picks the frame sprite by quality and the star sprite by star level.
 */
using UnityEngine;
using cfg;
using GameServer.Proto;
using Protocol = GameServer.Proto.Protocol;
using Assets.Scripts.UI;

namespace Assets.Scripts.Avatar
{
    public class ShowZhenRong : MonoBehaviour 
    {
        private Transform _transform;

        Protocol.Troop troop;

        private UISprite _wangJiangKuang;//武将框
        private UISprite _wuJiangHead;//武将头像

        private GameObject _mStarLevelObj; //星级

        /// <summary>
        /// Lets other code read back which troop this slot shows; it stays null until Init runs.
        /// </summary>
        public Protocol.Troop TroopInfo
        {
            get { return troop; }
        }

        private void FindObj()
        {
            _transform = transform;
            _wangJiangKuang = _transform.Find("WangJiangKuang").GetComponent<UISprite>();
            _wuJiangHead = _transform.Find("WuJiangHead").GetComponent<UISprite>();

            _mStarLevelObj = _transform.Find("WuJiangXingXing").gameObject;
        }

        public void Init(Protocol.Troop info)
        {
            troop = info;
            FindObj();

            Show();
        }

        private void Show()
        {
            _wuJiangHead.gameObject.SetActive(true);

            int modelId = CardsCfg.Get(troop.CfgId).ModelId;
            int qulity = CardsCfg.Get(troop.CfgId).Quality;

            // Frame sprite name is built from quality, for example Quality 3 gives "WuJiang3".
            string khengImg = "WuJiang" + qulity.ToString();

            _wuJiangHead.spriteName = CfgGenericity<HeroModelCfg>.Get(modelId).headSprite;
            _wangJiangKuang.spriteName = khengImg;

            _mStarLevelObj.SetActive(true);
            // Star sprite name is built from star level, for example StarLevel 5 gives "5Xing".
            string starStr = CardsCfg.Get(troop.CfgId).StarLevel.ToString() + "Xing";
            View.SetUISpriteName(_mStarLevelObj, starStr);
        }
    }
}
