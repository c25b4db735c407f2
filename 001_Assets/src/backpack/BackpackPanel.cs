/*
 * Hosts the backpack's tab strip and switches between catalog views such as goods, DNA, equipment
 * and material. onShow reads an InParam for the starting catalog and for whether the title menu is
 * shown. A margin button click sets the catalog from the digit that its parent's name starts with.
 * OpenInvetoryCatalog shows the chosen view through ViewManager above this panel, caches it in
 * dicCatalogs and hides the other cached views; onDestroy destroys every cached view.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.UI;
using GameServer.Proto;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameServer.Proto.Protocol;
using Assets.Scripts.Equipment;
using cfg;
namespace Assets.Scripts.Backpack
{
	public class BackpackMainPanel: View
	{
        /// <summary>
        /// Passed as the onShow parameter; it must be non-null, since onShow reads its fields
        /// without checks.
        /// </summary>
        public class InParam
        {
            public EnBackPackPanel currentBPcatalog;
            public FromWhichPanel fromWhich;
        }
        public BackpackMainPanel() : base()
		{
		}
        #region private Regions *************************
        private GameObject Root;
        private GameObject _btnClose;
        private GameObject _marginButtonParent;
        private EnBackPackPanel currentBPcatalog;//关联item:EnBackPackPanel，当到达最后一个item才释放
        /// <summary>
        /// Indexed by the EnBackPackPanel value, so the order of the margin button children must
        /// follow the enum's numbering.
        /// </summary>
        private UIToggle[] MarginButtons;//记录边框button
		/// <summary>
		/// Only the first view shown during this panel's life plays its slide-in tween.
		/// </summary>
		private bool _isFirstShow = true;
        /// <summary>
        /// Holds at most one view per catalog and keeps the first instance registered.
        /// </summary>
        private Dictionary<EnBackPackPanel, View> dicCatalogs = new Dictionary<EnBackPackPanel, View>();
        private InParam mInParam;
        //菜单组件
        private UITitlePanel mTitlePanel;
		#endregion
		#region Base Function
		//--------------------------------------------------
		///<summary>
		///<Desc>
		/// 这是new机制，大部分构造函数不要有任何操作
		///</Desc>
		///</summary>
		protected override void Awake()
		{
			base.Awake();
            ViewManager.Ins.addView(this);
            mTitlePanel = AddComponentIfNotExist<UITitlePanel>(gameObject);
            mTitlePanel.EnableUpBackground(true);
			Root = gameObject;
			_btnClose = Root.FindChildGameObject("btn_Return");
            _marginButtonParent = Root.FindChildGameObject("Obj/Marginbutton");
            
            MarginButtons = new UIToggle[_marginButtonParent.transform.childCount];
            for (int i = 0; i < _marginButtonParent.transform.childCount; i++)
            {
                // Each margin button's clickable part is its buttonBk child; the parent's name
                // carries the catalog number.
                GameObject child = _marginButtonParent.transform.GetChild(i).Find("buttonBk").gameObject;
                MarginButtons[i] = child.GetComponent<UIToggle>();
				UIEventListener.Get(child).onClick = OnMarginButtonClick;
            }

			AddButtonEvent();
            EventResgit();
		}
		//-------------------------------------------------
		protected override void onDestroy()
		{
            foreach (var item in dicCatalogs)
			{
                // Destroys by view type through ViewManager, so a catalog view does not outlive
                // this panel.
                ViewManager.GetInstance().Destroy(item.Value.GetType());
			}
		}
		//-------------------------------------------------
		protected override void onInit()
		{
			
		}
        //-------------------------------------------------
        /// <summary>
        /// 打开界面
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            mInParam = (InParam)param;
            currentBPcatalog = mInParam.currentBPcatalog;
            // The title menu is shown only when the panel is opened from MainUIPanel.
            mTitlePanel.SetMenuVisible(mInParam.fromWhich == FromWhichPanel.MainUIPanel);
			//只有当点击此按钮时这个按钮会响应，但是当TweenPositon播放结束时，会直接调用face方法激活此按钮组件，但实际上此按钮没有响应，直接后果就是ObjScroll不会显示，issue3535
			MarginButtons[(int)currentBPcatalog].startsActive = true;
            OpenInvetoryCatalog();
        }
		void EventResgit()
		{
		}

		void EventRemove()
		{
		}

		#endregion
        
        #region AddButton
        private void AddButtonEvent()
        {
        }
        #endregion
        //-------------------------------------------------
        #region OpenFunction
        /// <summary>
        /// 使普通物品View替代Table-ObjScroll的物品清单，并且管理物品View
        /// </summary>
        private void OpenInvetoryCatalog()
        {
			//根据EnBackpackPanel来获取View
			switch (currentBPcatalog)
            {
                case EnBackPackPanel.BackpackGoods:
					ShowPanelAndAddDic<BackpackGoodsPanel>(EnBackPackPanel.BackpackGoods);
					HideOtherCatalog(currentBPcatalog);
                    break;
				case EnBackPackPanel.BackpackDNA:
					ShowPanelAndAddDic<BackpackDNAPanel>(EnBackPackPanel.BackpackDNA);
					HideOtherCatalog(currentBPcatalog);
                    break;
                case EnBackPackPanel.BackpackEquip:
                    ShowPanelAndAddDic<BackpackEquipPanel>(EnBackPackPanel.BackpackEquip);
					HideOtherCatalog(currentBPcatalog);
                    break;
                case EnBackPackPanel.BackpackMaterial:
                    ShowPanelAndAddDic<BackpackMaterialPanel>(EnBackPackPanel.BackpackMaterial);
					HideOtherCatalog(currentBPcatalog);
                    break;
                // Unknown values fall back to the goods catalog and switch again, which lands in
                // the first case.
                default://默认
                    currentBPcatalog = EnBackPackPanel.BackpackGoods;
                    OpenInvetoryCatalog();
                    break;
            }
        }
		#endregion
	    #region function
		void ShowPanelAndAddDic<T>( EnBackPackPanel enBckpack) where T:BackpackView
		{
			// The child is shown 15 depth units above this panel, so depth 10 gives 25 and the
			// child draws over the main panel.
			int pNewDepth = this.transform.GetComponent<UIPanel>().depth;
            ViewManager.Ins.ShowView<T>(pNewDepth + 15, null, false);
            View childView = (View)ViewManager.Ins.GetView<T>();
            if (_isFirstShow)
            {
                childView.transform.Find("Obj").GetComponent<TweenPosition>().Play(true);
            }
            _isFirstShow = false;
            if (!dicCatalogs.ContainsKey(enBckpack))
            {
                dicCatalogs.Add(enBckpack, childView);
            }	
		}
        //-------------------------------------------------
        private void HideOtherCatalog(EnBackPackPanel currentCatalog)
        {
            foreach (var item in dicCatalogs)
            {
                if (item.Key != currentCatalog)
                {
					// Hidden views stay cached and are shown again by ShowPanelAndAddDic when
					// their tab is picked again.
					item.Value.Hide();
                }
            }
        }
        private void DestroyOtherCatalog(EnBackPackPanel currentCatalog)
        {
            foreach (var item in dicCatalogs)
            {
                if (item.Key != currentCatalog)
                {
                    item.Value.Destroy();
                }
            }
        }
	    #endregion
        #region CommonFunction
        //激活边框栏按钮时响应，这个按钮类似UIToggle的单一性，但能够响应点击事件(即使已经被激活的也可以响应)
        private void OnMarginButtonClick(UnityEngine.GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            // Only the first character is read, so a parent whose name starts with "2" gives
            // catalog 2; a non-digit first character makes int.Parse throw.
            int mParam = int.Parse(go.transform.parent.name.Substring(0,1));
			
            // The cast does not check range; numbers outside the enum reach OpenInvetoryCatalog's
            // default case and open goods.
            currentBPcatalog = (EnBackPackPanel)mParam;
            //重新索引table
            OpenInvetoryCatalog(); ;
        }
		public IEnumerator RePositionTable(UITable table){
			// Yielding a value that is not a yield instruction waits one frame, so Reposition runs
			// on the next frame.
			yield return true;
			table.GetComponent<UITable>().Reposition();
		}
        #endregion
    }
}
