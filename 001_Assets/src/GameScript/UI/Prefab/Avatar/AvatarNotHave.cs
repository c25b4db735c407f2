/*
 * Fills one entry for an avatar the player can buy. Init stores the id, finds the icon sprite and
 * price label, and resets the object's local position and scale to the parent's origin and unit
 * size. It then shows the CfgAvatar icon and CostAmount1 for that id.
 */
using cfg;

using UnityEngine;

namespace Assets.Scripts.Avatar
{
    public class AvatarNotHave : MonoBehaviour
    {
        Transform _transform;

        int _avatarID;
        public int AvatarID
        {
            get { return _avatarID; }
        }
        UISprite _touXuang;
        UILabel _txtYuanBaoShuLiang;

        #region 初始化
        void FindObj()
        {
            _transform = transform;
            _touXuang = _transform.FindChild("TouXuang").GetComponent<UISprite>();
            _txtYuanBaoShuLiang = _transform.FindChild("txt_YuanBaoShuLiang").GetComponent<UILabel>();
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;
        }

        public void Init(int id)
        {
            _avatarID = id;
            FindObj();
            ShowAvatar();
        }

        #endregion

        #region 显示

        void ShowAvatar()
        {
            _touXuang.spriteName = CfgAvatar.Get(_avatarID).IconUrl;
            _txtYuanBaoShuLiang.text = CfgAvatar.Get(_avatarID).CostAmount1.ToString();
        }

        #endregion
    }
}
