/*
 * Shows one BackUpInfo entry in a selectable list: player name, level, power, and the hero's
 * portrait, frame, gender, race and stars. Awake resolves every child widget by a fixed path and
 * hides the five star icons. FillBackUpInfo then stores the record and fills every widget from it
 * and from the hero's card and model configs. It also attaches an AttachObj through UIContext and
 * clears the selection. The accessors read fields of the stored record, so FillBackUpInfo has to
 * run before any of them. The checkbox is driven by SetSelected, separately from the public
 * IsSelect flag.
 */
using System.Collections.Generic;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.BackUps;
using UnityEngine;

namespace Assets.Scripts.BuZhen
{
    public class GFriendArmy:MonoBehaviour
    {
        /// <summary>
        /// These public fields are overwritten from the hierarchy in Awake, so any values assigned
        /// in the Inspector are replaced.
        /// </summary>
        public GameObject Root;
        public GameObject PHBk;
        public GameObject HeadIcon;
        public GameObject IconDiBk;
        public GameObject Icon;
        public GameObject JiaAn;
        public GameObject StarIcons;
        public GameObject StarIcon1;
        public GameObject StarIcon2;
        public GameObject StarIcon3;
        public GameObject StarIcon4;
        public GameObject StarIcon5;
        public GameObject DengJiKuang;
        public GameObject txt_DengJi;
        public GameObject Frame;
        public GameObject BianJiao;
        public GameObject Hero;
        public GameObject XingBie;
        public GameObject XingBieBk;
        public GameObject NvXing;
        public GameObject NanXing;
        public GameObject ZhongZu;
        public GameObject ZZBk;
        public GameObject ZZIcon;
        public GameObject txt_Hero;
        public GameObject ckb_CheckBoxXuanZhong;
        public GameObject CheckedSprite;
        public GameObject MZZL;
        public GameObject txt_PlayerName;
        public GameObject txt_YJZhanLiZhi;
        public GameObject txt_YJZhanLi;
        public GameObject txt_HeroName;

        void Awake()
        {
            // Every path below must match the prefab hierarchy, because Transform.Find returns
            // null for a missing child and the .gameObject access then throws, stopping Awake.
            Root = gameObject;
            PHBk = Root.transform.Find("PHBk").gameObject;
            HeadIcon = Root.transform.Find("HeadIcon").gameObject;
            IconDiBk = Root.transform.Find("HeadIcon/IconDiBk").gameObject;
            Icon = Root.transform.Find("HeadIcon/Icon").gameObject;
            JiaAn = Root.transform.Find("HeadIcon/JiaAn").gameObject;
            StarIcons = Root.transform.Find("HeadIcon/StarIcons").gameObject;
            StarIcon1 = Root.transform.Find("HeadIcon/StarIcons/StarIcon1").gameObject;
            StarIcon2 = Root.transform.Find("HeadIcon/StarIcons/StarIcon2").gameObject;
            StarIcon3 = Root.transform.Find("HeadIcon/StarIcons/StarIcon3").gameObject;
            StarIcon4 = Root.transform.Find("HeadIcon/StarIcons/StarIcon4").gameObject;
            StarIcon5 = Root.transform.Find("HeadIcon/StarIcons/StarIcon5").gameObject;
            DengJiKuang = Root.transform.Find("HeadIcon/DengJiKuang").gameObject;
            txt_DengJi = Root.transform.Find("HeadIcon/txt_DengJi").gameObject;
            Frame = Root.transform.Find("HeadIcon/Frame").gameObject;

            Hero = Root.transform.Find("Hero").gameObject;
            XingBie = Root.transform.Find("Hero/XingBie").gameObject;
            XingBieBk = Root.transform.Find("Hero/XingBie/XingBieBk").gameObject;
            NvXing = Root.transform.Find("Hero/XingBie/NvXing").gameObject;
            NanXing = Root.transform.Find("Hero/XingBie/NanXing").gameObject;
            ZhongZu = Root.transform.Find("Hero/ZhongZu").gameObject;
            ZZBk = Root.transform.Find("Hero/ZhongZu/ZZBk").gameObject;
            ZZIcon = Root.transform.Find("Hero/ZhongZu/ZZIcon").gameObject;
            txt_Hero = Root.transform.Find("Hero/txt_Hero").gameObject;
            ckb_CheckBoxXuanZhong = Root.transform.Find("ckb_CheckBoxXuanZhong").gameObject;
            CheckedSprite = Root.transform.Find("ckb_CheckBoxXuanZhong/CheckedSprite").gameObject;

            MZZL = Root.transform.Find("MZZL").gameObject;
            txt_PlayerName = Root.transform.Find("MZZL/txt_PlayerName").gameObject;
            txt_YJZhanLiZhi = Root.transform.Find("MZZL/txt_YJZhanLiZhi").gameObject;
            txt_YJZhanLi = Root.transform.Find("MZZL/txt_YJZhanLi").gameObject;
            txt_HeroName = Root.transform.Find("txt_HeroName").gameObject;

            // Order matters, because list index i is the (i+1)-th star and FillBackUpInfo lights
            // the first StarLevel entries.
            _mStarsList = new List<GameObject>();
            _mStarsList.Add(StarIcon1);
            _mStarsList.Add(StarIcon2);
            _mStarsList.Add(StarIcon3);
            _mStarsList.Add(StarIcon4);
            _mStarsList.Add(StarIcon5);
            foreach (var star in _mStarsList)
            {
                star.SetActive(false);
            }
        }

        /// <summary>
        /// The five star objects in display order, filled in Awake.
        /// </summary>
        private List<GameObject> _mStarsList; 

        /// <summary>
        /// The last record passed to FillBackUpInfo, which every accessor below reads.
        /// </summary>
        private BackUpInfo _backUpInfo;
        // 填充好友信息
        public void FillBackUpInfo(BackUpInfo backUpInfo)
        {
            _backUpInfo = backUpInfo;

            View.SetLabelText(txt_PlayerName, _backUpInfo.Name);
            // The hero's gender, race, name, quality, star level and model id all come from this
            // card config, looked up by the record's HeroId.
            var heroCfg = cfg.CardsCfg.Get(_backUpInfo.HeroId);
            // A Gender of 1 shows the male icon, and every other value shows the female one.
            ShowGender(heroCfg.Gender == 1);
            ShowZhongZu(heroCfg.ZhongZu);
            Common.ShowTextAsPinZhi(txt_HeroName.GetComponent<UILabel>(), heroCfg.Name, heroCfg.Quality);

            View.SetLabelText(txt_DengJi, _backUpInfo.Level.ToString());
            View.SetLabelText(txt_YJZhanLiZhi, _backUpInfo.HeroPower.ToString());
            // Pairs the record id with this component on the GameObject through UIContext.
            UIContext.Attach(gameObject, new AttachObj(_backUpInfo.Id, this));
            
            // The model config supplies the atlas and sprite for the head portrait.
            var modeId = cfg.CfgGenericity<cfg.HeroModelCfg>.Get(heroCfg.ModelId);
            // The frame sprite name is "WuJiang" plus the quality number, so quality 3 gives
            // "WuJiang3" in KuangAtlas.
            View.SetUISpriteName(Frame, "KuangAtlas", "WuJiang" + heroCfg.Quality);
            View.SetUISpriteName(Icon, modeId.headAtlas, modeId.headSprite);

            // With StarLevel 3, indices 0–2 are shown and 3–4 are hidden; a value of 5 or more
            // shows all five, and 0 or less shows none.
            for (var i = 0; i < _mStarsList.Count; i++)
            {
                _mStarsList[i].SetActive(false);
                if (i < heroCfg.StarLevel)
                {
                    _mStarsList[i].SetActive(true);
                }
            }
            // Refilling an entry always clears both the flag and the checkbox.
            IsSelect = false;
            SetSelected(false);
        }

        private void ShowGender(bool isMale)
        {
            // After each call exactly one of the two gender icons is active.
            if (isMale)
            {
                NanXing.SetActive(true);
                NvXing.SetActive(false);
            }
            else
            {
                NanXing.SetActive(false);
                NvXing.SetActive(true);
            }
        }

        private void ShowZhongZu(EnumZhongZuType zhongZu)
        {
            // A race not matched below leaves the sprite name as string.Empty when it is passed
            // on.
            var zzIcon = string.Empty;
            switch (zhongZu)
            {
                case EnumZhongZuType.EnumZhongZuTypeRen:
                {
                    zzIcon = "raceIcon_RenZu";
                }
                    break;
                case EnumZhongZuType.EnumZhongZuTypeShen:
                {
                    zzIcon = "raceIcon_ShenZu";
                }
                    break;
                case EnumZhongZuType.EnumZhongZuTypeChong:
                {
                    zzIcon = "raceIcon_ChongZu";
                }
                    break;
            }

            View.SetUISpriteName(ZZIcon, "CommonUIAtlas", zzIcon);
        }

        public void SetSelected(bool selected)
        {
            // This changes only the UIToggle and does not update IsSelect.
            ckb_CheckBoxXuanZhong.GetComponent<UIToggle>().value = selected;
        }

        /// <summary>
        /// Reads the stored record, so FillBackUpInfo must have run first, as for every accessor
        /// below.
        /// </summary>
        public int GetAvatar()
        {
            return _backUpInfo.Avatar;
        }

        public long GetFriendId()
        {
            return _backUpInfo.Id;
        }

        /// <summary>
        /// IsHaoYou and IsFriend both return the record's IsFriend field.
        /// </summary>
        public bool IsHaoYou()
        {
            return _backUpInfo.IsFriend;
        }

        public int HeroTypeId()
        {
            return _backUpInfo.HeroId;
        }

        public int HeroLevel()
        {
            return _backUpInfo.Level;
        }

        public int HeroZhanLi()
        {
            return _backUpInfo.HeroPower;
        }

        public string FriendName()
        {
            return _backUpInfo.Name;
        }

        public int FriendJjcPoints()
        {
            return _backUpInfo.JjcPoints;
        }

        public bool IsFriend()
        {
            return _backUpInfo.IsFriend;
        }

        public bool IsAvailable()
        {
            return _backUpInfo.IsAvailable;
        }

        /// <summary>
        /// The value given to UIContext.Attach: the record id together with the entry that shows
        /// it.
        /// </summary>
        public class AttachObj
        {
            public long FriendId;
            public GFriendArmy GFriendArmy;

            public AttachObj(long friendId, GFriendArmy gFriendArmy)
            {
                FriendId = friendId;
                GFriendArmy = gFriendArmy;
            }
        }

        /// <summary>
        /// Public flag that FillBackUpInfo resets to false and that SetSelected does not touch.
        /// </summary>
        public bool IsSelect=false;
    }
}
