/*
 * Holds five values that protobuf-net writes and reads under tags 1 to 5 through the public
 * properties, each of which only stores or returns its private field with no checks. Nothing here
 * parses the two time strings or relates the two integers, so their format and units are settled
 * by whatever code fills and reads the message.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol.GmBox
{
    [ProtoContract]
    public class CGmGongGao
    {
        /// <summary>
        /// These fields hold all the state. The ProtoMember tags on the properties, not this
        /// declaration order, fix the wire layout, so renumbering a tag breaks peers that still use
        /// the old number.
        /// </summary>
        private string gonggaoString;
        private string startTime;
        private string endTime;
        private int playTimes;
        private int playInterval;
        
        /// <summary>
        /// 公告内容
        /// </summary>
        [ProtoMember(1)]
        public string GongGaoString 
        { 
            get 
            { 
                return gonggaoString; 
            } 
            set 
            { 
                gonggaoString = value; 
            } 
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        [ProtoMember(2)]
        public string StartTime        
        {
            get
            {
                return startTime;
            }
            set 
            {
                startTime = value;
            }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        [ProtoMember(3)]
        public string EndTime            
        {
            get
            {              
                return endTime;
            }
            set
            {
                endTime = value;
            }
        }

        /// <summary>
        /// 播放频率
        /// </summary>
        [ProtoMember(4)]
        public int PlayTimes
        {
            get
            {
                return playTimes;              
            }
            set
            {
                playTimes = value;
            }
        }

        /// <summary>
        /// 播放间隔
        /// </summary>
        [ProtoMember(5)]
        public int PlayInterval
        {
            get
            {
                return playInterval;              
            }
            set
            {
                playInterval = value;
            }
        }
    }
}
