/*
 * Overhead HP bar for one army. Init caches the slider, panel and optional arrows child, then
 * shows and positions the bar. LateUpdate then moves it to the army's position every frame and
 * recomputes the fill from Hp and HpMax. UnInit detaches the army so the per-frame update stops.
 */
using Assets.Scripts.Battle.BattleLogic;
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    /// <summary>
    /// 部队头顶血条: 跟随部队, 显示血量比例
    /// </summary>
    public class GBattleBanner : MonoBehaviour
    {
        public Army Army { get; private set; }

        private UISlider _hp;
        private UIPanel _panel;
        private GameObject _arrows;

        public Vector3 WorldPos
        {
            get { return Army == null ? Vector3.zero : Army.Position; }
        }

        public void Init(Army army)
        {
            Army = army;
            _hp = GetComponentInChildren<UISlider>();
            _panel = GetComponent<UIPanel>();
            Transform arrows = transform.Find("arrows");
            _arrows = arrows == null ? null : arrows.gameObject;
            gameObject.SetActive(true);
            // Snaps into place immediately rather than waiting for the first LateUpdate.
            JustPosition();
        }

        public void UnInit()
        {
            Army = null;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SortShowDepth(int depth)
        {
            if (_panel != null) _panel.depth = depth;
        }

        public void ChangeHp(float hpPercent)
        {
            // While an army is attached, the next LateUpdate overwrites this value with Hp /
            // HpMax.
            if (_hp != null) _hp.value = hpPercent;
        }

        public void ShowArrows(bool show)
        {
            if (_arrows != null) _arrows.SetActive(show);
        }

        public void JustPosition()
        {
            if (Army == null) return;
            transform.position = WorldPos;
            // The cast keeps the ratio fractional, e.g. Hp 30 of HpMax 120 gives 0.25. The HpMax >
            // 0 check avoids dividing by zero.
            if (_hp != null && Army.HpMax > 0) _hp.value = (float)Army.Hp / Army.HpMax;
        }

        void LateUpdate()
        {
            // LateUpdate runs after every Update, so the bar follows where the army moved this
            // frame.
            JustPosition();
        }
    }
}
