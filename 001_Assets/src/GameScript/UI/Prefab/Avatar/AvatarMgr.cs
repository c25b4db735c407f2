/*
 * Holds the local player's avatar, name and profile-setting state and sends the related requests
 * to the server. Init subscribes reply handlers for each message type and hooks RoleMgr's
 * OnSEmperorInfo, from which InitAvatar seeds the owned avatars, the current avatar id and both
 * flags, and derives the not-owned list from all CfgAvatar entries. Each request method wraps a
 * protocol message in a NetMsg and sends it through OnlineMgr, without changing local state. The
 * matching reply handler first updates state, then raises its public event, so subscribers read
 * values that are already updated. The role id and name come from RoleMgr and the points from
 * JjcMgr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.NetMsg.Avatar;
using GameServer.Proto.Protocol;
using Assets.Scripts.JJC;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.Role;
using cfg;
using SPurchaseAvatar = GameServer.Proto.Protocol.SPurchaseAvatar;
using SChangeAvatar = GameServer.Proto.Protocol.SChangeAvatar;
using SChangeName = GameServer.Proto.Protocol.SChangeName;
using SShowFormation = GameServer.Proto.Protocol.SShowFormation;
using SAllowChallenge = GameServer.Proto.Protocol.SAllowChallenge;
using SCheckName = GameServer.Proto.Protocol.SCheckName;
using SAddAvatar = GameServer.Proto.Protocol.SAddAvatar;
namespace Assets.Scripts.Avatar
{
    public class AvatarMgr : Singleton<AvatarMgr>
    {
        /// <summary>
        /// Each event is raised only after its handler has applied the reply to local state.
        /// </summary>
        public event Action<SPurchaseAvatar> SPurchaseAvatarEvent;
        public event Action<SChangeAvatar> SChangeAvatarEvent;
        public event Action<SChangeName> SChangeNameEvent;
        public event Action<SShowFormation> SShowFormationEvent;
        public event Action<SAllowChallenge> SAllowChallengeEvent;
        public event Action<SCheckName> SCheckNameEvent;
        public event Action<SAddAvatar> OnSAddAvatar;

        /// <summary>
        /// Backs RoleFormation and ShowRoleFormation alike; the server's SShowFormation replies and
        /// InitAvatar overwrite it.
        /// </summary>
        private bool _roleFormation = false;
        public bool RoleFormation
        {
            get { return _roleFormation; }
            set { _roleFormation = value; }
        }

        private bool _roleChallenge = false;
        public bool RoleChallenge
        {
            get { return _roleChallenge; }
            set { _roleChallenge = value; }
        }

        /// <summary>
        /// 角色卡ID
        /// </summary>
        public long RoleId
        {
            get { return RoleMgr.Instance.RoleId; }
        }

        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName
        {
            get { return RoleMgr.Instance.RoleName; }
            set { RoleMgr.Instance.RoleName = value; }
        }

        /// <summary>
        /// 主城战斗力
        /// </summary>
        public int RoleZhanLi
        {
            get { return RoleMgr.Instance.GetZhanli(); }
        }

        /// <summary>
        /// 角色积分
        /// </summary>
        public int RoleJiFen
        {
            get { return JjcMgr.Instance.InfoBase.Points; }
        }

        /// <summary>
        /// 换头像 选择头像
        /// </summary>
        public int AvatarId { get; set; }
        /// <summary>
        /// InitAvatar replaces this field with the list object carried in SEmperorInfo, so later
        /// additions go into that same list.
        /// </summary>
        private List<int> _haveAvatarList = new List<int>();
        /// <summary>
        /// 玩家拥有头像列表
        /// </summary>
        public List<int> HaveRoleAvatarList
        {
            get { return _haveAvatarList; }
            set { _haveAvatarList = value; }
        }
        /// <summary>
        /// Rebuilt from config in InitAvatar; in between, only purchase replies remove ids from it.
        /// </summary>
        private List<int> _haveNotAvatarList = new List<int>();
        /// <summary>
        /// 玩家可购买头像列表
        /// </summary>
        public List<int> HaveNotAvatarList
        {
            get { return _haveNotAvatarList; }
        }
        /// <summary>
        /// 是否显示阵容
        /// </summary>
        public bool ShowRoleFormation
        {
            get { return _roleFormation; }
        }
        /// <summary>
        /// 允许切磋
        /// </summary>
        public bool ShowRoleChallenge
        {
            get { return _roleChallenge; }
        }

        public void Init()
        {
            // Each += adds another handler, so calling Init twice would process every reply twice.
            MsgEx<SPurchaseAvatar>.handler += OnSPurchaseAvatar;
            MsgEx<SChangeAvatar>.handler += OnSChangeAvatar;
            MsgEx<SAllowChallenge>.handler += OnSAllowChallenge;
            MsgEx<SChangeName>.handler += OnSChangeName;
            MsgEx<SShowFormation>.handler += OnSShowFormation;
            MsgEx<SCheckName>.handler += OnSCheckName;
            MsgEx<SAddAvatar>.handler += OnSAddAvatarRecv;

            RoleMgr.Instance.OnSEmperorInfo += InitAvatar;
        }

        void OnSPurchaseAvatar(SPurchaseAvatar msg)
        {
            if (msg == null)
                return;

            // A purchase moves the id from not-owned to owned, and the Contains checks keep a
            // repeated reply from adding a duplicate.
            if (!_haveAvatarList.Contains(msg.Id))
                _haveAvatarList.Add(msg.Id);
            if (_haveNotAvatarList.Contains(msg.Id))
                _haveNotAvatarList.Remove(msg.Id);
            if (SPurchaseAvatarEvent != null)
                SPurchaseAvatarEvent(msg);
        }

        void OnSChangeAvatar(SChangeAvatar msg)
        {
            if (msg == null)
                return;

            AvatarId = msg.Id;

            if (SChangeAvatarEvent != null)
                SChangeAvatarEvent(msg);
        }

        void OnSChangeName(SChangeName msg)
        {
            if (msg == null)
                return;

            // Writes through to RoleMgr.Instance.RoleName via the property setter.
            RoleName = msg.NewName;

            if (SChangeNameEvent != null)
                SChangeNameEvent(msg);
        }

        void OnSShowFormation(SShowFormation msg)
        {
            if (msg == null)
                return;

            _roleFormation = msg.IsShow;

            if (SShowFormationEvent != null)
                SShowFormationEvent(msg);
        }

        void OnSAllowChallenge(SAllowChallenge msg)
        {
            if (msg == null)
                return;
            _roleChallenge = msg.Setting;
            if (SAllowChallengeEvent != null)
                SAllowChallengeEvent(msg);
        }

        void OnSCheckName(SCheckName msg)
        {
            if (msg == null)
                return;

            if (SCheckNameEvent != null)
                SCheckNameEvent(msg);
        }

        void OnSAddAvatarRecv(SAddAvatar msg)
        {
            // Appends to the owned list only, leaving _haveNotAvatarList unchanged until the next
            // InitAvatar.
            _haveAvatarList.Add(msg.Id);
            if (OnSAddAvatar != null)
                OnSAddAvatar(msg);
        }
        void InitAvatar(SEmperorInfo msg)
        {
            // A missing list is replaced with an empty one so that Contains below works, and every
            // config avatar then counts as not owned.
            if (msg.AllAvatar == null)
                msg.AllAvatar = new List<int>();
            _haveAvatarList = msg.AllAvatar;
            AvatarId = msg.Avatar;
            _roleFormation = msg.IsShowFormation;
            _roleChallenge = msg.IsAllowChallenge;

            _haveNotAvatarList.Clear();
            // Keeps config order. For example, config ids {1, 2, 3} with owned {2} give a
            // not-owned list of {1, 3}.
            var notAvatarList = CfgAvatar.GetAllList().Where(s => !_haveAvatarList.Contains(s.CfgId));
            foreach (var a in notAvatarList)
            {
                _haveNotAvatarList.Add(a.CfgId);
            }
        }

        /// <summary>
        /// 购买头像
        /// </summary>
        /// <param name="id"></param>
        public void PurchaseAvatar(int id)
        {
            // Sends the request only; ownership changes when SPurchaseAvatar arrives in
            // OnSPurchaseAvatar.
            NetMsg.Avatar.CPurchaseAvatar msg = new NetMsg.Avatar.CPurchaseAvatar();
            msg.SetData(new GameServer.Proto.Protocol.CPurchaseAvatar() { Id = id });
            OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// 改变头像
        /// </summary>
        /// <param name="id"></param>
        public void ChangeAvatar(int id)
        {
            NetMsg.Avatar.CChangeAvatar msg = new NetMsg.Avatar.CChangeAvatar();
            msg.SetData(new GameServer.Proto.Protocol.CChangeAvatar() { Id = id });
            OnlineMgr.Ins.Send(msg);
        }

        public void RestoreCommonAvator()
        {
            // Uses the ModelId of the first hero's config as the avatar id to request. An empty
            // hero list logs an error and sends nothing.
            List<HeroInfo> list = Singleton<HeroMgr>.Instance.GetAllList();
            if(list.Count == 0)
            {
                GameDebug.LogError("wrong hero list");
                return;
            }
            int commonModelId = list[0].Cfg.ModelId;
            ChangeAvatar(commonModelId);
        }

        /// <summary>
        /// 改变名称
        /// </summary>
        /// <param name="name"></param>
        public void ChangeName(string name)
        {
            NetMsg.Avatar.CChangeName msg = new NetMsg.Avatar.CChangeName();
            msg.SetData(new GameServer.Proto.Protocol.CChangeName() { NewName = name });
            OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// 显示阵容
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowFormation(bool isShow)
        {
            NetMsg.Avatar.CShowFormation msg = new NetMsg.Avatar.CShowFormation();
            msg.SetData(new GameServer.Proto.Protocol.CShowFormation() { IsShow = isShow });
            OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// 允许切磋
        /// </summary>
        /// <param name="isAllow"></param>
        public void AllowChallenge(bool isAllow)
        {
            NetMsg.Avatar.CAllowChallenge msg = new NetMsg.Avatar.CAllowChallenge();
            msg.SetData(new GameServer.Proto.Protocol.CAllowChallenge() { Setting = isAllow });
            OnlineMgr.Ins.Send(msg);
        }
		
        /// <summary>
        /// 检查名字是否可用
        /// </summary>
        /// <param name="isName"></param>
        public void CheckName(string isName)
        {
            NetMsg.Avatar.CCheckName msg = new NetMsg.Avatar.CCheckName();
            msg.SetData(new GameServer.Proto.Protocol.CCheckName() { Name = isName });
            OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// 通过头像ID获取头像图集图片名称
        /// </summary>
        /// <param name="avatarId"></param>
        /// <param name="avatarAtlas"></param>
        /// <param name="avatarSprite"></param>
        public void GetAvatarAtlasAndSprite(int avatarId, ref string avatarAtlas, ref string avatarSprite)
        {
            // Both values come from the same CfgAvatar entry, so the id must exist in the config.
            avatarAtlas = CfgAvatar.Get(avatarId).AtlasUrl;
            avatarSprite = CfgAvatar.Get(avatarId).IconUrl;
        }
        public void GetAvatarFrameAtlasAndSprite(int avatarId, ref string frameAtlas, ref string frameSprite)
        {
            frameAtlas = CfgAvatar.Get(avatarId).AtlasUrl;
            // Only the atlas depends on the avatar; the frame sprite name is fixed.
            frameSprite = "WuJiang0";
        }

        public void GetAvatarGebderAtlasAndSprite(bool gender, ref string genderAtlas, ref string genderSprite)
        {
            // Both cases use AvatarUIAtlas: true selects "QueDing" and false selects "QuXiao".
            genderAtlas = "AvatarUIAtlas";
            genderSprite = "QuXiao";

            if (gender)
                genderSprite = "QueDing";
        }


        internal void ChangeAward(string awardCode)
        {
        }
    }
}
