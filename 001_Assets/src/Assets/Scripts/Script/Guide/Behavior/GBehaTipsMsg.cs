/*
 * Guide step that shows a highlight frame and a text message through the gTipsMsg view, and also
 * serves gGuideGetResouce rows. Args[0] describes the frame, Args[1] holds the text message ID and
 * Args[2] the text position. These are parsed into private fields that the view reads through the
 * properties. DecodeInputArgs runs from base.OnBeginBehavior before ShowGuideView, so the view
 * sees the decoded values.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Guide
{
    public class GBehaTipsMsg : GuideBehavior
    {
        /// <summary>
        /// This is set only when the frame arg's third segment is exactly "1".
        /// </summary>
        bool _isImpenetrable = false;


        bool _needFrame = true;
        bool _needTxtMsg = true;


        Vector2 _frameSize = Vector3.zero;
        Vector3 _framePos = Vector3.zero;
        Vector3 _txtMsgPos = Vector3.zero;
        int _txtMsgID = -1;
        /// <summary>
        /// Comes from the fourth segment of the frame arg and stays empty when that segment is
        /// absent.
        /// </summary>
        string _netMsgID = string.Empty;

        public string NetMsgID { get { return _netMsgID; } }
        public bool NeedFrame { get { return _needFrame; } }
        public bool NeedTxtMsg { get { return _needTxtMsg; } }
        public int TxtMsgID { get { return _txtMsgID; } }

        public Vector2 FrameSize { get { return _frameSize; } private set { _frameSize = value; } }
        public Vector3 FramePos { get { return _framePos; } private set { _framePos = value; } }
        public Vector3 TxtMsgPos { get { return _txtMsgPos; } private set { _txtMsgPos = value; } }

        public bool IsImpenetrable { get { return _isImpenetrable; } }




        protected override void DecodeInputArgs()
        {
            base.DecodeInputArgs();

            if (Args == null)
            {
                GameDebug.LogError("DecodeInputArgs ---> Args is Null" + _cfgIDErrorMsg);
                return;
            }

            if (Args.Count >= 3)
            {
                DecodeFrame(Args[0]);

                int.TryParse(Args[1], out _txtMsgID);
                DecodeTxtMsg(Args[2]);
            }
            else if (Args.Count == 2)
            {                
                // With two entries, only the form [frame, "-1"] is used. Any other pair leaves
                // every field at its default, so the frame and the text both stay enabled with
                // zero values.
                if (Args[1] == "-1")
                {
                    DecodeFrame(Args[0]);
                    _needTxtMsg = false;
                }
            }
            else { GameDebug.LogError("Args Error" + _cfgIDErrorMsg); } 
        }

        protected override void OnBeginBehavior(string eventCode, object args)
        {
            base.OnBeginBehavior(eventCode, args);
            ShowGuideView(eGuideBehavior.gTipsMsg, this);
        }

        void DecodeFrame(string args)
        {
            string[] typeStr = args.Split('@');
            // A bare "-1" turns the frame off.
            if (typeStr.Length == 1 && typeStr[0] == "-1")
            {
                _needFrame = false;
                return;
            }
            // The expected form is "w#h@x#y[@1[@id]]". For example, "200#80@10#-30@1@501" gives
            // size (200, 80), position (10, -30, -500), impenetrable true, and message ID "501". A
            // single segment other than "-1" logs an error and leaves the frame enabled with zero
            // size.
            if ((typeStr.Length >= 2))
            {
                string[] sizeStr = typeStr[0].Split('#');
                string[] posStr = typeStr[1].Split('#');

                // A size or position with the wrong segment count returns before anything is
                // stored.
                if (sizeStr.Length != 2) { GameDebug.LogError("DecodeFrame----> Wrong Frame Size Arg!!!" + _cfgIDErrorMsg + " sizeStr.Length: " + sizeStr.Length); return; }
                if (posStr.Length != 2) { GameDebug.LogError("DecodeFrame----> Wrong Frame Position Arg!!!" + _cfgIDErrorMsg +"  posStr.Length: " + posStr.Length); return; }

                float sizeX, sizeY;
                float.TryParse(sizeStr[0], out sizeX);
                float.TryParse(sizeStr[1], out sizeY);

                float posX, posY;
                float.TryParse(posStr[0], out posX);
                float.TryParse(posStr[1], out posY);

                _frameSize = new Vector2(sizeX, sizeY);
                // Both the frame and the text position use z -500.
                _framePos = new Vector3(posX, posY, -500F);

                if (typeStr.Length >= 3 && typeStr[2] == "1")
                {
                    _isImpenetrable = true;
                }

                if (typeStr.Length >= 4)
                {
                     _netMsgID = typeStr[3];
                }

            }
            else { GameDebug.LogError("DecodeFrame----> Wrong Frame Arg!!!" + _cfgIDErrorMsg + " [" + args + "]"); return; }
        }
        void DecodeTxtMsg(string args)
        {
            // _txtMsgID is -1 by default or when Args[1] is "-1". A non-numeric Args[1] parses to
            // 0 instead, so the text stays enabled.
            if (args == "-1" || _txtMsgID == -1)
            {
                _needTxtMsg = false; 
                return;
            }

            string[] posStr = args.Split('#');

            if (posStr.Length != 2) { GameDebug.LogError("DecodeTxtMsg ----> Wrong Frame Position Arg!!!" + _cfgIDErrorMsg + "  posStr.Length: " + posStr.Length); return; }

            float posX, posY;
            float.TryParse(posStr[0], out posX);
            float.TryParse(posStr[1], out posY);

            _txtMsgPos = new Vector3(posX, posY, -500F);

        }
    }
}
