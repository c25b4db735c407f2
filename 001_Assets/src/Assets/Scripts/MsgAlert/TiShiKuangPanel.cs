/*
 * Shows a brief tip panel whose layout depends on how many icon-and-number entries it gets, and
 * closes it after 1.5 seconds or on a background click. Awake wraps the prefab in a TiShiKuang and
 * arranges its layout groups, text labels and slot objects into lists and triangular 3x3 tables.
 * onShow stores the context, activates the layout whose index equals the entry count, fills its
 * text and slots, and restarts the close timer. Both ways of closing hide the view and destroy it
 * through ViewManager.
 */
using System.Collections.Generic;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.MsgAlert
{
    public class TiShiKuangPanel : View
    {
        private TiShiKuang _tiShiKuang;

        private GameObject _baseGameObject;
        private GameObject _rootGameObject;
        private GameObject _bg;
        private Vector3 _mScale;//该ui对象的自身大小
        /// <summary>
        /// Id returned by TimeUtil.DelayCall; a positive value means a close call may be pending,
        /// and it is cancelled before a new one is scheduled.
        /// </summary>
        private int _timerId;

        private TiShiKuangContext _tiShiKuangContext;
        private List<GameObject> _leiXingGameObjects;
        private List<GameObject> _leiXingShuoMings;
        /// <summary>
        /// Row r holds the r+1 slots of layout LeiXing(r+1), e.g. row 1 holds Sprite21 and
        /// Sprite22; cells above the diagonal stay null.
        /// </summary>
        private GameObject[,] _sprites;
        private GameObject[,] _labels;

        protected override void Awake()
        {
            base.Awake();
            _baseGameObject = gameObject;
            _tiShiKuang = new TiShiKuang();
            _tiShiKuang.Init(gameObject);
            _rootGameObject = _tiShiKuang.RootObj;
            _bg = _tiShiKuang.BeiTelvarel;
            _leiXingGameObjects = new List<GameObject>();
            _leiXingGameObjects.Add(_tiShiKuang.LeiXing0);
            _leiXingGameObjects.Add(_tiShiKuang.LeiXing1);
            _leiXingGameObjects.Add(_tiShiKuang.LeiXing2);
            _leiXingGameObjects.Add(_tiShiKuang.LeiXing3);
            _leiXingShuoMings = new List<GameObject>();
            _leiXingShuoMings.Add(_tiShiKuang.txt_ShuoMing0);
            _leiXingShuoMings.Add(_tiShiKuang.txt_ShuoMing1);
            _leiXingShuoMings.Add(_tiShiKuang.txt_ShuoMing2);
            _leiXingShuoMings.Add(_tiShiKuang.txt_ShuoMing3);
            _sprites = new GameObject[3, 3];
            _sprites[0, 0] = _tiShiKuang.Sprite11;
            _sprites[1, 0] = _tiShiKuang.Sprite21;
            _sprites[1, 1] = _tiShiKuang.Sprite22;
            _sprites[2, 0] = _tiShiKuang.Sprite31;
            _sprites[2, 1] = _tiShiKuang.Sprite32;
            _sprites[2, 2] = _tiShiKuang.Sprite33;
            _labels = new GameObject[3, 3];
            _labels[0, 0] = _tiShiKuang.txt_Number11;
            _labels[1, 0] = _tiShiKuang.txt_Number21;
            _labels[1, 1] = _tiShiKuang.txt_Number22;
            _labels[2, 0] = _tiShiKuang.txt_Number31;
            _labels[2, 1] = _tiShiKuang.txt_Number32;
            _labels[2, 2] = _tiShiKuang.txt_Number33;
            ViewManager.GetInstance().addView(this);

        }

        private void OnClick(GameObject go)
        {
            Hide();
            ViewManager.GetInstance().Destroy<TiShiKuangPanel>();
        }

        protected override void onDestroy()
        {
            // Removes the handler added in onInit, so the background listener no longer calls into
            // the destroyed panel.
            UIEventListener.Get(_bg).onClick -= OnClick;
        }

        protected override void onHide(System.Type childView = null)
        {
            
        }

        protected override void onInit()
        {
            Awake();
            layer = LAYER_ALERT;
            mHideSceneOnShow=false;
            // This scale is the target that PlayAnimation tweens back to.
            _mScale = _baseGameObject.transform.localScale;
            UIEventListener.Get(_bg).onClick += OnClick;
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            if (param != null)
            {
                gameObject.SetActive(true);
                _tiShiKuangContext = (TiShiKuangContext)param;
                FillTiShiKuang();
                if (_timerId > 0)
                {
                    TimeUtil.CancelCall(_timerId);
                }
                // Showing again before the timer fires cancels the old call, so the panel stays
                // for 1.5 seconds after the latest show.
                _timerId = TimeUtil.DelayCall(1.5f, OnTimeOut, new object[0]);
            }
        }

        private void OnTimeOut(object[] args)
        {
            Hide();
            ViewManager.GetInstance().Destroy<TiShiKuangPanel>();
        }

        private void PlayAnimation()
        {
            // Starts at 0.3 scale and tweens over 0.2 seconds to the stored scale.
            _rootGameObject.transform.localScale = new Vector3(0.3f, 0.3f);
            TweenScale.Begin(_rootGameObject, 0.2f, _mScale);
        }

        private void FillTiShiKuang()
        {
            // The entry count is the layout index: for example, 2 entries show LeiXing2.
            var count = _tiShiKuangContext.TiShisList.Count;
            ShowTiShiType(count);//根据类型，显示对应类型的提示框
        }

        void ShowTiShiType(int type)
        {
            for (var i = 0; i < _leiXingGameObjects.Count; i++)
            {
                // Only the layout whose index equals the count stays active.
                _leiXingGameObjects[i].SetActive(type == i);
            }
            FillLeiXing(type);
        }

        private void FillLeiXing(int index)
        {
            SetLabelText(_leiXingShuoMings[index], _tiShiKuangContext.ShuoMing);
            // For index 2 this fills _sprites[1,0] and _sprites[1,1] and the matching labels from
            // entries 0 and 1; index 0 runs no iterations and sets only the text.
            for (var i = 0; i < index; i++)
            {
                SetUISpriteName(_sprites[index - 1, i], _tiShiKuangContext.TiShisList[i].Atlas, _tiShiKuangContext.TiShisList[i].Sprite, false, false);
                SetLabelText(_labels[index - 1, i], _tiShiKuangContext.TiShisList[i].Number.ToString());
            }
        }
    }
}
