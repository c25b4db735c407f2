/*
 * Drives a selection screen of six entries, each with progress data, a cost, a reward, a suggested
 * power value and a list of drops. Awake caches widgets from the ZhanYi helper, binds the six item
 * children and the drop slots to their cell components, and wires the buttons. onShow starts
 * ShowCoroutine, which fills the screen one step per frame. It restores the selection from
 * ChapterMgr.CurZhanYi, shows the remaining count, fills the six items from
 * ChapterMgr.ZhanYiProgress, then fills the selected entry's details and drops. The shared state
 * is _mZhanYiProgress and _mSelectZhanYi. The challenge button checks cost and power, then builds
 * the battle and formation contexts and hands over to BuZhenJieMianPanel.
 */
namespace Assets.Scripts.Chapter
{
    using Assets.Scripts;
    using Assets.Scripts.Audio;
    using Assets.Scripts.BattleView;
    using Assets.Scripts.BuZhen;
    using Assets.Scripts.Equipment;
    using Assets.Scripts.Friend;
    using Assets.Scripts.MsgAlert;
    using Assets.Scripts.Public;
    using Assets.Scripts.Resource;
    using Assets.Scripts.Role;
    using Assets.Scripts.Tips;
    using Assets.Scripts.UI;
    using cfg;
    using GameServer.Proto;
    using GameServer.Proto.Commom;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class ZhanYiPanel : View
    {
        /// <summary>
        /// Per-entry progress, read by item index 0..5 and by _mSelectZhanYi. onInit sets it to an
        /// empty list and FillZhanYiItems swaps in ChapterMgr's list, so any lookup by index needs
        /// the fill step to have run first.
        /// </summary>
        private List<ZhanYiPro> _mZhanYiProgress;
        private GameObject _mClose;
        private GameObject _mTiaoZhan;
        private GameObject _mTiaoZhanTeXiao;
        private GameObject _mZhuanShuWuQiHeCheng;
        private GameObject _mDetails;
        /// <summary>
        /// Index (0..5) of the selected entry, kept in step with ChapterMgr.CurZhanYi so the next
        /// show restores the same selection.
        /// </summary>
        private int _mSelectZhanYi;
        /// <summary>
        /// The six entry objects found by name in Awake; every loop over them uses a literal 6, so
        /// the array size, ZhanYiCount and the number of ZhanYiItemN children must agree.
        /// </summary>
        private readonly GameObject[] _mZhanYiItems = new GameObject[6];
        private GameObject _zhanYiTimes;
        private string _mAtlasStr = string.Empty;
        private GameObject _baseGameObject;
        /// <summary>
        /// Denominator of the progress label: an entry whose Index is 7 shows "7/15".
        /// </summary>
        private const int ZhanYiGuanQiasInAGroup = 15;
        private ZhanYi _zhanYi;
        /// <summary>
        /// Drop slots taken from the UIGameObjectList on ZhanYiLanDi; a slot is shown only while
        /// there is a drop for it.
        /// </summary>
        private GameObject[] _mZhuangBeiObjects;
        private GameObject _mZhanYiCost;
        private GameObject _mJiangLiSprite;
        private GameObject _mJiangLiNum;
        private GameObject _ZhanYiMingChengBig;
        private GameObject _ZhanYiJinDu;
        private GameObject _mTuiJianZhanLi;
        private const int ZhanYiCount = 6;
        private GameObject _mYunZuo;
        private GameObject _mYunYou;

        /// <summary>
        /// Wires the challenge button. It runs from onInit and dereferences _mTiaoZhan, so it
        /// relies on Awake having assigned that field first.
        /// </summary>
        private void AddEvent()
        {
            List<EventDelegate> delegateList = new List<EventDelegate>();
            EventDelegate item = new EventDelegate(new EventDelegate.Callback(this.OnClickChallenge));
            delegateList.Add(item);
            this._mTiaoZhan.AttachButtonAnimation(delegateList);
        }

        /// <summary>
        /// Caches every widget the other methods use and gives each item and drop slot its cell
        /// component, so it must run before any fill method.
        /// </summary>
        protected override void Awake()
        {
            this._mAtlasStr = Utils.GetString(StringsConst.ATLAS_ZHAN_YI, new object[0]);
            base.Awake();
            this._baseGameObject = base.gameObject;
            this._zhanYi = new ZhanYi();
            this._zhanYi.Init(base.gameObject);
            this._mYunYou = this._zhanYi.YiDongYun;
            // Moves the two cloud objects 700 units along x in opposite directions from their
            // placed positions; because of +=, the shift is applied once per Awake.
            this._mYunYou.transform.localPosition += new Vector3(-700f, 0f, 0f);
            this._mYunZuo = this._zhanYi.YiDongYun1;
            this._mYunZuo.transform.localPosition += new Vector3(700f, 0f, 0f);
            this._mClose = this._zhanYi.ZhanYiGuanBi;
            List<EventDelegate> delegateList = new List<EventDelegate>();
            EventDelegate item = new EventDelegate(new EventDelegate.Callback(this.OnClickClose));
            delegateList.Add(item);
            this._mClose.AttachButtonAnimation(delegateList);
            this._mZhuanShuWuQiHeCheng = this._zhanYi.ZhuanShuWuJiangHeCheng;
            List<EventDelegate> heChengDelegates = new List<EventDelegate>();
            EventDelegate heChengDelegate = new EventDelegate(new EventDelegate.Callback(this.OnClickHeCheng));
            heChengDelegates.Add(heChengDelegate);
            this._mZhuanShuWuQiHeCheng.AttachButtonAnimation(heChengDelegates);
            this._mDetails = this._zhanYi.Details;
            List<EventDelegate> detailsDelegates = new List<EventDelegate>();
            EventDelegate detailsDelegate = new EventDelegate(new EventDelegate.Callback(this.OnClickDetails));
            detailsDelegates.Add(detailsDelegate);
            this._mDetails.AttachButtonAnimation(detailsDelegates);
            this._mTiaoZhan = this._zhanYi.ZhanYiTiaoZhan;
            this._mTiaoZhanTeXiao = this._zhanYi.ZhanYiTiaoZhanTeXiao;
            this._zhanYiTimes = this._zhanYi.txt_TiaoZhanShuZi;
            this._mZhanYiCost = this._zhanYi.TiaoZhanCostLabel;
            this._mJiangLiSprite = this._zhanYi.GuanQiaLiangShi;
            this._mJiangLiNum = this._zhanYi.txt_GuanQiaLiangShiShu;
            this._ZhanYiMingChengBig = this._zhanYi.ZhanYiMingDa;
            this._ZhanYiJinDu = this._zhanYi.txt_ZhanYiGuanQiaShuDa;
            this._mTuiJianZhanLi = this._zhanYi.txt_TuiJianZhanLi;
            // Binds children ZhanYiItem1..ZhanYiItem6 to indices 0..5. A missing child makes
            // Transform.Find return null, and reading .gameObject from it then throws.
            for (int i = 0; i < 6; i++)
            {
                string name = "ZhanYiItem" + (i + 1);
                this._mZhanYiItems[i] = base.transform.Find(name).gameObject;
                // AddComponentIfNotExist reuses a cell already on the object, and InitData
                // receives the zero-based index.
                ZhanYiCell cell = AddComponentIfNotExist<ZhanYiCell>(this._mZhanYiItems[i]);
                cell.InitData(i);
            }
            // Every drop slot starts hidden and gets its index, so its cell can find the children
            // whose names end in index+1.
            this._mZhuangBeiObjects = this._zhanYi.ZhanYiLanDi.GetComponent<UIGameObjectList>().Objects;
            int objIndex = 0;
            while (objIndex < this._mZhuangBeiObjects.Length)
            {
                this._mZhuangBeiObjects[objIndex].SetActive(false);
                ZhanYiZhuangBeiCell zhuangBeiCell = AddComponentIfNotExist<ZhanYiZhuangBeiCell>(this._mZhuangBeiObjects[objIndex]);
                zhuangBeiCell.InitData(objIndex);
                objIndex++;
            }
            // Registers with ViewManager so later calls such as GetView<ZhanYiPanel> and
            // Destroy<ZhanYiPanel> can reach this instance.
            ViewManager.GetInstance().addView(this);
        }

        /// <summary>
        /// Removes the click handlers that FillZhanYiItem attached to the six items.
        /// </summary>
        protected override void onDestroy()
        {
            this.RemoveEvent();
        }

        protected override void onHide(Type childView = null)
        {
            // Stops a ShowCoroutine that may still be running, so its later steps do not fill a
            // hidden panel.
            base.StopAllCoroutines();
        }

        protected override void onInit()
        {
            this._mZhanYiProgress = new List<ZhanYiPro>();
            this.mHideSceneOnShow = false;
            this.AddEvent();
        }

        /// <summary>
        /// The fill steps run in a coroutine, one step per frame, rather than all at once here.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            base.StartCoroutine(this.ShowCoroutine());
        }

        public void OnBuyJunLingConfirm()
        {
            // Confirm action of the not-enough message: opens the shop with CurrencyType.Crystal.
            ViewManager.Ins.ShowView<UIShopBuyCurrency>(-1, UIShopBuyCurrency.CurrencyType.Crystal, false);
        }

        private void OnIntoBuZhenConfirm()
        {
            // Confirm action of the low-power warning. It looks up the config again for whatever
            // entry is selected when the player confirms.
            ZhanYiCfg zhanYiCfg = CfgGenericity<ZhanYiCfg>.Get(this._mZhanYiProgress[this._mSelectZhanYi].CfgId);
            this.IntoBuZhenPanel(zhanYiCfg);
        }

        private void OnClickChallenge()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ZhanYiCfg zhanYiCfg = CfgGenericity<ZhanYiCfg>.Get(this._mZhanYiProgress[this._mSelectZhanYi].CfgId);
            int cost = zhanYiCfg.Cost;
            // The cost check comes first. If it fails, a message with the cost wrapped in the red
            // colour tag appears, and confirming it opens the shop rather than the battle.
            if (!Singleton<RoleMgr>.Instance.CheckJunLingCost(cost))
            {
                string redColour = Utils.GetString(StringsConst.COLOUR_RED, new object[0]);
                // The localized text may hold the two characters backslash and n; these become
                // real newlines, and each line becomes one content row, so "A\nB" gives two rows.
                string message = Utils.GetString(StringsConst.JUN_LING_NOT_ENNOUGH, new object[] { redColour + cost + "[-]" }).Replace(@"\n", "\n");
                string[] lines = message.Split(new char[] { '\n' });
                MessageBoxContext context = new MessageBoxContext();
                context.IsHaveBiaoTi = false;
                context.IsShowWuPin = false;
                context.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
                for (int j = 0; j < lines.Length; j++)
                {
                    MessageBoxContext.MessageBoxContent item = new MessageBoxContext.MessageBoxContent();
                    item.TextStr = lines[j];
                    context.MessageBoxContentList.Add(item);
                }
                MessageBox.Show(context, new Utils.VoidDelegate(this.OnBuyJunLingConfirm), null, null);
            }
            else if (Singleton<RoleMgr>.Instance.GetZhanli() < zhanYiCfg.SuggestZhanLi)//，建议先提升战力.
            {
                // The power warning does not block the player: its confirm callback still enters
                // the formation screen through OnIntoBuZhenConfirm.
                string stringColorDefault = Utils.GetString(StringsConst.COLOUR_DEFALT, new object[0]);
                string notFitMessage = stringColorDefault + Utils.GetString(StringsConst.ZHAN_YI_ZHAN_LI_NOT_FIT, new object[0]).Replace(@"\n", "\n") + "[-]";
                string[] notFitLines = notFitMessage.Split(new char[] { '\n' });
                MessageBoxContext notFitContext = new MessageBoxContext();
                notFitContext.IsHaveBiaoTi = false;
                notFitContext.IsShowWuPin = false;
                notFitContext.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
                for (int k = 0; k < notFitLines.Length; k++)
                {
                    MessageBoxContext.MessageBoxContent notFitContent = new MessageBoxContext.MessageBoxContent();
                    notFitContent.TextStr = notFitLines[k];
                    notFitContext.MessageBoxContentList.Add(notFitContent);
                }
                MessageBox.Show(notFitContext, new Utils.VoidDelegate(this.OnIntoBuZhenConfirm), null, null);
            }
            else
            {
                // Enough cost and at least the suggested power: enter the formation screen with no
                // prompt.
                this.IntoBuZhenPanel(zhanYiCfg);
            }
        }

        private void OnClickClose()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            // Closing destroys this panel rather than hiding it, so the next visit runs Awake and
            // the fill steps again.
            ViewManager.GetInstance().Destroy<ZhanYiPanel>();
            ViewManager.GetInstance().ShowView<MainUIPanel>(-1, null, false);
        }

        private void OnClickDetails()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.GetInstance().ShowModalView<ZhanYiTips>(View.LAYER_ALERT, null);
        }

        private void OnClickHeCheng()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            // Only deactivates this object, unlike close, so the panel and its state remain while
            // the other view is open.
            base.gameObject.SetActive(false);
            ViewManager.GetInstance().ShowView<ZhuanShuWuQiHeCheng>(-1, null, false);
        }

        private void OnClickZhanYi(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            // Index stored on the item by UIContext.Attach in FillZhanYiItem. Clicking the entry
            // that is already selected does nothing.
            int num = UIContext.Get<int>(go);
            if (num != this._mSelectZhanYi)
            {
                base.StartCoroutine(this.DelayCornroutine(0f));
                // The old cell must be deselected while _mSelectZhanYi still points at it; the
                // index is then changed and the new cell selected.
                this._mZhanYiItems[this._mSelectZhanYi].GetComponent<ZhanYiCell>().SetSelected(false);
                this._mSelectZhanYi = num;
                // Stored in ChapterMgr so ShowCoroutine picks the same entry the next time the
                // panel is shown.
                Singleton<ChapterMgr>.Instance.CurZhanYi = this._mSelectZhanYi;
                base.StartCoroutine(this.DelayCornroutine(0f));
                this._mZhanYiItems[this._mSelectZhanYi].GetComponent<ZhanYiCell>().SetSelected(true);
                this.FillSelectZhanYiInfo();
            }
        }

        public void SendRequstFriendConfirm()
        {
            // Sends a friend request to the role id of BattleMgr's FriendAmry.
            Singleton<FriendMgr>.Instance.AddFriend(Singleton<BattleMgr>.Instance.FriendAmry.RoleId);
        }

        /// <summary>
        /// Shows the remaining count from RoleMgr. The challenge effect is switched on first, and a
        /// count of zero then hides it and disables the challenge button.
        /// </summary>
        private void SetZhanYiCount()
        {
            int zhanYiTimes = Singleton<RoleMgr>.Instance.ZhanYiTimes;
            SetLabelText(this._zhanYiTimes, zhanYiTimes.ToString());
            this._mTiaoZhanTeXiao.SetActive(true);
            if (Singleton<RoleMgr>.Instance.ZhanYiTimes == 0)
            {
                this._mTiaoZhanTeXiao.SetActive(false);
                UIButton component = this._mTiaoZhan.GetComponent<UIButton>();
                component.isEnabled = false;
                component.SetState(UIButtonColor.State.Disabled, true);
            }
        }

        protected override void Start()
        {
        }

        /// <summary>
        /// In a Unity coroutine, yielding a plain value such as true resumes on the next frame. The
        /// order matters: the selection is read before the items are filled, and FillZhanYiItems
        /// sets _mZhanYiProgress before FillSelectZhanYiInfo indexes into it.
        /// </summary>
        private IEnumerator ShowCoroutine()
        {
            yield return true;
            this._mSelectZhanYi = Singleton<ChapterMgr>.Instance.CurZhanYi;
            yield return true;
            this.SetZhanYiCount();
            yield return true;
            this.FillZhanYiItems();
            yield return true;
            this.FillSelectZhanYiInfo();
            yield return true;
        }

        #region

        /// <summary>
        /// Removes OnClickZhanYi from each item whose listener has a handler; an item with no
        /// handler is skipped.
        /// </summary>
        private void RemoveEvent()
        {
            for (int i = 0; i < 6; i++)
            {
                GameObject item = this._mZhanYiItems[i];
                ZhanYiCell component = item.GetComponent<ZhanYiCell>();
                if (UIEventListener.Get(component.gameObject).onClick != null)
                {
                    UIEventListener.Get(component.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnClickZhanYi);
                }
            }
        }

        private void FillZhanYiItem(int index)
        {
            GameObject item = this._mZhanYiItems[index];
            // The index attached here is the one OnClickZhanYi reads back to learn which entry was
            // clicked.
            UIContext.Attach(item, index);
            ZhanYiCell component = item.GetComponent<ZhanYiCell>();
            component.FillZhanYi(this._mZhanYiProgress[index], index == this._mSelectZhanYi);
            // The handler is assigned only when none is set, so showing the panel again does not
            // stack a second call to OnClickZhanYi.
            if (UIEventListener.Get(component.gameObject).onClick == null)
            {
                UIEventListener.Get(component.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickZhanYi);
            }
        }

        private void FillZhanYiItems()
        {
            // Takes ChapterMgr's list directly, with no copy; it must hold at least six entries,
            // because the loop reads indices 0..5.
            this._mZhanYiProgress = Singleton<ChapterMgr>.Instance.ZhanYiProgress;
            for (int i = 0; i < 6; i++)
            {
                this.FillZhanYiItem(i);
            }
        }

        /// <summary>
        /// Each slot is hidden first and re-shown only if a drop exists for its index. For example,
        /// 3 drops and 5 slots leave slots 3 and 4 hidden. Drops past the last slot are not shown.
        /// </summary>
        private void FillSelectZhanYiDrops()
        {
            List<ZhanYiCfg.DropShow> list = new List<ZhanYiCfg.DropShow>();
            list = this.SortDropShowsByPinZhi();
            int index = 0;
            while (index < this._mZhuangBeiObjects.Length)
            {
                this._mZhuangBeiObjects[index].SetActive(false);
                if (index < list.Count)
                {
                    this._mZhuangBeiObjects[index].SetActive(true);
                    ZhanYiZhuangBeiCell component = this._mZhuangBeiObjects[index].GetComponent<ZhanYiZhuangBeiCell>();
                    component.FillZhuangBei(list[index]);
                }
                index++;
            }
        }

        private void FillSelectZhanYiInfo()
        {
            // Reads the progress entry at _mSelectZhanYi, so the list must already be filled and
            // the index must lie within it.
            ZhanYiPro zhanYiPro = this._mZhanYiProgress[this._mSelectZhanYi];
            ZhanYiCfg zhanYiCfg = CfgGenericity<ZhanYiCfg>.Get(zhanYiPro.CfgId);
            SetLabelText(this._mZhanYiCost, zhanYiCfg.Cost.ToString());
            // The cost label turns red when RoleMgr reports the cost cannot be paid.
            if (!Singleton<RoleMgr>.Instance.CheckJunLingCost(zhanYiCfg.Cost))
            {
                SetLabelColor(this._mZhanYiCost, Color.red);
            }
            // The reward icon comes from the "HuoBi" atlas, and RoleMgr picks the sprite from the
            // award's CfgId.
            SetUISpriteName(this._mJiangLiSprite, "HuoBi", Singleton<RoleMgr>.Instance.GetHuoBiSprite(zhanYiCfg.AwardMoney.CfgId));
            SetLabelText(this._mJiangLiNum, "x" + zhanYiCfg.AwardMoney.AwardNum);
            // The sprite name is "BT" followed by the config's NameSprite, inside the config's
            // NameAtlas.
            SetUISpriteName(this._ZhanYiMingChengBig, zhanYiCfg.NameAtlas, "BT" + zhanYiCfg.NameSprite);
            SetLabelText(this._ZhanYiJinDu, zhanYiPro.Index + "/" + ZhanYiGuanQiasInAGroup);
            SetLabelText(this._mTuiJianZhanLi, zhanYiCfg.SuggestZhanLi + "");
            this.FillSelectZhanYiDrops();
        }

        /// <summary>
        /// Orders two drops of the same type. Cards and equipment go by ascending Quality:
        /// qualities 5 and 3 give 2, so the quality-3 drop sorts first. Pieces and upgrade items
        /// compare as equal, and List.Sort is not stable, so their relative order is not
        /// guaranteed. Drops of different types log an error and compare equal;
        /// SortDropShowsByPinZhi passes only same-type lists.
        /// </summary>
        private int CompareDropShows(ZhanYiCfg.DropShow x, ZhanYiCfg.DropShow y)
        {
            if (x.Type == y.Type)
            {
                switch (x.Type)
                {
                    case EnumRewardType.Card:
                        CardCfg cardCfgItemX = CardsCfg.Get(x.CfgId);
                        CardCfg cardCfgItemY = CardsCfg.Get(y.CfgId);
                        int quality = cardCfgItemX.Quality;
                        int otherQuality = cardCfgItemY.Quality;
                        int retINT = quality - otherQuality;
                        return retINT;
                    case EnumRewardType.Equip:
                        EquipmentCfg equipmentCfgItemX = CfgGenericity<EquipmentCfg>.Get(x.CfgId);
                        EquipmentCfg equipmentCfgItemY = CfgGenericity<EquipmentCfg>.Get(y.CfgId);
                        quality = equipmentCfgItemX.Quality;
                        otherQuality = equipmentCfgItemY.Quality;
                        return (quality - otherQuality);
                    case EnumRewardType.Piece:
                        return 0;
                    case EnumRewardType.EquipUpgradeItem:
                        return 0;
                }
            }
            GameDebug.LogError("--->ZhanYiPanel.CompareDropShows.DropShows Type Not Same,Can not compare.");
            return 0;
        }

        /// <summary>
        /// A delay within 0.00001 of zero waits for the end of the current frame; any other value
        /// waits that many seconds.
        /// </summary>
        private IEnumerator DelayCornroutine(float delta = 0) //时间间隔 
        {
            if (Math.Abs(delta) < 0.00001f)
            {
                yield return new WaitForEndOfFrame();
            }
            else
            {
                yield return new WaitForSeconds(delta);
            }
        } 

        /// <summary>
        /// Splits the selected entry's drops by type, sorts each group by ascending quality, and
        /// joins the groups in the order Card, Equip, Piece, EquipUpgradeItem. Drops of any other
        /// type are logged and left out.
        /// </summary>
        private List<ZhanYiCfg.DropShow> SortDropShowsByPinZhi()
        {
            List<ZhanYiCfg.DropShow> list = new List<ZhanYiCfg.DropShow>();
            ZhanYiCfg zhanYiCfg = CfgGenericity<ZhanYiCfg>.Get(this._mZhanYiProgress[this._mSelectZhanYi].CfgId);
            List<ZhanYiCfg.DropShow> dropShows = zhanYiCfg.DropShows;
            List<ZhanYiCfg.DropShow> cards = new List<ZhanYiCfg.DropShow>();
            List<ZhanYiCfg.DropShow> equips = new List<ZhanYiCfg.DropShow>();
            List<ZhanYiCfg.DropShow> pieces = new List<ZhanYiCfg.DropShow>();
            List<ZhanYiCfg.DropShow> upgradeItems = new List<ZhanYiCfg.DropShow>();
            foreach (ZhanYiCfg.DropShow show in dropShows)
            {
                switch (show.Type)
                {
                    case EnumRewardType.Card:
                        cards.Add(show);
                        break;

                    case EnumRewardType.Equip:
                        equips.Add(show);
                        break;

                    case EnumRewardType.Piece:
                        pieces.Add(show);
                        break;

                    case EnumRewardType.EquipUpgradeItem:
                        upgradeItems.Add(show);
                        break;

                    default:
                        GameDebug.LogError("--->ZhanYiPanel.SortDropShowsByPinZhi.tmpDropShow.Type ERROR! tmpDropShow.Type: " + show.Type);
                        break;
                }
            }
            cards.Sort(new Comparison<ZhanYiCfg.DropShow>(this.CompareDropShows));
            equips.Sort(new Comparison<ZhanYiCfg.DropShow>(this.CompareDropShows));
            pieces.Sort(new Comparison<ZhanYiCfg.DropShow>(this.CompareDropShows));
            upgradeItems.Sort(new Comparison<ZhanYiCfg.DropShow>(this.CompareDropShows));
            foreach (ZhanYiCfg.DropShow card in cards)
            {
                list.Add(card);
            }
            foreach (ZhanYiCfg.DropShow equip in equips)
            {
                list.Add(equip);
            }
            foreach (ZhanYiCfg.DropShow piece in pieces)
            {
                list.Add(piece);
            }
            foreach (ZhanYiCfg.DropShow upgradeItem in upgradeItems)
            {
                list.Add(upgradeItem);
            }
            // A copy of the joined order, so that list can be cleared and refilled from it below.
            List<ZhanYiCfg.DropShow> sorted = new List<ZhanYiCfg.DropShow>();
            foreach (ZhanYiCfg.DropShow dropShow in list)
            {
                sorted.Add(dropShow);
            }
            // The reordering depends on the configured drop count. With 3 drops the order is
            // [1,0,2], so ascending qualities 2,3,4 show as 3,2,4. With 4 it is [1,0,2,3], and
            // with 5 it is [2,1,3,4,0]. Any other count keeps the joined order.
            switch (dropShows.Count)
            {
                case 3:
                    list.Clear();
                    list.Add(sorted[1]);
                    list.Add(sorted[0]);
                    list.Add(sorted[2]);
                    break;

                case 4:
                    list.Clear();
                    list.Add(sorted[1]);
                    list.Add(sorted[0]);
                    list.Add(sorted[2]);
                    list.Add(sorted[3]);
                    break;

                case 5:
                    list.Clear();
                    list.Add(sorted[2]);
                    list.Add(sorted[1]);
                    list.Add(sorted[3]);
                    list.Add(sorted[4]);
                    list.Add(sorted[0]);
                    break;
            }
            return list;
        }
        #endregion

        #region 进入布阵界面
        /// <summary>
        /// Sets up the battle: BattleMgr's context gets the stage id and battle type. A formation
        /// context then lists the enemy troops and backups from the MonsterCfg named by the config.
        /// Each enemy gets its level from its card's BingZhongDengJi, with Hero false and ZhanFa 0.
        /// </summary>
        private void IntoBuZhenPanel(ZhanYiCfg zhanYiCfg)
        {
            ChapterBattleContext userData = new ChapterBattleContext();
            userData.StageId = zhanYiCfg.CfgId;
            Singleton<BattleMgr>.Instance.Context.UserData = userData;
            Singleton<BattleMgr>.Instance.Context.Type = BattleContext.BattleType.ZhanYi;
            BuZhenContext buZhenContext = new BuZhenContext();
            buZhenContext.Type = BuZhenContext.BuZhenType.ZhanYi;
            buZhenContext.StageId = zhanYiCfg.CfgId;
            buZhenContext.EnemyTroops = new List<BuZhenContext.UserData>();
            buZhenContext.EnemyTroopsBackups = new List<BuZhenContext.UserData>();
            MonsterCfg monsterCfg = CfgGenericity<MonsterCfg>.Get(zhanYiCfg.MonsterId);
            List<ArmyInfo> monsterList = monsterCfg.MonsterList;
            foreach (ArmyInfo info in monsterList)
            {
                BuZhenContext.UserData item = new BuZhenContext.UserData();
                item.CfgId = info.ArmyId;
                item.Position = info.ArmyPos;
                item.Hero = false;
                CardCfg card = CardsCfg.Get(item.CfgId);
                item.Level = card.BingZhongDengJi;
                item.ZhanFa = 0;
                buZhenContext.EnemyTroops.Add(item);
            }
            List<ArmyInfo> backups = monsterCfg.Backups;
            foreach (ArmyInfo backup in backups)
            {
                BuZhenContext.UserData backupData = new BuZhenContext.UserData();
                backupData.CfgId = backup.ArmyId;
                backupData.Position = backup.ArmyPos;
                backupData.Hero = false;
                CardCfg backupCard = CardsCfg.Get(backupData.CfgId);
                backupData.Level = backupCard.BingZhongDengJi;
                backupData.ZhanFa = 0;
                buZhenContext.EnemyTroopsBackups.Add(backupData);
            }
            // Called only after both enemy lists are filled.
            buZhenContext.ZhanLi = buZhenContext.GetZhanLi();
            ViewManager.GetInstance().ShowView<BuZhenJieMianPanel>(-1, buZhenContext, false);
            // Hides this panel rather than destroying it, so it is still registered when the
            // formation screen is left.
            ViewManager.GetInstance().GetView<ZhanYiPanel>().SetVisible(false);
        }
        #endregion
    }
}
