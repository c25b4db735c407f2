/*
 * Renders one chat message as a bubble with the sender's avatar, name, level, VIP level and sex
 * icon, and stretches the text background to fit the message. Init stores the message, binds the
 * child widgets, lays the bubble out, and exposes the result through ItemSize for the list that
 * positions it. Only bubbles created with isFrom set react to avatar clicks, which open the
 * sender's action popup; OnDestroy removes that click handler under the same condition.
 */
using System;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol.Chat;
using UnityEngine;

namespace Assets.Scripts.Chat
{
    public class ChatDialogBox : MonoBehaviour
    {
        public DateTime ChatDate { get; protected set; }

        private const float MinWidthPerLine = 100;
        private const float MaxWidthPerLine = 260;
        private const float OverFlowShiftTop = 30;
        private const float OverFlowShiftDown = 20;
        private const float OverFlowShiftLeft = 20;
        private const float OverFlowShiftRight = 20;

        /// <summary>
        /// Extra vertical space added below each bubble when ItemSize is computed, so stacked
        /// messages do not touch.
        /// </summary>
        private const float ItemGap = 30f;

        private const float GapX = 0;

        private const float GapY = 0;

        private Transform _transform;
        private UISprite _playerIcon;
        private UISprite _avatarKuang;
        private UISprite _avatar;
        private UILabel _name;
        private UISprite _chatBase;
        private Vector2 _baseSize;
        private UILabel _chatContent;
        private UISprite _chengHaoDengJi;
        private UISprite _chengHaoShuZi;
        private string _mAtlas = string.Empty;
        private SChatData _chatData;
        private GameObject _chengHao;
        private bool _mIsFrom;

        public Vector2 ItemSize;

        private UILabel _level;
        private UILabel _vip;
        private UISprite _female;
        private UISprite _male;

        private void FindObj()
        {
            _transform = transform;
            _playerIcon = _transform.FindChildGameObject("subd_PlayerIcon/PlayerIcon").GetComponent<UISprite>();
            _name = _transform.FindChild("txt_Name").GetComponent<UILabel>();
            _level = _transform.FindChildGameObject("txt_Level").GetComponent<UILabel>();
            _chatBase = _transform.FindChild("DuiHuaDi").GetComponent<UISprite>();
            _vip = _transform.FindChildGameObject("txt_Vip").GetComponent<UILabel>();
            _female = _transform.FindChildGameObject("Female").GetComponent<UISprite>();
            _male = _transform.FindChildGameObject("Male").GetComponent<UISprite>();
            _chatContent = _transform.FindChild("DuiHuaDi/Content").GetComponent<UILabel>();

            // Captures the background size as authored in the prefab, before Show resizes it.
            _baseSize = new Vector2(_chatBase.width, _chatBase.height);
            _mAtlas = Utils.GetString(Resource.StringsConst.ATLAS_TONG_YONG_SMALL);

            // Resets the local transform so the caller can place the bubble afterwards, whatever
            // the prefab's saved offset or scale.
            _transform.localPosition = Vector3.zero;
            _transform.localScale = Vector3.one;
        }

        /// <summary>
        /// The order matters here: _chatData must be set before Show reads it, and FindObj must
        /// bind the widgets before Show writes to them.
        /// </summary>
        public void Init(SChatData data, bool isFrom)
        {
            _chatData = data;
            _mIsFrom = isFrom;
            ChatDate = _chatData.Time;
            FindObj();
            Show();
            if (_mIsFrom)
            {
                AddDelegate();
            }
        }

        private void Show()
        {
            AvatarCfg avatarData = CfgGenericity<AvatarCfg>.Get(_chatData.FromAvatarId);
            View.SetUiSpriteName(_playerIcon, avatarData.AtlasUrl, avatarData.IconUrl);
            _name.text = _chatData.FromName;
            _level.text = _chatData.SenderSnapshot.Level.ToString();
            _vip.text = _chatData.SenderSnapshot.VipLv.ToString();
            _female.gameObject.SetActive(!_chatData.SenderSnapshot.Sex);
            _male.gameObject.SetActive(_chatData.SenderSnapshot.Sex);
            ShowChengHao();
            _chatContent.text = _chatData.Content;
            // Wrapping only starts once the natural text width passes 260; below that, the label
            // keeps its single-line width and the background height stays as authored.
            if (_chatContent.localSize.x > MaxWidthPerLine)
            {
                _chatContent.overflowMethod = UILabel.Overflow.ResizeHeight;
                _chatContent.width = (int)MaxWidthPerLine;
                // Example: with the width fixed at 260, the background becomes 20 + 260 + 20 = 300
                // wide and 30 + label height + 20 tall.
                _chatBase.height = Mathf.CeilToInt(OverFlowShiftTop + _chatContent.height + OverFlowShiftDown);
                _chatBase.width = Mathf.CeilToInt(OverFlowShiftLeft + _chatContent.width + OverFlowShiftRight);

                // When IsContainChinese returns true, the label is snapped to pixel-perfect size
                // and the background height drops the 20-pixel bottom padding.
                if (PublicFunExt.IsContainChinese(_chatData.Content))
                {
                    _chatContent.MakePixelPerfect();
                    _chatBase.height = Mathf.CeilToInt(OverFlowShiftTop + _chatContent.height);
                    _chatBase.width = Mathf.CeilToInt( OverFlowShiftLeft  + _chatContent.width + OverFlowShiftRight);
                    _chatBase.MakePixelPerfect();
                }
            }

            // Runs for every message, so the background is always 40 wider than the label; for
            // example, a 180-wide label gives a 220-wide background.
            _chatBase.width = Mathf.CeilToInt(OverFlowShiftLeft + _chatContent.width + OverFlowShiftRight);

            // ItemSize is what the list uses for spacing, so it must be read only after Show has
            // finished resizing.
            ItemSize.x = _playerIcon.width + _chatBase.width;
            ItemSize.y = _name.height + _chatBase.height + ItemGap;
        }

        private void ShowChengHao()
        {
            int level = 0, maxlimit = 0;
            float num = 0f;
            Singleton<Role.RoleMgr>.Instance.GetLevelFromZhanLi(_chatData.Power, ref level, ref maxlimit, ref num);
        }

        private void OnAvatarClick(GameObject go)
        {
            // Walks three parents up to find the sibling "ChatFriendInfo" object and adds the
            // popup component on first use, so that object must exist at that exact place in the
            // hierarchy.
            ChatFriendInfo info = View.AddComponentIfNotExist<ChatFriendInfo>(transform.parent.parent.parent.FindChild("ChatFriendInfo").gameObject);
            info.gameObject.SetActive(true);
            info.Init(_chatData);
        }

        private void AddDelegate()
        {
            UIEventListener avatarListener = UIEventListener.Get(_playerIcon.gameObject);
            avatarListener.onClick += OnAvatarClick;
        }

        public void OnDestroy()
        {
            if (_mIsFrom)
            {
                RemoveDelegate();
            }
        }

        private void RemoveDelegate()
        {
            UIEventListener avatarListener = UIEventListener.Get(_playerIcon.gameObject);
            if (avatarListener.onClick != null)
            {
                avatarListener.onClick -= OnAvatarClick;
            }
        }

        public bool IsFrom
        {
            get { return _mIsFrom; }
        }
    }
}
