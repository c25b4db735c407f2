/*
 * Renders one battle log entry as colored label text and, for a lost EJBT_ATTACK_SPECIFIED battle
 * not yet fought back, shows a fight-back button. FillBattleLog copies the SBattleLog fields into
 * private state, builds the text through GetZhanBao and then sets the button's visibility.
 * OnClickReAttack checks the challenge cost, stores a JJCBattleContext as BattleMgr's user data
 * with battle type JJC, and sends a CJjcOpponentIntro carrying this log's id through JjcMgr.
 */
using System.Collections.Generic;
using UnityEngine;
using GameServer.Proto.Protocol.JJC;
using GameServer.Proto.Protocol;
using Assets.Scripts;
using Assets.Scripts.JJC;
using Assets.Scripts.UI;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.BattleView;

/// <summary>
/// User data placed on BattleMgr's context before a JJC battle; when JjcBattleType is not set it
/// keeps the enum's default value.
/// </summary>
public class JJCBattleContext
{
	public long PlayerId;
	public GameServer.Proto.Commom.EnumJjcBattleType JjcBattleType;
}

public class JJCBattleLogCell : MonoBehaviour
{
	public GameObject BattleLog;
	public GameObject ReAttack;

	private string _logId;
	private long _playerId;
	private string _playerName;
	private int _points;
	private GameServer.Proto.Commom.EnumJjcBattleType _jjcBattleType;
	private bool _win;
	//反击是否完成
	private bool _fightBackCompleted;

	/// <summary>
	/// Color tags in the label markup used by UILabel; each colored segment built in GetZhanBao is
	/// closed with "[-]".
	/// </summary>
	const string NormalColor = "[ffffff]";
	const string NameColor = "[ffffff]";
	const string PointsColor = "[45B128FF]";

	//图集
	private string _atlas = string.Empty;


	/// <summary>
	/// Looks up children by name and overwrites any inspector assignment; if a child is missing,
	/// transform.Find returns null and .gameObject throws.
	/// </summary>
	void Awake()
	{
		_atlas = Utils.GetString (StringsConst.ATLAS_TELVAREL_JI_CHANG);
		BattleLog = transform.Find("txt_ShuoMing").gameObject;
		ReAttack = transform.Find("FaDongFanJi").gameObject;
	}

	public void FillBattleLog(SBattleLog battleLog)
	{
		_logId = battleLog.Id;
		_playerId = battleLog.OpponentId;
		_playerName = battleLog.Name;
		_points = battleLog.Points;
		// IsAttack carries the full battle type enum, not a flag, and it drives both the text and
		// the button.
		_jjcBattleType = battleLog.IsAttack;
		_win = battleLog.IsWin;
		_fightBackCompleted = battleLog.IsFightBackCompleted;
		
		View.SetLabelText(BattleLog, GetZhanBao());
		// Hidden first, so refilling the cell with a log that does not qualify leaves no button
		// from an earlier fill.
		ReAttack.SetActive (false);
		if(_jjcBattleType == GameServer.Proto.Commom.EnumJjcBattleType.EJBT_ATTACK_SPECIFIED && !_win && !_fightBackCompleted){
			ReAttack.SetActive (true);
			List<EventDelegate> onClickDels = new List<EventDelegate> ();
			onClickDels.Add(new EventDelegate(OnClickReAttack));
			PublicFunExt.AttachButtonAnimation(ReAttack, onClickDels);
			ReAttack.GetComponent<UIButton>().isEnabled = true;
			BoxCollider col = ReAttack.GetComponent<BoxCollider>();
			// Adds one unit to the collider's z size and keeps x and y as they are.
			col.size = new Vector3(col.size.x,col.size.y,col.size.z+1f);
		}
	}

	void OnClickReAttack(){
		if(Singleton<JjcMgr>.Instance.CheckTelvarelJiChangCost() == false){
			//提示挑战消耗不足
			AlertBox.Show(Utils.GetString(13099), 54, 54, 54, 255);
			return;
		}

		// A fight back targets the opponent from this log entry.
		JJCBattleContext battleContext = new JJCBattleContext()
		{
			JjcBattleType = GameServer.Proto.Commom.EnumJjcBattleType.EJBT_FIGHT_BACK,
			PlayerId = _playerId
		};
		
		// The context goes onto BattleMgr before the intro request is sent.
		Singleton<BattleMgr>.Instance.Context.UserData = battleContext;
		Singleton<BattleMgr>.Instance.Context.Type = BattleContext.BattleType.JJC;
		
		var intro = new CJjcOpponentIntro();
		// Only the fight-back path sets LogId; the challenge in JJCOppPlayerCell leaves it unset.
		intro.LogId = _logId;
		intro.BattleType = battleContext.JjcBattleType;
		intro.OpponentId = _playerId;
		
		Singleton<JjcMgr>.Instance.JjcOpponentIntro (intro);
	}

	void Destroy()
	{
	}
	
	/// <summary>
	/// Builds the log line as: point description, opponent name, win or loss text, then the point
	/// change. Example: EJBT_ATTACK_SMART, a win, 1200 points, gives string 13090 + name + 13084
	/// with green win text + "积分升至" in white followed by 1200 in green.
	/// </summary>
	string GetZhanBao()
	{
		//描述文字ID，-1表示为空
		int stringID = -1;
		//积分描述
		string pointDescription = Utils.GetString(13090);
		//成功/失败描述
		string beatDescription = string.Empty;
		//积分数值
		string pointStr = _points.ToString();
		//成功/失败字符
		string winStr = Utils.GetString(StringsConst.JJC_WIN);
		// Green for a win and red for a loss; these strings go into the formatted description as
		// its argument.
		winStr = "[33cd62]" + winStr + "[-]";
		//积分降低/增加
		bool bAdd = false;
		string failStr = Utils.GetString(StringsConst.JJC_FAIL);
		failStr = "[f0423c]" + failStr + "[-]";
		// Smart attack and fight back raise points on a win and leave them unchanged on a loss.
		// Specified attack and defence leave points unchanged on a win and lower them on a loss,
		// and they also drop the point description.
		switch(_jjcBattleType)
		{
		case GameServer.Proto.Commom.EnumJjcBattleType.EJBT_ATTACK_SMART:
			if (_win)
			{
				stringID = 13084;
				beatDescription = Utils.GetString(stringID, winStr);
				bAdd = true;
			}
			else
			{
				stringID = 13085;
				beatDescription = Utils.GetString(stringID, failStr);
				pointStr = string.Empty;
			}
			break;
			
		case GameServer.Proto.Commom.EnumJjcBattleType.EJBT_ATTACK_SPECIFIED:
			if(_win)
			{
				stringID = 13083;
				beatDescription = Utils.GetString(stringID, winStr);
				pointDescription = string.Empty;
				pointStr = string.Empty;
			}
			else
			{
				stringID = 13082;
				beatDescription = Utils.GetString(stringID, failStr);
				pointDescription = string.Empty;
			}
			break;
			
		case GameServer.Proto.Commom.EnumJjcBattleType.EJBT_FIGHT_BACK:
			if (_win)
			{
				stringID = 13088;
				beatDescription = Utils.GetString(stringID, winStr);
				bAdd = true;
			}
			else
			{
				stringID = 13089;
				beatDescription = Utils.GetString(stringID, failStr);
				pointStr = string.Empty;
			}
			break;
			
		case GameServer.Proto.Commom.EnumJjcBattleType.EJBT_DEFEND_SPECIFIED:
			if (_win)
			{
				stringID = 13087;
				beatDescription = Utils.GetString(stringID, winStr);
				pointDescription = string.Empty;
				pointStr = string.Empty;
			}
			else
			{
				stringID = 13086;
				beatDescription = Utils.GetString(stringID, failStr);
				pointDescription = string.Empty;
			}
			break;
			
		// An unknown type leaves beatDescription empty and keeps pointStr with bAdd false, so the
		// text reads as a drop to the current points.
		default:
			GameDebug.LogError("--->TelvarelJiChangPanel.GetZhanBao.battleType ERROR! battleType: " + _jjcBattleType);
			break;
		}

		//积分为空则显示积分不变
		string pointChangeDescription;
		// An empty pointStr means a case cleared it, for example a specified-attack win.
		if (pointStr == string.Empty)
		{
			pointChangeDescription = "[ffffff]积分不变[-]";
		}
		else if (bAdd)
		{
			pointChangeDescription = "[ffffff]积分升至[-]" + "[33cd62]" + pointStr + "[-]";
		}
		else
		{
			pointChangeDescription = "[ffffff]积分降至[-]" + "[f0423c]" + pointStr + "[-]";
		}

		// NameColor and NormalColor hold the same tag, so the name shows in the same white as the
		// surrounding text.
		return NormalColor
				+ pointDescription
				+ "[-]"
				+ NameColor
				+ _playerName
				+ "[-]"
				+ NormalColor
				+ beatDescription
				+ "[-]"
				+ pointChangeDescription;
	}
	
}
