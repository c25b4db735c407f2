/*
 * Places one opponent marker on the formation grid and fills it with fixed placeholder content.
 * Init caches the child widgets, stores the slot index, activates the object and calls Show. Show
 * sets the label to a constant prefix plus the index, sets fixed base and hero sprites, and
 * positions the marker. The slot index is passed through FormationMgr.LeftToRight and
 * PositionToXY, and the OppMatCell2UI matrix turns it into a local position.
 */
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.BuZhen
{
    public class OppItemTest : MonoBehaviour
    {
        private UISprite _mBaseSprite;
        private UISprite _mHeroSprite;
        private UILabel _mHeroName;
        private int _mPosition;


        /// <summary>
        /// Each child path must exist under this object, because Transform.Find returns null for a
        /// missing child and the .gameObject access then throws.
        /// </summary>
        private void Awake()
        {
            _mBaseSprite = transform.Find("OppBase").gameObject.GetComponent<UISprite>();
            _mHeroSprite = transform.Find("OppBase/OppFighter").gameObject.GetComponent<UISprite>();
            _mHeroName = transform.Find("OppBase/OppFighter/OppName").gameObject.GetComponent<UILabel>();
        }

        public void RefreshUI()
        {
            // activeSelf checks only this object, and Show also returns early unless the whole
            // parent chain is active.
            if (gameObject.activeSelf)
            {
                Show();
            }
        }

        public void Init(int pos)
        {
            // Calling Awake directly fills the widget fields before Show runs, even when Unity has
            // not run Awake on this object yet.
            Awake();
            _mPosition = pos;
            gameObject.SetActive(true);
            Show();
        }

        private void SetHeroSprite()
        {
            const string heroSprite = "NaiMaDuiFang";
            _mHeroSprite.spriteName = heroSprite;
            _mHeroSprite.MakePixelPerfect();
        }

        private void SetPosition()
        {
            Vector3 resultPos;

            IndexToVector3(_mPosition, out resultPos);
            transform.localPosition = resultPos;
        }

        private void IndexToVector3(int index, out Vector3 result)
        {
            index = FormationMgr.LeftToRight(index);
            var mx = 0f;
            var my = 0f;
            FormationMgr.PositionToXY(index, ref mx, ref my);
            result = FormationMgr.OppMatCell2UI.MultiplyPoint(new Vector3(mx, my, 0));
        }

        public void Show()
        {
            if (gameObject.activeInHierarchy)
            {
                const string heroName = "haha";
                // For position 4 the label reads the constant prefix followed by "4".
                var pos = heroName + _mPosition;
                const string sprite = "XuanZhong2";

                _mHeroName.text = pos;
                SetHeroSprite();
                _mBaseSprite.spriteName = sprite;
                SetPosition();
            }
        }
    }
}
