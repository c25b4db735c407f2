/*
 * Shows any number of mails in a fixed pool of PrepareLines × ItemRowsNum slot objects under a
 * scrolling panel. Awake creates the slots once and records their start positions along with the
 * panel's start position and clip offset. Init restores all of that, orders the mails into a
 * 1-based index, and binds the first slots. While there are more mails than slots, Update watches
 * the panel's y and, each time it passes a row height, moves every slot by one row and rebinds it.
 * Only the pool is ever instantiated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Proto.Protocol.Mail;
using UnityEngine;

namespace Assets.Scripts.Mail
{
    public class MailShowWidgetsMgr : MonoBehaviour
    {
        private Vector3 _mItemsPanelInitPos = Vector3.zero;
        private float _mItemsTotal;

        /// <summary>
        /// Panel y at the last slot shift; scrolling distance is measured from here.
        /// </summary>
        private float _mItemsPanelCurY;

        private float _mItemsPanelInitY;
        private int _mItemLinesTotal;

        private Transform _mItemsPanelTrans;
        private Transform _mItemsGridTrans;

        /// <summary>
        /// Rows the slots have been shifted down; _mHasUpLines always holds its negative, since
        /// both change together.
        /// </summary>
        private int _mHasDownLines;
        private int _mHasUpLines;

        private bool _mIsNeedUpdate;

        private Vector2 _mInitClipOffset = Vector2.zero;

        public int PrepareLines = 5;
        public int ItemRowsNum = 2;

        public string ItemParentName;

        public float PerWidth = 250;
        public float PerHeight = 300;

        public GameObject ItemParentPrefab;
        public GameObject ItemPrefab;

        private List<Transform> _mPrepareItemsTransList = new List<Transform>();
        private List<Vector3> _mPrepareItemsInitPosList = new List<Vector3>();

        /// <summary>
        /// Keys run from 1: the first BOSS-type mail, if any, is at 1, then the other mails follow
        /// newest first.
        /// </summary>
        private Dictionary<int, MailInfo> _mAllItemsInfoDic = new Dictionary<int, MailInfo>();

        public void Init()
        {
            ResetValue();

            PrepareAllItemsInfoDic();

            _mItemsTotal = _mAllItemsInfoDic.Count;

            // Recycling runs only when mails outnumber slots; with the defaults 5 × 2, that means
            // eleven or more mails.
            _mIsNeedUpdate = _mItemsTotal > PrepareLines*ItemRowsNum;

            // _mItemsTotal is a float, so this rounds up: 11 mails in 2 per row gives 5.5, so 6
            // lines.
            _mItemLinesTotal = Mathf.CeilToInt(_mItemsTotal/ItemRowsNum);

            InitShowItems();
        }

        private void PrepareAllItemsInfoDic()
        {
            _mAllItemsInfoDic.Clear();
            var isNeedfirstMail = false;

            // Find returns only the first BOSS-type mail; any other BOSS-type mail is excluded
            // below and gets no key.
            var isHasSystemMail =
                Singleton<MailMgr>.Instance.AllMails.Find(t => t.Type == MailType.BOSS);

            if (isHasSystemMail != null)
            {
                _mAllItemsInfoDic.Add(1,isHasSystemMail);
                isNeedfirstMail = true;
            }

            
            var allNeedShowList = Singleton<MailMgr>.Instance.AllMails.FindAll(t => t.Type !=MailType.BOSS).OrderByDescending(t=>t.Time).ToList();

            for (int i = 1; i <= allNeedShowList.Count; i++)
            {
                // Shifts keys by one when key 1 is taken, so three other mails after a BOSS mail
                // get keys 2, 3 and 4.
                var addrIndex = isNeedfirstMail ? i + 1 : i;
                _mAllItemsInfoDic.Add(addrIndex, allNeedShowList[i - 1]);
            }

            allNeedShowList.Clear();
            allNeedShowList = null;
        }

        private void InitShowItems()
        {
            // Slot i-1 shows key i; slots with no mail are hidden entirely.
            for (var i = 1; i <= PrepareLines*ItemRowsNum; i++)
            {
                MailInfo mMailInfo;
                _mAllItemsInfoDic.TryGetValue(i, out mMailInfo);
                if (mMailInfo != null)
                {
                    _mPrepareItemsTransList[i - 1].GetChild(0).GetComponent<MailWidget>().Show(mMailInfo);
                    _mPrepareItemsTransList[i - 1].GetComponent<UISprite>().Invalidate(true);
                    _mPrepareItemsTransList[i - 1].GetChild(0).gameObject.SetActive(true);
                    _mPrepareItemsTransList[i - 1].gameObject.SetActive(true);
                }
                else
                {
                    _mPrepareItemsTransList[i - 1].GetChild(0).GetChild(0).gameObject.SetActive(false);
                    _mPrepareItemsTransList[i - 1].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Must run before Init, which relies on the slot lists and the recorded start state. The
        /// grid's parent is the clipping UIPanel that scrolls.
        /// </summary>
        private void Awake()
        {
            _mItemsPanelTrans = transform.parent;
            _mItemsGridTrans = transform;

            _mItemsPanelInitY = _mItemsPanelTrans.localPosition.y;
            _mItemsPanelInitPos = _mItemsPanelTrans.localPosition;

            _mInitClipOffset = _mItemsPanelTrans.GetComponent<UIPanel>().clipOffset;

            PreparePrefabItems();

            GetPrepareChildsTransAndInitPos();
        }

        private void PreparePrefabItems()
        {
            for (var i = 1; i <= PrepareLines*ItemRowsNum; i++)
            {
                var oneParentItem = Instantiate(ItemParentPrefab) as GameObject;
                oneParentItem.name = ItemParentName + i.ToString();

                // Lays slots out row by row: with 2 per row, 250 wide and 300 high, slot 4 goes to
                // x 250, y -300.
                var oneXPos = (i - 1)%ItemRowsNum*PerWidth;
                var oneYpos = -Mathf.FloorToInt((i - 1)/ItemRowsNum)*PerHeight;
                const float oneZpos = 0;

                oneParentItem.transform.parent = _mItemsGridTrans;
                oneParentItem.transform.localPosition = new Vector3(oneXPos, oneYpos, oneZpos);

                var oneItem = Instantiate(ItemPrefab) as GameObject;
                oneItem.transform.parent = oneParentItem.transform;
                oneItem.transform.localPosition = new Vector3(0, 0, 0);

                oneParentItem.SetActive(false);
            }
        }

        /// <summary>
        /// Looks slots up by the names PreparePrefabItems gave them, so list index k is the slot
        /// named ItemParentName plus k+1, whatever the hierarchy order.
        /// </summary>
        private void GetPrepareChildsTransAndInitPos()
        {
            var childCount = _mItemsGridTrans.childCount;
            for (var i = 0; i < childCount; i++)
            {
                var childInx = ItemParentName + (i + 1).ToString();
                var child = _mItemsGridTrans.FindChild(childInx);
                _mPrepareItemsTransList.Add(child);
                _mPrepareItemsInitPosList.Add(child.localPosition);
            }
        }

        private void ResetValue()
        {
            // Removes any running spring motion so it cannot move the panel after the reset.
            var panelSpring = _mItemsPanelTrans.GetComponent<SpringPanel>();
            if (panelSpring != null)
            {
                DestroyImmediate(panelSpring);
            }

            _mItemsPanelCurY = _mItemsPanelInitY;
            _mItemsPanelTrans.localPosition = _mItemsPanelInitPos;

            var childCount = _mItemsGridTrans.childCount;
            for (var i = 0; i < childCount; i++)
            {
                var childInx = ItemParentName + (i + 1).ToString();
                var child = _mItemsGridTrans.FindChild(childInx);

                child.localPosition = _mPrepareItemsInitPosList[i];
            }

            // Position and clip offset are restored together so the clipped region shows the first
            // row again.
            _mItemsPanelTrans.GetComponent<UIPanel>().clipOffset = _mInitClipOffset;

            _mHasDownLines = 0;
            _mHasUpLines = 0;
            _mIsNeedUpdate = false;
        }

        /// <summary>
        /// Panel y more than PerHeight above the last shift point means the content scrolled up, so
        /// the slots move down a row, at most _mItemLinesTotal - PrepareLines times. Scrolling back
        /// more than 0.1 below that point moves them up again, but only while a downward shift
        /// remains. Each shift moves _mItemsPanelCurY by PerHeight and forces a panel update so the
        /// moved slots are clipped at once.
        /// </summary>
        private void Update()
        {
            if (_mIsNeedUpdate)
            {
                if (Mathf.Abs(_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY) > 0.001f)
                {
                    if (_mHasDownLines < _mItemLinesTotal - PrepareLines)
                    {
                        if (_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY > PerHeight)
                        {
                            AllLineDownOne();
                            _mItemsPanelCurY += PerHeight;
                            _mItemsPanelTrans.GetComponent<UIPanel>().Update();
                        }
                    }

                    if (_mHasUpLines < 0)
                    {
                        if (_mItemsPanelCurY - _mItemsPanelTrans.localPosition.y > 0.1f)
                        {
                            AllLineUpOne();
                            _mItemsPanelCurY -= PerHeight;
                            _mItemsPanelTrans.GetComponent<UIPanel>().Update();
                        }
                    }
                }
            }
        }

        private void AllLineDownOne()
        {
            _mHasDownLines++;
            _mHasUpLines--;

            // i steps through the first slot index of each row and j through the row, covering all
            // slots.
            for (var i = 0; i <= (PrepareLines - 1)*ItemRowsNum; i += ItemRowsNum)
            {
                for (var j = 0; j < ItemRowsNum; j++)
                {
                    _mPrepareItemsTransList[i + j].localPosition -= new Vector3(0, PerHeight, 0);

                    MailInfo curMailInfo;
                    // Slot k now shows key k + ItemRowsNum × _mHasDownLines + 1, so after one
                    // shift with 2 per row, slot 0 shows key 3. A missing key hides the slot's
                    // content but leaves the slot itself active.
                    _mAllItemsInfoDic.TryGetValue(i + j + ItemRowsNum*_mHasDownLines + 1, out curMailInfo);
                    if (curMailInfo !=null)
                    {
                        _mPrepareItemsTransList[i + j].GetChild(0).GetComponent<MailWidget>().Show(curMailInfo);
                        _mPrepareItemsTransList[i + j].GetComponent<UISprite>().Invalidate(true);
                        _mPrepareItemsTransList[i + j].GetChild(0).gameObject.SetActive(true);
                    }
                    else
                    {
                        _mPrepareItemsTransList[i + j].GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
        }

        private void AllLineUpOne()
        {
            _mHasDownLines--;
            _mHasUpLines++;

            for (var i = 0; i <= (PrepareLines - 1)*ItemRowsNum; i += ItemRowsNum)
            {
                for (var j = 0; j < ItemRowsNum; j++)
                {
                    _mPrepareItemsTransList[i + j].localPosition += new Vector3(0, PerHeight, 0);

                    MailInfo curMailInfo;
                    // Because _mHasUpLines is the negative of _mHasDownLines, this yields the same
                    // key as the downward shift for the new offset; back at zero, slot 0 shows key
                    // 1 again.
                    _mAllItemsInfoDic.TryGetValue(i + j - ItemRowsNum*_mHasUpLines + 1, out curMailInfo);
                    if (curMailInfo !=null)
                    {
                        _mPrepareItemsTransList[i + j].GetChild(0).GetComponent<MailWidget>().Show(curMailInfo);
                        _mPrepareItemsTransList[i + j].GetComponent<UISprite>().Invalidate(true);
                        _mPrepareItemsTransList[i + j].GetChild(0).gameObject.SetActive(true);
                    }
                    else
                    {
                        _mPrepareItemsTransList[i + j].GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
