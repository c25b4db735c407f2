/*
 * Places one opponent marker on the formation grid from a BuZhenContext.UserData record. Init
 * caches the base sprite and name label, keeps the record, activates the object and calls Show.
 * Show looks up the card config for the record's CfgId to get the name, sets the base sprite and
 * positions the marker. The record's Position goes through FormationMgr.LeftToRight and
 * PositionToXY, and the OppMatCell2UI matrix gives the local position. SortShowDepth and
 * GetLocalPosition let a caller order and compare markers.
 */
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.BuZhen
{
    public class UIBuZhenOpponentItem : MonoBehaviour
    {
        private UISprite _mBaseSprite;
        private UILabel _mHeroName;

        private void Awake()
        {
            _mBaseSprite = transform.Find("OppBase").gameObject.GetComponent<UISprite>();
            _mHeroName = transform.Find("OppBase/OppFighter/OppName").gameObject.GetComponent<UILabel>();
        }

        private BuZhenContext.UserData _mUserData;

        public void Init(int pos, BuZhenContext.UserData userData)
        {
            // Calling Awake directly fills the widget fields before Show runs, even when Unity has
            // not run Awake on this object yet.
            Awake();
            _mUserData = userData;
            gameObject.SetActive(true);
            Show();
        }

        private void SetPosition()
        {
            Vector3 resultPos;

            // The slot comes from the stored record, so Init must have run before this is called.
            IndexToVector3(_mUserData.Position, out resultPos);
            transform.localPosition = resultPos;
        }

        private void IndexToVector3(int index, out Vector3 result)
        {
            // The index is reordered first, then converted to grid x/y, then mapped by the matrix
            // with z kept at 0.
            index = FormationMgr.LeftToRight(index);
            var mx = 0f;
            var my = 0f;
            FormationMgr.PositionToXY(index, ref mx, ref my);
            result = FormationMgr.OppMatCell2UI.MultiplyPoint(new Vector3(mx, my, 0));
        }


        public void Show()
        {
            // Nothing changes while the marker or any parent is inactive, so the widgets keep
            // their old values until Show runs again.
            if (gameObject.activeInHierarchy)
            {
                var cfgId = _mUserData.CfgId;
                var heroName = string.Empty;
                var sprite = string.Empty;

                if (_mUserData.Hero)
                {
                    var tHeroCfg = cfg.CardsCfg.Get(cfgId);
                    heroName = tHeroCfg.Name;
                    sprite = "XuanZhong2";
                }
                else
                {   //别管是不是monster，这些全是“Card”
                    var tHeroCfg = cfg.CardsCfg.Get(cfgId);
                    heroName =tHeroCfg.Name;
                    sprite = "XuanZhong2";
                }
                _mHeroName.text = heroName;
                _mBaseSprite.spriteName = sprite;
                SetPosition();
            }
        }

        public void SortShowDepth(int baseDepath)
        {
            // Only the name label takes a depth, and it is set to baseDepath itself.
            _mHeroName.depth = baseDepath++;
        }

        public Vector3 GetLocalPosition()
        {
            return transform.localPosition;
        }
    }
}
