/*
 * Controls one of the player's own heroes on the formation screen: a UI icon tied to a model that
 * BuZhenModelCam places. Init links the item to its panel, camera and ResInfo, places the icon at
 * the record's slot, and fills the name and blood bar. For attackers, starting a drag switches the
 * state to Active. While Active, Update calls UpdatePosition(true) every frame to follow the slot
 * under the mouse. It snaps back on an invalid or unchanged slot and remembers any hero already in
 * the target slot. OnDragEnd completes the move, sends the remembered hero to this hero's
 * BuzhenIndexOld, marks both records as changed and flags the panel.
 */
using Assets.Scripts.Guide;
using UnityEngine;
using Assets.Scripts.UI;

namespace Assets.Scripts.BuZhen
{
    public class UIBuZhenWarriorItem : MonoBehaviour
    {
        /// <summary>
        /// The slot index that fires the guide's move event when a drop lands there while the guide
        /// is open.
        /// </summary>
        private const int GuideTargetPosition = 73; 

        public enum State
        {
            Normal,
            Active
        }

        /// <summary>
        /// Starts as Normal, the enum default, so the first SetNormal in Init does not call the
        /// model camera.
        /// </summary>
        private State _mState;

        private GameObject _mDragBtnObj;
        private GameObject _mIconBlockObj;

        private UILabel _mHeroName;
        private UIProgressBar _mHeroBlood;

        private BuZhenContext.BuZhenType _mBuZhenType;

        private BuZhenJieMianPanel _buZhenJieMianPanel;
        private BuZhenModelCam _buZhenModelCam;
        private BuZhenModelCam.ResInfo _resInfo;

        public BuZhenModelCam.ResInfo GetResInfo()
        {
            return _resInfo;
        }

        void Awake()
        {
            _mDragBtnObj = transform.Find("DragSprite").gameObject;
            _mIconBlockObj = transform.Find("MyFighter").gameObject;

            _mHeroName = transform.Find("MyFighter/Fighter/Name").gameObject.GetComponent<UILabel>();
            _mHeroBlood = transform.Find("MyFighter/Fighter/BloodProgress").gameObject.GetComponent<UIProgressBar>();
            //根据测试人员的反馈，暂时先屏蔽头像名字信息。
            _mHeroName.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only attackers get a drag handle; for any other hero the handle is hidden, so the item
        /// cannot be dragged.
        /// </summary>
        private void InitDragInfo(bool isAttacker)
        {
            if (isAttacker)
            {
                var dragObj = View.AddComponentIfNotExist<UIDragObjectEx>(_mDragBtnObj);
                dragObj.eventReceiver = gameObject;
                // The handlers are named as strings, so renaming OnDragEnd or OnDragStart requires
                // changing these strings too.
                dragObj.functionNameOnDragEnd = "OnDragEnd";
                dragObj.functionNameOnDragStart = "OnDragStart";
                dragObj.target = _mDragBtnObj.transform;
            }
            else
            {
                _mDragBtnObj.SetActive(false);
            }
        }

        /// <summary>
        /// Used on the displaced hero at drag end: it moves the icon and the model to the given
        /// slot and puts the drag handle back onto the icon.
        /// </summary>
        public void UpdatePosition(int buzhenIndex)
        {
            SetPosition(buzhenIndex);
            _buZhenModelCam.SetPosition(_resInfo, buzhenIndex);
            _mDragBtnObj.transform.position = _mIconBlockObj.transform.position;
        }

        /// <summary>
        /// 和其他队伍的坐标交换机制。
        /// 这个接口会在Update中被调用，因此核心代码不要有轮询和递归操作。
        /// </summary>
        public void UpdatePosition(bool isTmp)
        {
            var indexBySelectedMdChu = _buZhenModelCam.GetIndexFromMousePosition();
            var selfInfo = _resInfo;
            
            //如果没有得到合法位置，则反向操作。
            //包括以下情况：
            //1.松开后，英雄坐标若没有改变，会得到旧坐标。
            //2.松开后，英雄坐标若改变，移动到非法区域，会得到非法数值。
            if (indexBySelectedMdChu == -1 || indexBySelectedMdChu == selfInfo.BuzhenIndex)
            {
                SetPosition(selfInfo.BuzhenIndex);
                _buZhenModelCam.UpdatePosition(selfInfo);
                return;
            }
            else
            {
                var destinationInfo = _buZhenModelCam.GetResInfoFromBuzhenIndexOld(indexBySelectedMdChu, true);
                //如果目标处无人，设置之后直接退出。
                if (destinationInfo==null)
                {
                    SetPosition(indexBySelectedMdChu);
                    _buZhenModelCam.SetPosition(selfInfo, indexBySelectedMdChu);
                    _oldItem = null;
                    return;
                }
                //如果目标处有人，进行交换操作，并记录交换对象。
                else
                {
                    // The occupant is only remembered here, and OnDragEnd moves it after the drop
                    // is settled.
                    var exItem  = _buZhenJieMianPanel.GetItem(destinationInfo.AutoIdentity);
                    _oldItem = exItem;
                    SetPosition(indexBySelectedMdChu);
                    _buZhenModelCam.SetPosition(selfInfo, indexBySelectedMdChu);
                }
            }
        }
        /// <summary>
        /// The hero displaced by the current drag, or null; it is cleared in Init, over an empty
        /// slot, and after the swap in OnDragEnd.
        /// </summary>
        UIBuZhenWarriorItem _oldItem = null;
        /// <summary>
        /// Returns the position unchanged, and SetPosition passes every computed UI position
        /// through it.
        /// </summary>
        private Vector3 AdjustPos(Vector3 pos)
        {
            var newPos = pos;
            return newPos;
        }

        public void Init(
            BuZhenModelCam.ResInfo resInfo, 
            BuZhenContext.BuZhenType buZhenType,
            BuZhenJieMianPanel buZhenJieMianPanel)
        {
            // Clears any swap target left over from a previous use of this item.
            _oldItem = null;
            _buZhenJieMianPanel = buZhenJieMianPanel;
            _buZhenModelCam = _buZhenJieMianPanel.GetBuZhenModelCam();
            
            _mBuZhenType = buZhenType;
            _resInfo = resInfo;

            gameObject.SetActive(true);
            SetNormal();

            InitDragInfo(resInfo.IsAttacker);

            //根据人物的实际需求适当调整坐标
            SetPosition(_resInfo.BuzhenIndex);

            var heroConfig = cfg.CardsCfg.Get(_resInfo.CfgId);
            SetHeroName(heroConfig.Name);
            SetHeroProgress(_resInfo.CfgId);

            // Puts the drag handle back on the icon so that a drag always starts where the hero is
            // shown.
            _mDragBtnObj.transform.position = _mIconBlockObj.transform.position;
        }

        private void OnGuideBuZhenBegain() 
        {
            // Each guide handler only removes itself from its event, so it runs at most once per
            // subscription.
            Singleton<GuideEvent>.Instance.GuideBuZhenBegin -= OnGuideBuZhenBegain;
        }

        private void OnGuideBuZhenFinish()
        {
            Singleton<GuideEvent>.Instance.GuideBuZhenFinish -= OnGuideBuZhenFinish;
        }

        private void OnDragEnd()
        {
            // The state returns to Normal first, so Update stops moving the item before the final
            // placement.
            SetNormal();
            // The final placement follows the same rules as during the drag, leaving _resInfo at
            // the drop slot or at its original slot.
            UpdatePosition(false);           
            // With the guide open, a drop on GuideTargetPosition reports progress to GuideEvent.
            if (Main.Ins.IsOpenGuide&&_resInfo.BuzhenIndex == GuideTargetPosition)
            {
                Singleton<GuideEvent>.Instance.BuZhenMoveToTargetPos();
            }          
            _mDragBtnObj.transform.position = _mIconBlockObj.transform.position;

            if (_oldItem!=null)
            {
                var tSelfInfo = _oldItem.GetResInfo();
                
                // The displaced hero is moved to this record's BuzhenIndexOld, which completes the
                // swap.
                _oldItem.UpdatePosition(_resInfo.BuzhenIndexOld);

                tSelfInfo.ValidationChange();
                _oldItem = null;
            }

            // ValidationChange runs on both records before the panel is flagged as changed.
            _resInfo.ValidationChange();

            _buZhenJieMianPanel.SetFlagChange();
        }

        private void OnDragStart()
        {
            SetActive();
        }

        private void SetHeroProgress(int heroCfgId)
        {
            // The blood bar appears only in ZhanYi formations, and its value comes from HeroMgr
            // for this card id.
            if (_mBuZhenType != BuZhenContext.BuZhenType.ZhanYi)
            {
                _mHeroBlood.gameObject.SetActive(false);
                return;
            }

            _mHeroBlood.gameObject.SetActive(true);
            _mHeroBlood.value = HeroMgr.GetHeroInWarBloodProgress(heroCfgId);
        }

        private void SetActive()
        {
            // The guard stops the model camera from being called again when the item is already in
            // this state.
            if (_mState != State.Active)
            {
                _mState = State.Active;
                _buZhenModelCam.SetActive(_resInfo);        //切换到激活状态
            }
        }

        private void SetNormal()
        {
            if (_mState != State.Normal)
            {
                _mState = State.Normal;
                _buZhenModelCam.SetNormal(_resInfo);        //恢复到正常状态
            }
        }

        private void SetHeroName(string heroName)
        {
            _mHeroName.text = heroName;
        }

        public void SetPosition(int buzhenIndex)
        {
            var resultPos = _buZhenModelCam.GetUIPositionFromBuZhenIndex(buzhenIndex, _resInfo.IsAttacker);

            resultPos.z = 0;    //将z坐标归零，不要影响每一项的实体坐标

            resultPos = AdjustPos(resultPos);

            SetPosition(resultPos);
        }

        public void SetPosition(Vector3 position)
        {
            // Sets the world position; GetLocalPosition later reads the resulting localPosition.
            _mIconBlockObj.transform.position = position;
            

            // Every move re-sorts the model depth on the open panel, and the check skips this when
            // no panel view is found.
            var panel = ViewManager.Ins.GetView<BuZhenJieMianPanel>();
            if (panel)
            {
                panel.SortModelsDepth();
            }
        }

        private void Update()
        {
            // Only an item being dragged follows the mouse; in Normal state nothing happens per
            // frame.
            if (_mState == State.Active)
            {
                UpdatePosition(true);
            }
        }

        public void SortShowDepth(int baseDepath)
        {
            // Assigns consecutive depths starting at baseDepath: a base of 10 gives the name 10,
            // the blood background 11, the foreground 12 and the drag sprite 13.
            _mHeroName.depth = baseDepath++;
            _mHeroBlood.backgroundWidget.depth = baseDepath++;
            _mHeroBlood.foregroundWidget.depth = baseDepath++;
            _mDragBtnObj.GetComponent<UISprite>().depth = baseDepath++;
        }

        public Vector3 GetLocalPosition()
        {
            return _mIconBlockObj.transform.localPosition;
        }
    }
}
