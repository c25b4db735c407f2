/*
 * Keeps one ArmyView3D per battle army, keyed by army id, and ticks them. Init loads the sphere
 * and obscale prefabs and subscribes to battle events. When the battlefield loads, renderers and
 * shared effects are set up, a view is built for every army in the battle, and all armies are
 * hidden. Tick then runs every view each frame. Release undoes all of this, including the cache of
 * models loaded from asset bundles.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.BattleView;
using UnityEngine;
using System.Collections.Generic;
using Apex.Steering;
using Assets.Scripts.Guide;
using Assets.Scripts.Render;
using Assets.Scripts.Setting;

namespace Assets.Scripts.BattleView
{
// 部队表现管理器
public class ArmyView3DMgr : Singleton<ArmyView3DMgr>
{
    /// <summary>
    /// Minimum gap of 1/15 s before _mLastTickTime moves forward.
    /// </summary>
    private const float TickDuration = 1.0f / 15;
    
	protected const string RootArmys = "Root_Armys";

	// 引用的主摄像机
	private Camera _mCamera;

	// 是否可以驱动
	private bool _mCanTick;

	// 部队id表现对象对应字典
	private Dictionary<long, ArmyView3D> _mDicArmy;

	// 战场上所有部队的模型部件资源
	private readonly Dictionary<string, GameObject> _mDicModel = new Dictionary<string, GameObject>();

	// 表现刷新频率,每次驱动的起始时间
	private float _mLastTickTime;

	// 暂停标志
	private bool _mPause;

    private GameObject _mSphere;

    private GameObject _mObscale;

    private GameObject _ground;

    public ArmyView3D GetArmyView3D(long id)
	{
		// Returns null for an unknown id.
		if (_mDicArmy.ContainsKey(id))
		{
			return _mDicArmy[id];
		}
		return null;
	}

	private void CreateArmys()
	{
		GameObject goRoot = Public.Utils.GetGameObject(RootArmys);

		_mDicArmy = new Dictionary<long, ArmyView3D>();

		SVector2 leftBottomPos = ArmyUtils.Instance.LeftBottomPos;

		List<Battle.BattleLogic.Army> all = Battle.Battle.Instance.GetAllArmiesAtBattle();

	    foreach (Battle.BattleLogic.Army army in all)
	    {
	        CreateArmy(army, leftBottomPos, goRoot);
	    }

		// Hero-model clearing runs once, after all views exist.
		SkinnedMeshOptimizer.Instance.ClearHeroModel();
	}

	private ArmyView3D CreateArmy(Battle.BattleLogic.Army army, SVector2 leftBottomPos, GameObject armyRoot)
	{
		ArmyView3D armyView3D = new ArmyView3D();
		armyView3D.Init(armyRoot, army, _mSphere, _mObscale);

        // A second view for the same id replaces the first in the map.
        _mDicArmy[army.Id] = armyView3D;

		// A zero-delta tick puts the model on its birth pose right away.
		armyView3D.TickRole(0);
		return armyView3D;
	}

	public void CreateBackupArmy(bool isAttacker, long heroId)
	{
		GameObject armyRoot = Public.Utils.GetGameObject(RootArmys);

		SVector2 leftBottomPos = ArmyUtils.Instance.LeftBottomPos;

		Battle.BattleLogic.Army hostArmy = Battle.Battle.Instance.GetArmy(heroId);

		ArmyView3D armyView3D = CreateArmy(hostArmy, leftBottomPos, armyRoot);

		// The hero gets a view first, then each army in its _soldierList gets its own.
		foreach (Battle.BattleLogic.Army item in hostArmy._soldierList)
		{
			ArmyView3D armySoliderView3D = CreateArmy(item, leftBottomPos, armyRoot);
		}
	}

	public void FightEnd()
	{
        List<Battle.BattleLogic.Army> all = Battle.Battle.Instance.GetAllArmiesAtBattle();
        foreach (Battle.BattleLogic.Army army in all)
        {
            army.StopMove();
        }
        // A garbage collection is forced after every army has stopped moving.
        System.GC.Collect();
		GameDebug.Log("-----armyView3DMgr.FightEnd---------" + Time.time);
	}


	public void Retreat(long id)
    {
        Battle.BattleLogic.Army army = Battle.Battle.Instance.GetArmy(id);
		ArmyView3D armyView = army.GetArmyView3D();
		// Status removal, the view's retreat and the retreat event happen only the first time; the
		// death sound plays on every call.
		if (armyView != null && !armyView.RetreatFlag)
		{
		    StatusEffectMgr.Instance.Remove(id);
			armyView.Retreat();
			if (BattleEvent.OnArmyRetreat != null) BattleEvent.OnArmyRetreat((int)id);
		}

        AudioMgr.Instance.PlayAudio1(army.CfgModel.SoundDie);
	}

    public bool CanBackupShowUp(int posId, bool attacker) 
    {
        SVector2 leftBottomPos = ArmyUtils.Instance.LeftBottomPos;
        float interval = ArmyUtils.Instance.ArmysInterval;
        SVector2 idx = PublicFunExt.GetIdxFromWorldCoordinates(posId, leftBottomPos, interval, interval);
        // Defender positions are mirrored through the origin: index (3, 4) gives (3, 0, 4) for an
        // attacker and (-3, 0, -4) for a defender.
        Vector3 pos = new Vector3(idx.x * (attacker ? 1 : -1), 0, idx.y * (attacker ? 1 : -1));

        float armyRadius = 6;//投放位置必须满足距离所有部队至少6米
        
        List<Battle.BattleLogic.Army> all = Battle.Battle.Instance.GetAllArmiesAtBattle();
        foreach (Battle.BattleLogic.Army army in all)
        {
            // The threshold only grows during the loop. It starts at 6 and becomes 1.5 times any
            // larger collision radius, so radius 5 gives 7.5; each army is compared with the
            // threshold reached so far.
            if (armyRadius < army.CollisionRadius * 1.5f)
                armyRadius = army.CollisionRadius * 1.5f;

            Vector3 v3 = (pos - army.GetPosition());
            if (v3.magnitude < armyRadius)
                return false;
        }

        return true;
    }

    public void SetAllArmyVisible(bool visible) 
    {
        List<Battle.BattleLogic.Army> all = Battle.Battle.Instance.GetAllArmiesAtBattle();

        foreach (Battle.BattleLogic.Army army in all)
        {
            army.SetActive(visible);
        }
    }

	private void OnBattleFieldLoaded()
	{
		ArrowRendererMgr.Instance.Init(200);
		ShadowRenderer.Instance.Init(150);
		BackupPositionRenderer.Instance.Init(1, ArmyUtils.Instance.MaxSize);
		ArmyView3D.InitStaticEffect();

		CreateArmys();
        
        SetAllArmyVisible(false);

        _mLastTickTime = Time.time;
		// Tick reads _mDicArmy only after this flag is set, once the views exist.
		_mCanTick = true;
	}

	private void OnStartTiming()
	{
		GuideEvent.Instance.BattleStart();
		// Resets the timestamp so the first interval counts from the start of timing.
		_mLastTickTime = Time.time;
	}

	public void Init()
	{
        _mSphere = UnityEngine.Resources.Load("Sphere") as GameObject;

        _mObscale = UnityEngine.Resources.Load("obscale") as GameObject;

        BattleEvent.OnBattleFieldLoaded += OnBattleFieldLoaded;
		BattleEvent.OnStartTiming += OnStartTiming;
	}

	public void Pause(bool pause)
	{
		_mPause = pause;
	}

	public void Release()
	{
		if (_ground)
		{
			_ground = null;
		}

		BattleEvent.OnBattleFieldLoaded -= OnBattleFieldLoaded;
		BattleEvent.OnStartTiming -= OnStartTiming;

		// Releases each view, clears the map and resets the flags, then drops shared effects and
		// destroys cached models immediately.
		if (_mDicArmy != null)
		{
			foreach (ArmyView3D pair in _mDicArmy.Values)
			{
				pair.Release();
			}
			_mDicArmy.Clear();
		}

        ShadowRenderer.Instance.Release();

		_mCanTick = false;
		_mLastTickTime = 0f;
		_mPause = false;
		ArmyView3D.ReleaseResource();
		ClearHeroModel();
	}


	private void ClearHeroModel()
	{
		foreach (KeyValuePair<string, GameObject> pair in _mDicModel)
		{
			Object.DestroyImmediate(pair.Value);
		}
		_mDicModel.Clear();
	}

	public void Tick()
	{
		if (_mCanTick)
		{
            ShadowRenderer.Instance.Tick();
            BackupPositionRenderer.Instance.Tick();
			// Every view ticks each frame with Time.deltaTime, paused or not; the pause flag only
			// affects _mLastTickTime.
			foreach (ArmyView3D armyView3D in _mDicArmy.Values)
			{
				armyView3D.TickRole(Time.deltaTime);
			}

			// While paused, the timestamp follows the clock; otherwise it jumps to now once at
			// least 1/15 s has passed.
			if (_mPause)
			{
				_mLastTickTime = Time.time;
			}
			else
			{
				float curTime = Time.time;
				float interval = curTime - _mLastTickTime;
                if (interval >= TickDuration)
				    _mLastTickTime = curTime;
			}
		}
	}
 
    public void AddModelRes(string resource, object obj, object context)
	{
		AssetBundle assetBundle = obj as AssetBundle;
		if (assetBundle != null)
		{
			// Only AssetBundle objects are used. The bundle's main asset is cloned, hidden and
			// cached under the resource name, replacing any earlier entry.
			GameObject go = Object.Instantiate(assetBundle.mainAsset as GameObject) as GameObject;
		    go.SetActive(false);
		    _mDicModel[resource] = go;
		}
	}

	public GameObject GetModelGameObject(string resource)
	{
		if (_mDicModel.ContainsKey(resource))
		{
			return _mDicModel[resource];
		}
		return null;
	}

	public void DestroyModels()
	{
		foreach (KeyValuePair<string, GameObject> pair in _mDicModel)
		{
			// Unlike ClearHeroModel, this uses the deferred Destroy.
			Object.Destroy(pair.Value);
		}
		_mDicModel.Clear();
	}

	public void DumpInfo()
	{
		string str = "----------------ArmyView3DMgr dump start-------------------\n";
        str += "----------------_mDicArmy-------------------\n";
        DumpDicArmy(_mDicArmy, ref str);
		str += "----------------ArmyView3DMgr  dump end-------------------\n";
		GameDebug.Log(str);
	}

    void DumpDicArmy(Dictionary<long, ArmyView3D> dicArmyView3D, ref string strInfo)
    {
        foreach (KeyValuePair<long, ArmyView3D> pair in dicArmyView3D)
        {
            pair.Value.DumpInfo(ref strInfo);
        }
    }

    void DumpListArmy(List<ArmyView3D> listArmyView3D, ref string strInfo)
    {
        foreach (ArmyView3D val in listArmyView3D)
        {
            val.DumpInfo(ref strInfo);
        }
    }
}
}
