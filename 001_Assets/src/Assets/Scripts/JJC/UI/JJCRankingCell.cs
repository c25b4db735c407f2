/*
 * Fills one ranking row from an SRankItem: position, name, points, attack and defence win rates as
 * percentages, and a HuiZhang count. The count is the table reward for the rank plus a bonus
 * derived from points. FillRankingSelf reuses FillRanking for the player's own row and shows an
 * off-list label for positions above 100. GetPlayerId and SetSelected let the list read back a
 * row's player and highlight it.
 */
using UnityEngine;
using GameServer.Proto.Protocol.JJC;
using Assets.Scripts.JJC;
using Assets.Scripts.UI;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;

namespace Assets.Scripts.JJC
{
	public class JJCRankingCell : MonoBehaviour
	{
		//超过此名次为榜外
		const int BangWaiPaiMing = 100;
		public GameObject DiTiao;
		public GameObject DiTiaoXuanZhong;
		public GameObject PaiMing;
		public GameObject XingMing;
		public GameObject JiFen;
		public GameObject JinGongShengLv;
		public GameObject FangShouShengLv;
		public GameObject JiangPai;
		public GameObject HuiZhang;
		public GameObject mGoBk1;
		public GameObject mGoBk2;
		private long _playerId;
		private string _atlasStr;

		void Awake ()
		{
			_atlasStr = Utils.GetString (StringsConst.ATLAS_TELVAREL_JI_CHANG);
			DiTiao = transform.Find ("DiTiao").gameObject;
			DiTiaoXuanZhong = transform.Find ("DiTiaoXuanZhong").gameObject;
			PaiMing = transform.Find ("txt_PaiMing").gameObject;
			XingMing = transform.Find ("txt_XingMing").gameObject;
			JiFen = transform.Find ("txt_JiFen").gameObject;
			JinGongShengLv = transform.Find ("txt_JinGongShengLv").gameObject;
			FangShouShengLv = transform.Find ("txt_FangShouShengLv").gameObject;
			JiangPai = transform.Find ("JiangPai").gameObject;
			JiangPai.SetActive (false);
			HuiZhang = transform.Find ("txt_HuiZhang").gameObject;
            // mGoBk1 refers to the same DiTiao object found above; useBk1 switches between it and
            // DiTiao2.
            mGoBk1 = transform.Find ("DiTiao").gameObject;
            mGoBk2 = transform.Find("DiTiao2").gameObject;
		}

		public void FillRanking (SRankItem rankItem,bool useBk1 = true)
		{
			_playerId = rankItem.Id;
			JiangPai.SetActive (false);
			if (rankItem.Position > 0 && rankItem.Position <= 3) {
				// Positions 1 to 3 get the sprites "JiangPai1" to "JiangPai3"; any other position
				// keeps the medal hidden and unchanged.
				View.SetUISpriteName (JiangPai, _atlasStr, "JiangPai" + rankItem.Position);
			}
			View.SetLabelText (PaiMing, rankItem.Position.ToString ());
			View.SetLabelText (XingMing, rankItem.Name);
			View.SetLabelText (JiFen, rankItem.Points.ToString ());
			// Rates are fractions shown with one decimal, e.g. 0.625 gives "62.5%".
			View.SetLabelText (JinGongShengLv, (rankItem.AttackWinRate * 100f).ToString ("0.0") + "%");
			View.SetLabelText (FangShouShengLv, (rankItem.DefendWinRate * 100f).ToString ("0.0") + "%");
			//添加回章
			int addLv = Mathf.RoundToInt((rankItem.Points - 1000) / 100f);
            // The total can be negative when points are under 1000 and the rank lies outside the
            // table, which gives 0 from the table.
            int add = GetRankHuiZhangReward(rankItem.Position) + addLv;

			View.SetLabelText (HuiZhang, add.ToString ());
            mGoBk1.SetActive(useBk1);
            mGoBk2.SetActive(!useBk1);
            DiTiaoXuanZhong.SetActive(false);
		}

		public void FillRankingSelf (SRankItem rankItem)
		{
			FillRanking (rankItem);
			//超出排名则显示未上榜
			if (rankItem.Position > BangWaiPaiMing) {
				// Only the position label changes; the rest of the row keeps what FillRanking
				// wrote.
				View.SetLabelText (PaiMing, Utils.GetString (StringsConst.TELVAREL_JI_CHANG_PAI_HANG_BANG_BANG_WAI));
			}
		}

		/// <summary>
		/// Needs at least one JjcRewardsCfg record, because the last one is read as the upper
		/// bound. Ranks past its EndIndex get 0. Otherwise the first record with StartIndex &lt;=
		/// rank &lt;= EndIndex gives EssentialReward + Amount, and no match gives 0.
		/// </summary>
		int GetRankHuiZhangReward(int rank)
		{
			int reward = 0;
			cfg.JjcRewardsCfg[] config = cfg.CfgGenericity<cfg.JjcRewardsCfg>.AllList.ToArray();

			//超出表格范围则不加回章
			var lastRec = config[config.Length - 1];
			// The check relies on the last record having the highest EndIndex; a gap between
			// ranges falls through to 0.
			if(lastRec != null && rank > lastRec.EndIndex)
			{
				GameDebug.Log("--->JJCRankingCell.GetRankHuiZhangReward.rank: " + rank);
				return reward;
			}

			foreach (var rec in config)
			{
				if (rank >= rec.StartIndex && rank <= rec.EndIndex)
				{
					reward = rec.EssentialReward + rec.Amount;
					break;
				}
			}
			return reward;
		}
		
		void Destroy ()
		{
		}

		/// <summary>
		/// Returns the id stored by the last FillRanking call.
		/// </summary>
		public long GetPlayerId(){
			return _playerId;
		}

		/// <summary>
		/// FillRanking clears this highlight, so it has to be set again after a refill.
		/// </summary>
		public void SetSelected(bool selected){
			DiTiaoXuanZhong.SetActive(selected);
		}
	}
}
