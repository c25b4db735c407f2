/*
 * Keeps at most one guide view on screen. Init fills a table that maps a behavior type to a prefab
 * name. ShowView destroys the current view and loads a new one from Resources under the UI camera.
 * Load adds the GuideView script whose class name equals the prefab name. ShowView then sets the
 * view's depth and collider, adds a child named after the behavior, and calls OnShow. DesotroyView
 * removes a view's object and is called by GuideBehavior.FinsihThis.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.UI;
using System;

namespace Assets.Scripts.Guide
{
    public sealed class GuideViewManger :MonoBehaviour
    {
        private GuideViewManger() { }
        public static GuideViewManger Ins = new GuideViewManger();

        /// <summary>
        /// 消息提示面板的路径获状态
        /// </summary>
        private const string guideFolderPaht = "UI/Guide/";
        /// <summary>
        /// 路径字典
        /// </summary>
        private Dictionary<eGuideBehavior, string> _pathDic = new Dictionary<eGuideBehavior, string>();
        /// <summary>
        /// 组建，行为，上下文的绑定
        /// </summary>
        struct gBContext
        {
            public string viewPath;
            public string scriptType;
        }


        private GuideView _curView;
        /// <summary>
        /// 当前的View
        /// </summary>
        public GuideView CurView { get { return _curView; } }
        /// <summary>
        /// 初始化 和 加载view
        /// </summary>
        public void Init()
        {            
            // Init must run before ShowView, or Load finds no path. A second call throws, because
            // Dictionary.Add rejects keys already present. gDialog has no entry.
            _pathDic.Add(eGuideBehavior.gMainUIRotate, "Guide_B02_RotateMain");
            _pathDic.Add(eGuideBehavior.gButtonClick, "Guide_B03_Button");
            _pathDic.Add(eGuideBehavior.gHelperArmy, "Guide_B04_HelperArmy");
            _pathDic.Add(eGuideBehavior.gTipsMsg, "Guide_B05_TipsMsg");    
            _pathDic.Add(eGuideBehavior.gGuideGetResouce, "Guide_B06_GetRes");    
            _pathDic.Add(eGuideBehavior.gPauseGame, "Guide_B07_PauseGame");
            _pathDic.Add(eGuideBehavior.gZoneClick, "Guide_B08_ZoneClick");
            _pathDic.Add(eGuideBehavior.gFormation, "Guide_B09_Formation");
            _pathDic.Add(eGuideBehavior.gSlider, "Guide_B10_Slider");
            _pathDic.Add(eGuideBehavior.gSpecial01, "Guide_B20_Special01");
        }
        
        public GuideView ShowView(eGuideBehavior gbType, GuideBehavior viewBehavior,object args=null, int layer = 1000)
        {
            //找到资源---1.层级正常显示在顶部2.打开资源，作为子对象挂载3.作为脚本挂载
            if (_curView != null)
            {
                // After DesotroyView this field still holds the destroyed view, but Unity's
                // overloaded null check treats a destroyed object as null, so this step is then
                // skipped.
                UnityEngine.Object.DestroyImmediate(_curView.gameObject);
            }

            _curView = Load(gbType);
            // The layer defaults to 1000 from ShowGuideView, and the collider is widened to 2000
            // by 2000 units in x and y.
            _curView._Panel.depth = layer;
            _curView._BoxCollider.size = new Vector3(2000F, 2000F, 1F);

            // This is an empty marker child named from the item ID and index; for example, item 12
            // step 3 gives "12_3".
            GameObject obj = new GameObject(""+viewBehavior.GuideItemID+"_"+viewBehavior.Index);
            obj.transform.parent = _curView.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            _curView.OnShow(args, viewBehavior);
            return _curView;
        }

        private GuideView Load(eGuideBehavior gbType)
        {
            if (gbType == eGuideBehavior.gNone)
                return null;

            if (!_pathDic.ContainsKey(gbType))
            {
                GameDebug.LogError("No Path!");
                return null;
            }

            // The prefab path is the folder plus the table entry; for example, gButtonClick loads
            // "UI/Guide/Guide_B03_Button".
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(guideFolderPaht+_pathDic[gbType])) as GameObject;
            // Strips the "(Clone)" suffix that Instantiate adds to the name.
            obj.name = obj.name.Replace("(Clone)", string.Empty);
            obj.transform.parent = ViewManager.Ins.uiCamera.transform;
            obj.transform.localScale = Vector3.one;
            // The script is added by the same name string, so each prefab name must also be a
            // GuideView subclass name. Adding it runs GuideView.Awake, which positions the object
            // and creates the _Panel and _BoxCollider that ShowView configures.
            GuideView view = (GuideView)obj.AddComponent(_pathDic[gbType]);
            return view;
        }


        public void DesotroyView(GuideView view)
        {
            if (view != null)
            {
                UnityEngine.Object.DestroyImmediate(view.gameObject);
            }
        }

    }
}
