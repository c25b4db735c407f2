/*
 * Shows one player's entry in the star ranking: rank or medal, star count, level, VIP level, name,
 * avatar, frame and gender icon. Awake looks up the child widgets once and hides the medal, rank
 * text and both gender icons, so FillRanking must run after Awake. Each call to FillRanking
 * overwrites every widget from an SCommonRankItem and keeps the user id for GetPlayerId.
 */
using Assets.Scripts.Avatar;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol.Rank;
using UnityEngine;

namespace Assets.Scripts.Chapter
{
    public class StarRankingCell : MonoBehaviour
    {
        public GameObject Root;
        public GameObject JiangPai;
        public GameObject Rank;
        public GameObject StarNum;
        public GameObject HeadFrame;
        public GameObject Head;
        public GameObject Level;
        public GameObject VipLevel;
        public GameObject Name; 
        public GameObject GenderMale;
        public GameObject GenderFemale;
        /// <summary>
        /// Set by FillRanking and returned by GetPlayerId; it stays 0 until the first fill.
        /// </summary>
        private long _playerId;
        private void Awake()
        {
            Root = gameObject;
            Name = Root.transform.Find("txt_playerName").gameObject;
            VipLevel = Root.transform.Find("txt_VIP").gameObject;
            StarNum = Root.transform.Find("XXSL/txt_XXShuLiang").gameObject;
            HeadFrame = Root.transform.Find("HeadIcon/Frame").gameObject;
            Head = Root.transform.Find("HeadIcon/Icon").gameObject;
            Level = Root.transform.Find("HeadIcon/txt_DengJi").gameObject;
            GenderMale = Root.transform.Find("HeadIcon/XingBie/XingBieNanIcon").gameObject;
            GenderFemale = Root.transform.Find("HeadIcon/XingBie/XingBieNvIcon").gameObject;
            GenderMale.SetActive(false);
            GenderFemale.SetActive(false);
            JiangPai = Root.transform.Find("MingCiIcon").gameObject;
            JiangPai.SetActive(false);
            Rank = Root.transform.Find("txt_MingCi").gameObject;
            Rank.SetActive(false);
        }

        public void FillRanking(SCommonRankItem rankItem)
        {
            _playerId = rankItem.UserId;
            JiangPai.SetActive(false);

            // Ranks 1 to 3 hide the number text and show a medal sprite named JiangPai plus the
            // rank, such as JiangPai2 for rank 2; every other rank, including 0 or negative
            // values, shows the number instead.
            if (rankItem.RankIdx > 0 && rankItem.RankIdx <= 3)
            {
                Rank.SetActive(false);
                JiangPai.SetActive(true);
                View.SetUISpriteName(JiangPai, "TelvarelJiChangAtlas", "JiangPai" + rankItem.RankIdx, false, false);
            }
            else
            {
                Rank.SetActive(true);
            }

            // The number is written even when its label is hidden, so it is already current if a
            // later fill shows the label.
            View.SetLabelText(Rank, rankItem.RankIdx.ToString());
            View.SetLabelText(StarNum, rankItem.RankValue.ToString());
            View.SetLabelText(Level, rankItem.Lv.ToString());
            // Negative VIP levels display as 0; this writes back into the passed rankItem.
            if (rankItem.VipLv <= 0)rankItem.VipLv = 0;

            View.SetLabelText(VipLevel, rankItem.VipLv.ToString());
            View.SetLabelText(Name, rankItem.NickName);
            
            string headAtlasName = string.Empty;
            string headSpriteName = string.Empty;
            string headFrameAtlasName = string.Empty;
            string headFrameSpriteName = string.Empty;
            
            // Head and frame are both looked up from the same HeadCfgId; the empty strings are
            // only starting values for the ref outputs.
            Singleton<AvatarMgr>.Instance.GetAvatarAtlasAndSprite(rankItem.HeadCfgId, ref headAtlasName, ref headSpriteName);
            Singleton<AvatarMgr>.Instance.GetAvatarFrameAtlasAndSprite(rankItem.HeadCfgId, ref headFrameAtlasName, ref headFrameSpriteName);
            
            View.SetUISpriteName(HeadFrame, headFrameAtlasName, headFrameSpriteName, false, false);
            View.SetUISpriteName(Head, headAtlasName, headSpriteName, false, false);

            // Sex true shows the male icon and false the female one, so exactly one gender icon is
            // visible after a fill.
            if (rankItem.Sex)
            {
                GenderMale.SetActive(true);
                GenderFemale.SetActive(false);
            }
            else
            {
                GenderMale.SetActive(false);
                GenderFemale.SetActive(true);
            }
            
            // Plain assignment replaces any earlier handler, so refilling the same cell does not
            // stack click callbacks.
            UIEventListener.Get(Head).onClick = OnClickHead;
           
        }
        private void OnClickHead(GameObject go)
        {
            // Only logs the clicked object's name and the stored player id.
            GameDebug.LogError("--->StarRankingCell.OnClickHead.name: " + go.name + ",playerId: " + _playerId);
        }


        private void Destroy()
        {
            UIEventListener.Get(Head).onClick = null;
        }

        public long GetPlayerId()
        {
            return _playerId;
        }
    }
}
