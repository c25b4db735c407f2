/*
 * Renders one battle army in 3D and steers its movement through an Apex UnitFacade. Init builds a
 * hierarchy under the given root: a named army object holding a ColliderRoot copy of the sphere
 * prefab, which carries the colliders and the navigation unit, and an inactive _obscale copy. The
 * visible model (MGeneral) is built from config and copies ColliderRoot's pose on every tick.
 * While moving, ColliderRoot is active and steered by the unit; after StopMove it is switched off
 * and _obscale is placed on the grid cell where the army stopped. MoveTo only records a target,
 * and TickRole sends it a few ticks later. Shared effect prefabs live in static fields, so
 * InitStaticEffect must run before any Init.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.BattleView;
using UnityEngine;
using GameServer.Proto.Public;
using cfg;
using Apex.Units;
using Apex.WorldGeometry;
using Assets.Scripts.Audio;
using Assets.Scripts.Guide;
using Assets.Scripts.Render;
using Assets.Scripts.Setting;
using UnityEngine.SocialPlatforms;
using Random = UnityEngine.Random;

namespace Assets.Scripts.BattleView {
	public class ArmyView3D {

        protected const float MinSqrDistance = 1;
        /// <summary>
        /// Number of TickRole calls between MoveTo and the actual move order.
        /// </summary>
        protected const int MinIntervalToMove = 5;

		/// <summary>
		/// Countdown set by MoveTo and decremented once per TickRole. The move fires only on the
		/// tick it reaches exactly zero; afterwards it keeps going negative, so nothing fires again
		/// until the next MoveTo.
		/// </summary>
		private int _mIntervalToMove;

		/// <summary>
		/// Pending target, already adjusted by CalcRealMoveTargetPos; reset to zero once the move
		/// is sent.
		/// </summary>
		private Vector3 _mMoveTarget;

		protected ArmyUtils.ARMY_DATA MArmyData;

		protected EmptyComponent MEmptyComponent;

		protected Base3DModel MGeneral;

		protected List<Base3DModel> MListRole;

		protected List<Base3DModel> MListDeadSoldier;

		protected List<Base3DModel> MListSoldier;

		protected int MSoldierMaxCount;

		protected bool MPause;
		static readonly Vector3 DefaultEffectPosition = new Vector3(0, 0.02f, 0);

		/// <summary>
		/// Select, HpEffect and Backup each hold one shared scene instance. SkillTargetEffect and
		/// BirthEffect hold the loaded prefab, which each army copies.
		/// </summary>
		protected static GameObject SBackup;

		protected static GameObject SSelect;

		protected static GameObject SSkillTargetEffect;

		protected static GameObject SBirthEffect;

		protected static GameObject SHpEffect;

		/// <summary>
		/// Length of the birth effect, measured once in InitStaticEffect.
		/// </summary>
		public static float SBirthEffectsDuration;

		private GameObject _birth;

		private GameObject _mSkillTargetEffect;

		public GameObject ArmyIdGameObject;

		private GameObject _moveEffect;

		private GameObject _retreatEffect;

	    /// <summary>
	    /// Copy of the sphere prefab that holds the colliders, the Apex unit and the steering
	    /// monitor; its transform is the army's working position and rotation.
	    /// </summary>
	    public GameObject ColliderRoot { get; private set; }

		private GameObject _obscale;

        private UnitFacade _unit;

		public Public.Utils.LongVectorDelegate OnArmyPositionChanged;

		public WuJianModel WuJianModel { get { return MGeneral as WuJianModel; } }

		private Battle.BattleLogic.Army _army;

		public Vector3 Position { get { return ColliderRoot.transform.position; } }

	    public Transform Transform { get { return ColliderRoot.transform; } }

		/// <summary>
		/// 技能表现用
		/// </summary>
		public void PositionUpdateEvent()
		{
			// Runs from TickNavMove, so listeners get the army id and ColliderRoot position on
			// every live tick and after every teleport or turn.
			if (OnArmyPositionChanged != null) OnArmyPositionChanged(_army.Id, Position);
		}

	    public bool RetreatFlag { get; protected set; }

		public void UpdateMoveSpeed(float speed)
		{
			_unit.SetPreferredSpeed(speed);
		}

		public void AttachMoveEffect(GameObject moveEffect)
		{
			// Only the first effect is attached, and later calls do nothing while one exists. The
			// copy is parented to the model so it moves with it.
			if (moveEffect != null && _moveEffect == null)
			{
				_moveEffect = Object.Instantiate(moveEffect) as GameObject;
				_moveEffect.name = moveEffect.name;
				_moveEffect.transform.parent = MGeneral.Transform;
				_moveEffect.transform.localPosition = DefaultEffectPosition; 
			    _moveEffect.transform.localRotation = Quaternion.identity;
			}
		}

	    void EnableNavObstacle(bool enabled)
	    {
	    }

	    public void Init(GameObject go, Battle.BattleLogic.Army army, GameObject sphere, GameObject obscale)
		{
			_army = army;
			RetreatFlag = false;
            int team = -1;

            // ColliderRoot must exist before the model is built, because CreateModelAndCollider
            // passes it to MGeneral.Instantiate.
            ColliderRoot = Object.Instantiate(sphere) as GameObject;
            if (army.IsAttacker)
			{
				// Attackers get the prefix B_ and defenders R_, followed by the army id; the
				// collider object takes the same name plus _Collider.
				ArmyIdGameObject = new GameObject("B_" + army.Id);
				ColliderRoot.name = ArmyIdGameObject.name + "_Collider";
            }
			else
			{
				ArmyIdGameObject = new GameObject("R_" + army.Id);
				ColliderRoot.name = ArmyIdGameObject.name + "_Collider";
			    team = 1;
			}

            // _obscale starts inactive and is switched on only by StopMove.
            _obscale = Object.Instantiate(obscale) as GameObject;
            _obscale.name = "obscale";
            _obscale.transform.parent = ArmyIdGameObject.transform;
            _obscale.SetActive(false);

			// Resulting hierarchy: go, then the army object, which holds both _obscale and
			// ColliderRoot.
			ArmyIdGameObject.transform.parent = go.transform;
			ColliderRoot.transform.parent = ArmyIdGameObject.transform;

			ColliderRoot.transform.position = army.BirthPosition;
			ColliderRoot.transform.rotation = army.BirthRotation;

	        _unit = new UnitFacade();
            _unit.Initialize(ColliderRoot);

		    float radius = army.GetRadius();
		    if (radius > 0.8f) radius = 0.8f;
            // The radius used below is always 0.5.
            radius = 0.5f;

            // The attack collider, the _obscale collider and the nav unit share this radius. Their
            // center is raised by 0.45 times the radius, which here gives 0.225.
            SphereCollider attackCollider = ColliderRoot.GetComponent<SphereCollider>();
		    attackCollider.radius = radius;
		    Vector3 colliderCenter = new Vector3(0, 0.45f, 0)*radius;
		    attackCollider.center = colliderCenter;

            SphereCollider obsCollider = _obscale.GetComponent<SphereCollider>();
            obsCollider.radius = radius;
            obsCollider.center = colliderCenter;

            UnitComponent navComponent = ColliderRoot.GetComponent<UnitComponent>();
            navComponent.radius = radius;

            // Binds the monitor on ColliderRoot to the logic army, so navigation failures reach
            // it.
            ColliderRoot.GetComponent<Apex.Debugging.ArmyView3DSteeringMonitor>().Init(army);

			CardCfg cardsBase = army.Cfg;
			int battlePresetCfgId = cardsBase.BattlePresetCfgId;
			MArmyData = ArmyUtils.GetArmyData(battlePresetCfgId);

			int modelId = cardsBase.ModelId;
			CreateModelAndCollider(modelId, cardsBase, army.BirthPosition, army.BirthRotation);

			// Only armies with SoliderId 0 get a skill-target marker, which stays inactive until
			// SkillTargetEffectVisible. Unless effects are disabled, they also get a birth effect
			// that is shown at once.
			if (_army.SoliderId == 0)
			{
				_mSkillTargetEffect = Object.Instantiate(SSkillTargetEffect) as GameObject;				
				if (_mSkillTargetEffect != null)
				{
					_mSkillTargetEffect.name = "Skill_target";
					_mSkillTargetEffect.transform.parent = MGeneral.Transform;
					_mSkillTargetEffect.transform.localPosition = DefaultEffectPosition;
					_mSkillTargetEffect.transform.localScale = Vector3.one;
				}

				if (!Settings.Instance.DisableEffects)
				{
					_birth = Object.Instantiate(SBirthEffect) as GameObject;
					if (_birth != null)
					{
						_birth.name = "Birth";
						_birth.transform.parent = MGeneral.Transform;
						_birth.transform.localPosition = DefaultEffectPosition;
						_birth.transform.localScale = Vector3.one;
					    _birth.SetActive(true);
					}
				}
			}

			// Registration with the logic army comes last, after the model and the unit exist.
			_army.InitArmyView3D(this);
			_army.UpdateMoveSpeed();       
		}

	    void AddNavMeshAgent(GameObject go)
	    {
	    }

        private void CreateModelAndCollider(int modelId, CardCfg cardsCfg, Vector3 pos, Quaternion rot)
		{
			// The lists are created anew on each call, and the general is the only model added
			// here.
			MListDeadSoldier = new List<Base3DModel>();
			MListRole = new List<Base3DModel>();
			MListSoldier = new List<Base3DModel>();

			HeroModelCfg heroModelCfg = CfgGenericity<HeroModelCfg>.Get(modelId);

			// SoliderId 0 builds through CreateTongShuai and other ids through Create; both use
			// the card's attack distance type.
			if (_army.SoliderId == 0)
			{
				MGeneral = BingZhongCreater.CreateTongShuai(cardsCfg.AttackDistanceType);
			}
			else
			{
				MGeneral = BingZhongCreater.Create(cardsCfg.AttackDistanceType);
			}

			MGeneral.Instantiate(this, ColliderRoot, heroModelCfg, heroModelCfg.BulletType, true);
			MListRole.Add(MGeneral);
		}

	    public static void InitStaticEffect()
		{
			// For Select, HpEffect and Backup the prefab is deactivated and then cloned, so the
			// single shared instance starts hidden.
			SSelect = UnityEngine.Resources.Load("Select") as GameObject;
			SSelect.SetActive(false);
			SSelect = Object.Instantiate(SSelect) as GameObject;
			SSelect.transform.localPosition = DefaultEffectPosition;

			SHpEffect = UnityEngine.Resources.Load("HpEffect") as GameObject;
			SHpEffect.SetActive(false);
			SHpEffect = Object.Instantiate(SHpEffect) as GameObject;
			SHpEffect.transform.localPosition = DefaultEffectPosition;

			SBackup = UnityEngine.Resources.Load("Backup") as GameObject;
			SBackup.SetActive(false);
			SBackup = Object.Instantiate(SBackup) as GameObject;
			SBackup.transform.localPosition = DefaultEffectPosition;

			// Skill target and birth stay as prefabs. Deactivating them here makes every copy made
			// in Init start inactive.
			SSkillTargetEffect = UnityEngine.Resources.Load("Skill_target") as GameObject;
			SSkillTargetEffect.SetActive(false);
			SSkillTargetEffect.transform.localPosition = DefaultEffectPosition;

			SBirthEffect = UnityEngine.Resources.Load("Birth") as GameObject;
			SBirthEffect.SetActive(false);
			SBirthEffect.transform.localPosition = DefaultEffectPosition;
			SBirthEffectsDuration = Public.Utils.GetEffectDuration(SBirthEffect, true);
		}

		private IEnumerator MoveProcessCoroutine()
		{
            yield return true;
        }

		private IEnumerator StopProcessCoroutine()
		{
			yield return true;
		}

		public void Pause(bool pause)
		{
            // A pause request is ignored while the army is performing an active skill; resuming
            // always goes through.
            if (pause && _army.DoingActionActiveSkill)
            {
                return;
            }

			MPause = pause;
		    
            foreach (Base3DModel baseModel in MListRole)
			{
				baseModel.Pause(MPause);
			}

            PauseNavMeshAgent(MPause);
		}

	    protected void PauseNavMeshAgent(bool pause)
	    {
	        if (pause)
	        {
	            _unit.Wait(null);
	        }
	        else
	        {
	            _unit.Resume();
	        }
	    }

		public void Release()
		{
			foreach (Base3DModel baseModel in MListRole)
			{
				baseModel.Release();
			}
			// The move and retreat effects are not in MListRole, so they are destroyed separately.
			MListRole.Clear();
			MListSoldier.Clear();

			if (_moveEffect != null)
			{
				Object.Destroy(_moveEffect);
				_moveEffect = null;
			}

			if (_retreatEffect != null)
			{
				Object.Destroy(_retreatEffect);
				_retreatEffect = null;
			}
		}

		public static void ReleaseResource()
		{
			// Drops the static references and asks Unity to unload assets that nothing references
			// any more.
			SBackup = null;
			SSelect = null;
			SHpEffect = null;
			SSkillTargetEffect = null;
			SBirthEffect = null;
			UnityEngine.Resources.UnloadUnusedAssets();
		}

		public void Retreat()
		{
			// Only the first call sets the flag; later calls do nothing.
			if (!RetreatFlag)
			{
				RetreatFlag = true;
				EnableNavObstacle(false);
			}
		}

		public static void ShowBackupEffect(Vector3 pos, bool show)
		{
			// Height is forced to the shared effect height of 0.02, whatever y the caller passes.
			pos.y = DefaultEffectPosition.y;
			SBackup.transform.position = pos;
			SBackup.SetActive(show);
		}

		private static void ShowGameObject(ArmyView3D armyView3D, GameObject go, Vector3 localScale)
		{
			// A null view hides the shared object. A non-null view only rescales and shows it; it
			// is not moved.
			if (armyView3D != null)
			{
				go.transform.localScale = localScale;
				go.SetActive(true);
			}
			else
			{
				go.SetActive(false);
			}
		}

		public static void ShowSelect(ArmyView3D armyView3D)
		{
			ShowGameObject(armyView3D, SSelect, Vector3.one);
		}

		public void SkillTargetEffectVisible(bool show, float scale)
		{
			if (_mSkillTargetEffect != null)
			{
				_mSkillTargetEffect.SetActive(show);
				// The scale multiplies a unit vector, so 2 gives (2, 2, 2); it is applied even
				// when hiding.
				_mSkillTargetEffect.transform.localScale = Vector3.one * scale;
			}
		}

		public bool IsWalker(Vector3 targetPos)
		{
			IGrid grid = GridManager.instance.GetGrid(targetPos);
			Cell cell = grid.GetCell(targetPos, true);
			UnitComponent unitComponent = ColliderRoot.GetComponent<UnitComponent>();
			return cell.isWalkable(unitComponent.attributes);
		}

		protected void TickNavMove()
		{
			// The model sits on the ground plane (y 0) under ColliderRoot. Of the rotation, only
			// the quaternion's y and w components are kept.
			Vector3 position = Position;
			position.y = 0;
			MGeneral.Position = position;

			Quaternion rotation = ColliderRoot.transform.rotation;
			rotation.x = 0;
			rotation.z = 0;
			MGeneral.Rotation = rotation;

			PositionUpdateEvent();
		}

		public void TickRole(float deltaTime)
		{
			// Dead armies are skipped entirely: any pending countdown is frozen and the model
			// stops following.
			if (_army.IsDead())
			{
				return;
			}

			// A zero or negative delta clears the countdown, and the decrement below turns it into
			// -1, cancelling any pending move. CreateArmy relies on TickRole(0) for the first
			// sync.
			if (deltaTime <= 0)
			{
				_mIntervalToMove = 0;
			}

			// Example: after MoveTo sets 5, the calls leave 4, 3, 2, 1, 0, so OnMoveTrigger runs
			// on the fifth tick.
			_mIntervalToMove--;
			if (_mIntervalToMove == 0)
			{
				OnMoveTrigger(_mMoveTarget);
			}

			foreach (Base3DModel baseModel in MListRole)
			{
				baseModel.Tick(deltaTime);
			}

			// Syncing runs after the models tick, so they end the tick at ColliderRoot's pose.
			TickNavMove();
		}

		public void Idle()
		{
			foreach (Base3DModel baseModel in MListRole)
			{
				baseModel.PlayIdle();
			}
		}

		public Base3DModel GetModel()
		{
			return MGeneral;
		}

		public void SetActive(bool active)
		{
			foreach (Base3DModel baseModel in MListRole)
			{
				baseModel.SetActive(active);
			}
		}

		public void FlickerToTarget(Battle.BattleLogic.Army targetArmy)
		{
			// Teleports to the target army's position, then turns to face it.
			Vector3 targetPos = targetArmy.GetPosition();
			FlickerToTargetPos(targetPos);
			LookRotation(targetArmy);
		}

		public void LookRotation(Battle.BattleLogic.Army targetArmy)
		{
			// Turns ColliderRoot toward the target and copies the pose to the model at once.
			ColliderRoot.transform.LookAt(targetArmy.GetPosition());
			TickNavMove();
		}

		public void FlickerToTargetPos(Vector3 targetPos)
		{
			// Both objects move to the target. StopMove then halts the unit, hides ColliderRoot
			// and snaps _obscale onto the cell center.
			ColliderRoot.transform.position = targetPos;
			_obscale.transform.position = targetPos;
			StopMove();
		}

		public List<Vector3> GetFlickerPositions(Vector3 targetPos, int count)
		{
			// Collects count positions near targetPos at height 0.5; a count of zero or less
			// returns an empty list. Each found cell is marked with UpdateState(0, true) before
			// the next search, and all marks are undone before returning.
			List<Vector3> positions = new List<Vector3>();
			List<Cell> blockedCells = new List<Cell>();
			targetPos.y = 0;

			IGrid grid = GridManager.instance.GetGrid(targetPos);
			UnitComponent unitComponent = ColliderRoot.GetComponent<UnitComponent>();

			while (positions.Count < count)
			{
				Cell cell = grid.GetNearestWalkableCell(targetPos, Position, true, 5, unitComponent);
				Vector3 cellPos = cell.position;
				cellPos.y = 0.5f;
				positions.Add(cellPos);
				cell.UpdateState(0, true);
				blockedCells.Add(cell);
			}

			foreach (Cell cell in blockedCells)
			{
				cell.UpdateState(0, false);
			}

			return positions;
		}

		public void PlayIdle()
		{
			MGeneral.PlayIdle();
		}

		public void PlayRun()
		{
			MGeneral.PlayRun();
		}

		public void PlayNormalAttack()
		{
			// Passes the normal skill's cooldown to the model's attack animation.
			float cd = _army.GetNormalSkill().Cd;
			MGeneral.PlayNormalAttack(cd);
		}

		public void PlayActiveSkill()
		{
			MGeneral.PlayActiveSkill();
		}

		public void PlayDie()
		{
			// Both objects are hidden before the death animation, so the dead army leaves neither
			// the unit nor the _obscale collider active.
			if (_obscale.activeSelf)
			{
				_obscale.SetActive(false);
			}

			if (ColliderRoot.activeSelf)
			{
				ColliderRoot.SetActive(false);
			}

			MGeneral.PlayDie(Vector3.forward);
		}

		public void MoveTo(ref Vector3 targetPos)
		{
			// The target is adjusted in place, so the caller's vector also changes.
			CalcRealMoveTargetPos(ref targetPos);
			_mIntervalToMove = MinIntervalToMove;
			_mMoveTarget = targetPos;
		}

		private bool CalcRealMoveTargetPos(ref Vector3 targetPos)
		{
			// Outcomes: no grid gives y 0.5, an error log and false, with x and z unchanged. A
			// walkable cell keeps y 0. A blocked cell is replaced by the nearest walkable cell
			// within 3, with y 0.5.
			targetPos.y = 0;
			IGrid grid = GridManager.instance.GetGrid(targetPos);
			if (grid == null)
			{
				targetPos.y = 0.5f;
				GameDebug.LogError("CalcRealMoveTargetPos: " + targetPos + ", ID: " + GetHostArmy().Id + ", cfgId: " + GetHostArmy().CfgModel.CfgId + ", current pos:" + Position);
				return false;
			}

			Cell cell = grid.GetCell(targetPos, true);
			UnitComponent unitComponent = ColliderRoot.GetComponent<UnitComponent>();
			if (!cell.isWalkable(unitComponent.attributes))
			{
				Cell nearestCell = grid.GetNearestWalkableCell(targetPos, Position, true, 3, unitComponent);
				targetPos = nearestCell.position;
				targetPos.y = 0.5f;
			}

			return true;
		}

		private void OnMoveTrigger(Vector3 targetPos)
		{
			// Order matters: the model syncs first, then _obscale goes off and ColliderRoot on, so
			// the unit is active when MoveTo is issued.
			_mMoveTarget = Vector3.zero;
			TickNavMove();

			if (_obscale.activeSelf)
			{
				_obscale.SetActive(false);
			}

			if (!ColliderRoot.activeSelf)
			{
				ColliderRoot.SetActive(true);
			}

			_unit.MoveTo(targetPos, false);
		}

		public void StopMove()
		{
			// Reverses OnMoveTrigger: the unit halts and ColliderRoot goes inactive before the
			// model takes its final pose.
			_unit.Wait(null);
			_unit.Stop();

			if (ColliderRoot.activeSelf)
			{
				ColliderRoot.SetActive(false);
			}

			TickNavMove();

			Vector3 position = Position;
			IGrid grid = GridManager.instance.GetGrid(position);
			// Without a grid, _obscale is still shown, but it stays wherever it was.
			if (grid == null)
			{
				GameDebug.LogError("StopMove: , ID: " + GetHostArmy().Id + ", cfgId: " + GetHostArmy().CfgModel.CfgId + ", current pos:" + Position);
				if (!_obscale.activeSelf)
				{
					_obscale.SetActive(true);
				}
				return;
			}

			// _obscale goes to the raw position first; if a cell is found, it moves on to the cell
			// center at height 0.5.
			_obscale.transform.position = position;
			Cell cell = grid.GetCell(position, true);
			if (cell != null)
			{
				Vector3 cellPos = cell.position;
				cellPos.y = 0.5f;
				_obscale.transform.position = cellPos;
			}
			else
			{
				GameDebug.LogError("stop move find error.");
			}

			if (!_obscale.activeSelf)
			{
				_obscale.SetActive(true);
			}
		}

		public void DumpInfo(ref string strInfo)
		{
			// Appends one line for this army to the caller's string.
			strInfo = strInfo + string.Format(", Id: {0}, name: {1}\n", _army.Id, _army.Name);
		}

		public Battle.BattleLogic.Army GetHostArmy()
		{
			return _army;
		}
	}
}
