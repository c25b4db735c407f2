/*
 * Base class for one configured guide step. Init copies a table row (item ID, index, type, args)
 * and listens on an EventCenter code that GuideMgr builds from the item ID and index. When that
 * code is dispatched, OnBeginBehavior records an error-message suffix and calls the
 * DecodeInputArgs hook that subclasses override. FinsihThis destroys any shown guide view and then
 * runs OnFinishBehavior. OnFinishBehavior dispatches the matching off code with this step's index
 * and removes the on-code listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Guide
{
    public class GuideBehavior
    {
        public int GuideItemID
        {
            private set;
            get;
        }

        public int Index 
        { 
            set; 
            get; 
        }

        public eGuideBehavior Type
        {
            set;
            get;
        }

        public List<string> Args = new List<string>();

        public GuideView _guideView;

        /// <summary>
        /// _trigerOnCode starts this step and _trigerOffCode is dispatched when it ends;
        /// RegistTrigerEvent sets both.
        /// </summary>
        string _trigerOnCode;
        string _trigerOffCode;

        public string _cfgIDErrorMsg;

        /// <summary>
        /// Init when load the file 
        /// </summary>
        public virtual void Init(cfg.GuideBehaStru data)
        {
            GuideItemID = data.guideItemID;
            Index = data.Index;
            Type = data.Type;
            Args = data.Args;            


            // Index must be assigned above first, because RegistTrigerEvent builds both codes from
            // the Index property and not from its parameter alone.
            RegistTrigerEvent(GuideItemID);
        }

        /// <summary>
        /// Listen the Onbegin event 
        /// </summary>
        protected virtual void RegistTrigerEvent(int guideItemID)
        {            
            _trigerOnCode = GuideMgr.GetTrigerCode(guideItemID,Index,true);
            _trigerOffCode = GuideMgr.GetTrigerCode(guideItemID,Index,false);
            Singleton<EventCenter>.Instance.AddListener(_trigerOnCode, OnBeginBehavior);
        }

        /// <summary>
        /// analysis the args, and check it if has error !!!
        /// </summary>
        protected virtual void DecodeInputArgs() { }

        /// <summary>
        /// Here to begin the real Behavior
        /// </summary>
        protected virtual void OnBeginBehavior(string eventCode , object args) 
        {            
            // This is set before DecodeInputArgs so that subclass error logs can append the item
            // ID and index, e.g. " GuideItemID: 12 Behavior: 3".
            this._cfgIDErrorMsg = " GuideItemID: " + GuideItemID + " Behavior: " + Index;
            DecodeInputArgs(); 
        }

        protected virtual void BeforDisPatchFinish() { }
        /// <summary>
        /// this is the end of this behavior ！！
        /// </summary>
        protected  void OnFinishBehavior(string eventCode , object args)
        {
            // The hook runs first, before listeners of the off code react to the dispatch below.
            BeforDisPatchFinish();

            //通知外界此Behavior已经完成, Dispatch 会引起MGR里的监听接受者去进行处理                
            Singleton<EventCenter>.Instance.DispatchEvent(_trigerOffCode, this.Index);
            // The on-code listener is removed only here, after the off code has been dispatched.
            Singleton<EventCenter>.Instance.RemoveListener(_trigerOnCode, OnBeginBehavior);
        }

        protected void ShowGuideView(eGuideBehavior gbType, GuideBehavior viewBehavior, object args = null, int layer = 1000)
        {
            _guideView = GuideViewManger.Ins.ShowView(gbType, viewBehavior, args, layer);     
        }

        public void FinsihThis()
        {
            if (_guideView != null)
            {
                GuideViewManger.Ins.DesotroyView(_guideView);
            }
            // Index is passed as args, but OnFinishBehavior ignores both of its parameters and
            // dispatches this.Index itself.
            this.OnFinishBehavior(null, this.Index);
        }

        public static bool GetBool(string str)
        {
            bool b = false;
            try 
	        {	        
		        // The string is parsed as an integer and then converted: "0" gives false, and "1"
		        // or "2" gives true. Text such as "true" fails int.Parse, logs the error and
		        // returns false.
		        b = Convert.ToBoolean(int.Parse(str));
	        }
	        catch (Exception)
	        {	        
		        GameDebug.LogError("Please check your table config");
	        }
            return b;
        }
    }
}
