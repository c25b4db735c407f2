/*
 * Drives a clickable head icon for a reinforcement army through a placement flow. Init stores the
 * army id and panel and hooks the click. The first click stretches the collider over the screen,
 * shows the placement grids and pauses the game. The second click turns the mouse position into a
 * grid cell and either places the backup or cancels; both paths restore the collider, hide the
 * grids and unpause. Awake subscribes to the battle-wide army-created event, and the matching
 * event retires the control. Awake must run before any click, because restoring the collider
 * depends on the size and center it caches.
 */
using UnityEngine;
using System.Collections.Generic;
using static Assets.Scripts.Public.Utils;
using Utils = Assets.Scripts.Public.Utils;
using Assets.Scripts.Render;
using Assets.Scripts.BattleView;
using System;

namespace Assets.Scripts.BattleView
{
    public class BackupControl : MonoBehaviour
    {
        private BattleUiPanel _battleUiPanel;
        private long _armyId;
        /// <summary>
        /// Placement state: 1 idle, 2 choosing a cell with the game paused, 3 placed; any other
        /// value only logs an error on click.
        /// </summary>
        private int _state;

        /// <summary>
        /// Original collider size and center, restored by ChangeToNormalButton; they stay zero when
        /// no BoxCollider was found.
        /// </summary>
        private Vector3 _colliderSize, _colliderPos;

        private GameObject _yuanJunTeXiao;
        /// <summary>
        /// True only while this control has paused the game itself, so its own second click passes
        /// the pause check in OnClickHead.
        /// </summary>
        private bool _pauseFlag;

        void Awake()
        {
            this._state = 1;
            var boxCollider = this.gameObject.GetComponent<BoxCollider>();
            if (boxCollider)
            {
                this._colliderSize = boxCollider.size;
                this._colliderPos = boxCollider.center;
            }
            else
            {
                UnityEngine.Debug.LogError("BackupControl find Boxcollider is null. gameobject.name: " + this.gameObject.name);
            }

            BattleEvent.OnCreateBackupArmy += this.OnCreateBackupArmy;

            // Find returns null if the parent lacks this child path, and reading gameObject then
            // throws.
            this._yuanJunTeXiao = this.transform.parent.transform.Find("m_head_frame/YuanJunTeXiao").gameObject;
            this._yuanJunTeXiao.SetActive(true);

        }

        /// <summary>
        /// Every BackupControl receives this battle-wide event, so the id check retires only the
        /// matching control. Exceptions are logged with a stack trace and rethrown.
        /// </summary>
        private void OnCreateBackupArmy(long armyId)
        {
            try
            {
                if (armyId == this._armyId)
                {
                    BattleEvent.OnCreateBackupArmy -= this. OnCreateBackupArmy;
                    // Once disabled, OnClickHead still dispatches DeployHelpArmyOn but returns
                    // before any placement logic.
                    this.enabled = false;

                    this._yuanJunTeXiao.SetActive(false);
                }
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogError("Exception: " + e);
                PublicFunExt.PrintStackTraces();
                throw;
            }
        }

        public void Init(long armyId, BattleUiPanel battleUiPanel)
        {
            this._armyId = armyId;
            _battleUiPanel = battleUiPanel;
            UIEventListener.Get(this.gameObject).onClick += OnClickHead;

            // In TestDemo2 battles the control is retired at once, as if its army had already been
            // created.
            if (Singleton<Battle.Battle>.Instance.MBattleType == Battle.Battle.BattleType.TestDemo2
                )
            {
                this.OnCreateBackupArmy(armyId);
            }
        }

        public long getArmyId()
        {
            return _armyId;
        }

        private bool IsCrossTheBorder()
        {
            return false;
        }

        public void OnClickHead(GameObject go)
        {
            // Sent before the enabled and pause checks, so it fires on every click, even on a
            // disabled control.
            Singleton<EventCenter>.Instance.DispatchEvent(EventStr.DeployHelpArmyOn, this);

            if (!this.enabled)
            {
                return;
            }

            // Blocks a first click while something else has paused the game, but lets this
            // control's own second click through.
            if (Singleton<BattleMgr>.Instance.PauseFlagFlag && !_pauseFlag)     //游戏暂停时不允许鼠标放下援军
            {
                return;
            }
            
            UnityEngine.Debug.Log("BackupControl.OnClick.state = " + _state + ", armyId: " + this._armyId);

            this._battleUiPanel.JiNengDianJi.transform.position = this.transform.position;
            this._battleUiPanel.JiNengDianJi.SetActive(true);

            switch (this._state)
            {
                case 1:
                    this._state = 2;
                    // With a screen-sized collider, the next click anywhere hits this head and
                    // reaches case 2.
                    ChangeToModalDialog();
                    Singleton<BackupPositionRenderer>.Instance.ShowGrids();
                    Utils.PauseGame(true);
                    _pauseFlag = true;
                    break;
                case 2:
                    ChangeToNormalButton();
                    
                    Vector3 GUIPosition = Input.mousePosition;
                    
                    // A result of -1 means no valid cell, and state goes back to 1 so the player
                    // can choose again.
                    int clickPosInScene = GetSceneRegion(GUIPosition);
                    if (clickPosInScene != -1 && !IsUIRegion(GUIPosition))
                    {
                        UnityEngine.Debug.Log("PutAttackerBackup, armyId: " + this._armyId + ",  pos:" + GUIPosition);

                        this._state = 3;
                        Singleton<Battle.Battle>.Instance.PutAttackerBackup(this._armyId, clickPosInScene);

                        Singleton<EventCenter>.Instance.DispatchEvent(EventStr.DeployHelpArmyOff, this);
                    }
                    else
                    {
                        UnityEngine.Debug.Log("cancel put backup");
                        this._state = 1;
                    }

                    // The grids and the pause are cleared on both success and cancel.
                    Singleton<BackupPositionRenderer>.Instance.HideGrids();
                    Singleton<BackupPositionRenderer>.Instance.ClearSceneGrids();

                    Utils.PauseGame(false);
                    _pauseFlag = false;
                    break;
                case 3:
                    Singleton<BackupPositionRenderer>.Instance.HideGrids();
                    _pauseFlag = false;
                    break;
                default:
                    UnityEngine.Debug.LogError("BackupConstrol.OnClick State error., armyId: " + this._armyId);
                    break;
            }
        }

        private bool IsUIRegion(Vector3 v3)
        {
            return false;
        }

        //scene地面有效区域
        private int GetSceneRegion(Vector3 v3)
        {
            int retIdx = -1;
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                SVector2 leftBottomPos = Singleton<ArmyUtils>.Instance.LeftBottomPos;
                float rowInterval = Singleton<ArmyUtils>.Instance.ArmysInterval;
                float colInterval = Singleton<ArmyUtils>.Instance.ArmysInterval;
                Vector3 v = new Vector3(hit.point.x, 0, hit.point.z);
                retIdx = PublicFunExt.GetIdxFromWorldCoordinates(v, leftBottomPos, colInterval, rowInterval, Singleton<ArmyUtils>.Instance.MaxBackupRow);

                // The count only sets the list's capacity; GetArmysPosIdx fills in the occupied
                // cell indices.
                List<int> attackersIdx = new List<int>(Singleton<Battle.Battle>.Instance.GetAttackerArmies().Count);
                PublicFunExt.GetArmysPosIdx(leftBottomPos, attackersIdx, rowInterval, colInterval);

                for (int i = 0; i < attackersIdx.Count; i++)
                {
                    if (retIdx == attackersIdx[i])
                    {
                        return -1;
                    }
                }

                int no = PublicFunExt.GetRowFromPosition(v, leftBottomPos, rowInterval);
                int pos = PublicFunExt.GetArmysMaxRow(leftBottomPos, rowInterval);

                if (no > pos)
                {
                    GameDebug.LogError("put backup pos error. pos: " + retIdx);
                    retIdx = -1;
                }
            }
            return retIdx;
        }

        //世界坐标
        private Vector3 GetMousePositionAtScene(Vector3 v3)
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                return hit.point;
            }
            return Vector3.zero;
        }
        /// <summary>
        /// 规置模式
        /// </summary>
        private void ChangeToModalDialog()
        {

            BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
            boxCollider.size = new Vector3(10000, 10000, 0);
            boxCollider.center = new Vector3(0, 0, 5);
        }
        /// <summary>
        /// 普通按钮模式
        /// </summary>
        private void ChangeToNormalButton()
        {
            var boxCollider = this.gameObject.GetComponent<BoxCollider>();
            boxCollider.size = this._colliderSize;
            boxCollider.center = this._colliderPos;
        }

        void OnDestroy()
        {
            if(BattleEvent.OnCreateBackupArmy != null)
            {
                // Unsubscribes here as well, for a control whose army event never matched.
                BattleEvent.OnCreateBackupArmy -= this.OnCreateBackupArmy;
            }
        }
    }
}
