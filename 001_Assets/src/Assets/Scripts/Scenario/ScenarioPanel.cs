/*
 * Plays a scripted dialogue from the ScenarioCfg passed as the show parameter. onShow resets the
 * index to zero, sets the background, hooks a click on the whole panel and renders the first line
 * through ShowDialog. Each click advances the index and renders that line; once the index passes
 * the last line, it calls ScenarioMgr.Instance.OnScenarioEnd instead.
 */
using System;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using UnityEngine;

namespace Assets.Scripts.Scenario
{
    //剧情对白面板：点击进入下一句，说完后结束剧情
    public class ScenarioPanel : View
    {
        private ScenarioCfg _mCfg;
        private int _mIndex;

        protected override void onShow(object param = null, Type childView = null)
        {
            _mCfg = (ScenarioCfg)param;
            _mIndex = 0;
            SetUISpriteName(transform.Find("Bg").gameObject, _mCfg.BgAtlas, _mCfg.BgSprite);
            UIEventListener.Get(gameObject).onClick = OnClickNext;
            ShowDialog();
        }

        public ScenarioDialog CurDialog
        {
            get { return _mCfg.dialogs[_mIndex]; }
        }

        private void ShowDialog()
        {
            var dlg = CurDialog;
            var hero = CfgGenericity<HeroCfg>.Get(dlg.heroTypeId);
            // The speaker's side picks which head node is shown, and the opposite node is hidden
            // so only one portrait is visible.
            var head = transform.Find(dlg.onTheLeft ? "Left" : "Right").gameObject;
            transform.Find(dlg.onTheLeft ? "Right" : "Left").gameObject.SetActive(false);
            head.SetActive(true);
            if (hero != null)
                SetUISpriteName(head, hero.HeroModelCfg.headAtlas, hero.HeroModelCfg.headSprite);
            SetLabelText(transform.Find("txt_Name").gameObject,
                dlg.isPlayer ? RoleMgr.Instance.RoleName : (hero != null ? hero.Name : ""));
            SetLabelText(transform.Find("txt_Dialog").gameObject, dlg.dialog);
        }

        private void OnClickNext(GameObject go)
        {
            if (++_mIndex < _mCfg.dialogs.Count)
                ShowDialog();
            else
                ScenarioMgr.Instance.OnScenarioEnd();
        }
    }
}
