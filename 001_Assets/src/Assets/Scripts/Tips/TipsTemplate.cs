/*
 * Abstract base for tips that place themselves next to a caller transform. onShow forwards to
 * DoInOnShow, which has the subclass fill its widgets through InitInfo and supply the anchor
 * through GetCaller. It then positions the tip on the side opposite the anchor's offset from UI
 * Root. Every frame, Update runs DoInUpdate, which passes Utils.ClickBgClose the EquipTipsBK name
 * and a callback that destroys the tip through ViewManager.
 */
using System;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Tips
{
    public abstract class TipBase : Assets.Scripts.UI.View
    {
        private Transform _call;
        protected override void onDestroy()
        {
        }

        protected override void onInit()
        {
        }

        protected virtual void DoInUpdate()
        {
            // Destroying by GetType() closes the concrete subclass, e.g. HuoBiTips, rather than
            // TipBase.
            Utils.ClickBgClose(this, new []{"EquipTipsBK"}, s => ViewManager.Ins.Destroy(GetType()));
        }

        private void Update()
        {
            DoInUpdate();
        }

        protected abstract Transform GetCaller(TipInfoBase infoBase);
        protected abstract void InitInfo(TipInfoBase info);

        protected virtual void DoInOnShow(object param = null, Type childView = null)
        {
            // A null parameter, or one that is not a TipInfoBase, returns silently and leaves the
            // tip unfilled and unmoved.
            TipInfoBase infoBase = param as TipInfoBase;
            if (infoBase == null)
                return;
            InitInfo(infoBase);
            // _call must be set before CountClickPosToUiRoot runs, because the walk starts from
            // it.
            _call = GetCaller(infoBase);
            Vector3 pos = CountClickPosToUiRoot();
            Transform temp = gameObject.transform.parent;
            // Parenting to the caller for a moment makes localPosition an offset from it;
            // restoring the parent keeps the world position.
            gameObject.transform.parent = _call;
            // Using >= sends a zero coordinate to the first choice, so every position gets a
            // corner; e.g. (0, -20) gives (-176.7, 117.3).
            float xpos = pos.x >= 0 ? -176.7f : 209.36f;
            float ypos = pos.y >= 0 ? -155.7f : 117.3f;
            gameObject.transform.localPosition = new Vector3(xpos, ypos, -100);
            gameObject.transform.parent = temp;
        }

        protected virtual Vector3 CountClickPosToUiRoot()
        {
            Transform calcTran = _call;
            Vector3 distance = calcTran.localPosition;
            while (calcTran.parent != null && !calcTran.parent.name.Equals("UI Root"))
            {
                distance += calcTran.parent.localPosition;
                calcTran = calcTran.parent;
            }
            return distance;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            DoInOnShow(param, childView);
        }
    }
}
