/*
 * Draws one mail in a list slot. On Awake it caches the sprites and labels of its child objects,
 * and Show stores the mail and restyles the slot with the read or unread look. The mail stored by
 * Show is what MailPanel passes on when the slot is clicked. The age label compares the mail's
 * time with the local clock.
 */
using System;
using Assets.Scripts.Public;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.Mail;
using UnityEngine;

namespace Assets.Scripts.Mail
{
    public class MailWidget : MonoBehaviour
    {
        private GameObject Root;

        private GameObject OpenFlagIcon;

        private GameObject GenerateTime;
        private GameObject ActivityTitle;

        private GameObject Back;
        private GameObject ActivitySource;

        private UISprite _mSpriteActivitySource;
        private UILabel _mLabelActivityTitle;

        private UISprite _mSpriteBack;

        private UISprite _mSpriteOpenFlagIcon;

        private UILabel _mLabelGenerateTime;

        /// <summary>
        /// Last mail given to Show; null until Show is first called.
        /// </summary>
        private MailInfo _mMailItemInfo;

        public MailInfo MailItemInfo
        {
            get { return _mMailItemInfo; }
        }

        /// <summary>
        /// Sprite names and colours for the unread look; the matching set below is the read look.
        /// </summary>
        private readonly string _mStrBoxClose = "Box";
        private readonly string _mStrTextClose = "YouJian";
        private readonly string _mStrNActivitySystem = "WeiDianJiHouTong";
        private readonly Color32 _mColorNActivityTitle = new Color32(35, 28, 25, 255);
        private readonly Color32 _mColorNMailTime = new Color32(35, 28, 25, 255);
        private readonly string _mStrNBack = "WeiDianJiYouJian";

        private readonly string _mStrBoxOpen = "OpenBox";
        private readonly string _mStrTextOpen = "OpenYouJian";
        private readonly string _mStrYActivitySystem = "YiJianJiHuoDong";
        private readonly Color32 _mColorYActivityTitle = new Color32(71, 71, 71, 255);
        private readonly Color32 _mColorYMailTime = new Color32(201, 201, 201, 255);
        private readonly string _mStrYBack = "YiDianJiYouJian";

        private void Awake()
        {
            FindObj();
            AddDelegate();
        }

        private void Start()
        {
        }

        /// <summary>
        /// Show uses these cached references, so Awake must have run before it.
        /// </summary>
        public void FindObj()
        {
            Root = gameObject;
            OpenFlagIcon = Root.transform.Find("OpenFlagIcon").gameObject;
            GenerateTime = Root.transform.Find("GenerateTime").gameObject;
            ActivityTitle = Root.transform.Find("ActivityTitle").gameObject;

            // The background sprite sits on this object itself.
            Back = Root;
            ActivitySource = Root.transform.Find("ActivitySource").gameObject;

            _mSpriteActivitySource = ActivitySource.GetComponent<UISprite>();
            _mLabelActivityTitle = ActivityTitle.GetComponent<UILabel>();

            _mSpriteBack = Back.GetComponent<UISprite>();
            _mSpriteOpenFlagIcon = OpenFlagIcon.GetComponent<UISprite>();

            _mLabelGenerateTime = GenerateTime.GetComponent<UILabel>();
        }

        private void AddDelegate()
        {
        }

        private void RemoveDelegate()
        {
        }

        /// <summary>
        /// Both branches choose by status alone: RECEIVED gets the read look, and any other status
        /// (UNREAD, READ, UNRECEIVED) gets the unread look. The item count only picks the icon
        /// inside each look.
        /// </summary>
        public void Show(MailInfo mailItemInfo)
        {
            _mMailItemInfo = mailItemInfo;

            if (mailItemInfo.Itemses.Count>0)
            {
                if (mailItemInfo.Status == EnumMailStatus.RECEIVED)
                {
                    ShowHasReaded(mailItemInfo);
                }
                else
                {
                    ShowNotReaded(mailItemInfo);
                }
            }
            else
            {
                if (mailItemInfo.Status == EnumMailStatus.RECEIVED)
                {
                    ShowHasReaded(mailItemInfo);
                }
                else
                {
                    ShowNotReaded(mailItemInfo);
                }
            }
        }

        private void ShowHasReaded(MailInfo mailItemInfo)
        {
            _mSpriteActivitySource.spriteName = _mStrYActivitySystem;

            _mLabelActivityTitle.text = mailItemInfo.Title;
            _mLabelActivityTitle.color = _mColorYActivityTitle;

            _mSpriteBack.spriteName = _mStrYBack;
            
            // Box sprite for mails with items, the other sprite for mails without.
            if (mailItemInfo.Itemses.Count > 0)
            {
                _mSpriteOpenFlagIcon.spriteName = _mStrBoxOpen;
            }
            else
            {
                _mSpriteOpenFlagIcon.spriteName = _mStrTextOpen;
            }
            _mLabelGenerateTime.text = CountTime(mailItemInfo.Time);
            _mLabelGenerateTime.color = _mColorYMailTime;
        }

        /// <summary>
        /// Less than one whole day, including a send time in the future, gives text 11600.
        /// Otherwise the whole days go before text 11601, so 2.7 days gives "2" followed by text
        /// 11601.
        /// </summary>
        private string CountTime(DateTime sendTime)
        {
            var currentTime = DateTime.Now;

            var needCountSpanSeconds = currentTime - sendTime;

            if (Math.Floor(needCountSpanSeconds.TotalDays) < 1)
            {
                return Utils.GetString(11600);

            }
            var dayString = Math.Floor(needCountSpanSeconds.TotalDays) + Utils.GetString(11601);
            return dayString;
        }

        /// <summary>
        /// Sets the same fields as ShowHasReaded, using the unread sprites and colours.
        /// </summary>
        private void ShowNotReaded(MailInfo mailItemInfo)
        {
            _mSpriteActivitySource.spriteName = _mStrNActivitySystem;

            _mLabelActivityTitle.text = mailItemInfo.Title ;
            _mLabelActivityTitle.color = _mColorNActivityTitle;

            _mSpriteBack.spriteName = _mStrNBack;

            if (mailItemInfo.Itemses.Count > 0)
            {
                _mSpriteOpenFlagIcon.spriteName = _mStrBoxClose;
            }
            else
            {
                _mSpriteOpenFlagIcon.spriteName = _mStrTextClose;
            }
            _mLabelGenerateTime.text = CountTime(mailItemInfo.Time);
            _mLabelGenerateTime.color = _mColorNMailTime;
        }
    }
}
