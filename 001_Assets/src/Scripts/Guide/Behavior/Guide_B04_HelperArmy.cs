/*
 * Lets the player place a helper army during the guide by clicking through this view onto the
 * scene. A click first raycasts from the main camera onto the battle grid and checks that the cell
 * is free and within the allowed rows. It then finds the nearest UI collider under the pointer,
 * other than this view, and calls that collider's click handler. The step ends only when the
 * DeployHelpArmyOff event arrives after that click.
 */
using UnityEngine;
using System.Collections.Generic;
using static Assets.Scripts.Public.Utils;
using System.Linq;

namespace Assets.Scripts.Guide
{
    public class Guide_B04_HelperArmy : GuideView
    {
        GBehaHelperArmy _myBehavior;
        BoxCollider _tarBtn;

        protected override void OnAwake()
        {
            base.OnAwake();
        }

        public override void OnShow(object args, GuideBehavior viewBehavior)
        {
            base.OnShow(args, viewBehavior);
            _myBehavior = viewBehavior as GBehaHelperArmy;
            UIEventListener.Get(gameObject).onClick += OnTarBtnClick;
        }

        void OnTarBtnClick(GameObject btn)
        {
            if (GetSceneRegion() == -1)
            {
                Assets.Scripts.MsgAlert.AlertBox.Show("请在正确位置放置援军", true);
                return;
            }

            _tarBtn = FindRightBoxC();

            if (_tarBtn == null)
            {
                GameDebug.Log("Can't Find Target Button! Mouse: " + Input.mousePosition);
                return;
            }
            UIEventListener.VoidDelegate vd = UIEventListener.Get(_tarBtn.gameObject).onClick;

            if (vd == null)
            {
                GameDebug.Log("Can't Find Target Button's Handle! Button: " + _tarBtn.name);
                return;
            }

            // Subscribed before the forwarded click runs, so the event is caught even if it is
            // raised during that call. AfterDeploy unsubscribes before finishing.
            Singleton<EventCenter>.Instance.AddListener(EventStr.DeployHelpArmyOff, AfterDeploy);

            if (vd != null)
                vd.Invoke(_tarBtn.gameObject);
        }

        void AfterDeploy(string name, object data)
        {
            Singleton<EventCenter>.Instance.RemoveListener(EventStr.DeployHelpArmyOff, AfterDeploy);

            OnFinish(null);
        }

        void OnFinish(GameObject btn)
        {
            _myBehavior.FinsihThis();
        }

        BoxCollider FindRightBoxC()
        {
            Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] hits = Physics.RaycastAll(ray);
            BoxCollider result = null;
            // Hits are sorted nearest first, and the first hit that is not this view decides the
            // result. If that collider is not a BoxCollider, the result is null and no farther hit
            // is tried.
            var list = hits.ToList().OrderBy(s => s.distance).ToList();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].collider.gameObject == gameObject)
                {
                    continue;
                }
                result = list[i].collider as BoxCollider;
                break;
            }

            return result;
        }

        private int GetSceneRegion()
        {
            // Returns the grid cell index under the pointer. It returns -1 when the ray hits
            // nothing, when the cell holds an attacker army position, or when its row is past the
            // maximum army row.
            int idx = -1;

            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                SVector2 lb = Singleton<ArmyUtils>.Instance.LeftBottomPos;
                float interval = Singleton<ArmyUtils>.Instance.ArmysInterval;

                // The hit is flattened to y = 0, and the same interval is used for both grid axes.
                Vector3 hitPosition = new Vector3(hit.point.x, 0, hit.point.z);
                idx = hitPosition.GetIdxFromWorldCoordinates(lb, interval, interval, Singleton<ArmyUtils>.Instance.MaxRow);

                List<int> armysPosIdx = new List<int>(Singleton<Battle.Battle>.Instance.GetAttackerArmies().Count);
                lb.GetArmysPosIdx(armysPosIdx, interval, interval);
                for (int i = 0; i < armysPosIdx.Count; i++)
                {
                    if (idx == armysPosIdx[i])
                    {
                        return -1;
                    }
                }

                var row = hitPosition.GetRowFromPosition(lb, interval);
                int maxRow = lb.GetArmysMaxRow(interval);
                if (row > maxRow)
                {
                    GameDebug.LogError("put backup pos error. pos: " + idx);
                    idx = -1;
                }
            }

            return idx;
        }
    }
}
