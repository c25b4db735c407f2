/*
 * Bundles a player's module data into one protobuf-net contract with 24 members under tags 1 to
 * 24. The sections run from JiYiData and RoleData through equipment, heroes, chapters, friends,
 * JjcInfoBase, guides, rewards, factory, drunkery, tasks, marriage, clan, CB data, munition shop
 * and friendship. Each section is its own message type, nested as a sub-message under its tag.
 * Twenty-one members are reference types with no initializer, so a section that is neither set nor
 * received stays null. The other three are bools that default to false.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.PublicCollection;
using GameServer.Proto.Protocol.Rewards;
using GameServer.Proto.Protocol.JJC;
namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 用来填充4类数据。 
    /// 每日重置的数据JiYiData；
    /// 角色系列数据RoleData，Formation,AllEquipments，AllHeroes，ChapterInfo;
    /// 好友系列数据FriendAsk,AllFriendsInfo;
    /// 其他模块系列数据JjcInfoBase，AllGuides;
    /// </summary>
    //[wdv:save:SPack]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class SPack
    {

        /// <summary>
        /// A sub-message is only filled in when its tag is present. A receiver has to check each
        /// section for null before using it, because a partly filled SPack leaves the other
        /// sections unset.
        /// </summary>
        private GameServer.Proto.Protocol.JiYiSuo.SJiYiData _JiYiData;
        /// <summary>
        ///  每日重置的数据
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public GameServer.Proto.Protocol.JiYiSuo.SJiYiData JiYiData
        {
            get { return this._JiYiData; }
            set { this._JiYiData = value; }
        }
        /// <summary>
        /// RoleData and SFormation are not namespace-qualified, so they resolve through the
        /// enclosing GameServer.Proto.Protocol namespace or one of the using directives.
        /// </summary>
        private RoleData _RoleData;
        /// <summary>
        ///  角色系列数据
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(2)]
        public RoleData RoleData
        {
            get { return this._RoleData; }
            set { this._RoleData = value; }
        }
        private SFormation _Formation;
        [global::ProtoBuf.ProtoMemberAttribute(3)]
        public SFormation Formation
        {
            get { return this._Formation; }
            set { this._Formation = value; }
        }
        private SAllEquipments _AllEquipments;
        /// <summary>
        ///  装备数据（所有的）
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(4)]
        public SAllEquipments AllEquipments
        {
            get { return this._AllEquipments; }
            set { this._AllEquipments = value; }
        }
        private SAllHeroes _AllHeroes;
        /// <summary>
        ///  武将的数据（所有的）
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(5)]
        public SAllHeroes AllHeroes
        {
            get { return this._AllHeroes; }
            set { this._AllHeroes = value; }
        }
        private SChapterInfo _ChapterInfo;
        /// <summary>
        ///  章节副本数据
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(6)]
        public SChapterInfo ChapterInfo
        {
            get { return this._ChapterInfo; }
            set { this._ChapterInfo = value; }
        }
        /// <summary>
        /// FriendAsk and AllFriendsInfo are fully qualified from GameServer.Proto.Protocol.Friends,
        /// which this file does not import.
        /// </summary>
        private GameServer.Proto.Protocol.Friends.SFriendAsk _FriendAsk;
        /// <summary>
        ///  好友系列数据
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(7)]
        public GameServer.Proto.Protocol.Friends.SFriendAsk FriendAsk
        {
            get { return this._FriendAsk; }
            set { this._FriendAsk = value; }
        }
        private GameServer.Proto.Protocol.Friends.SAllFriendsInfo _AllFriendsInfo;
        [global::ProtoBuf.ProtoMemberAttribute(8)]
        public GameServer.Proto.Protocol.Friends.SAllFriendsInfo AllFriendsInfo
        {
            get { return this._AllFriendsInfo; }
            set { this._AllFriendsInfo = value; }
        }
        private GameServer.Proto.Protocol.JJC.SJjcInfoBase _JjcInfoBase;
        /// <summary>
        ///  其他模块系列数据 ;竞技场数据
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(9)]
        public GameServer.Proto.Protocol.JJC.SJjcInfoBase JjcInfoBase
        {
            get { return this._JjcInfoBase; }
            set { this._JjcInfoBase = value; }
        }
        private GameServer.Proto.Protocol.Guide.SAllGuides _AllGuides;
        /// <summary>
        ///  新手引导
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(10)]
        public GameServer.Proto.Protocol.Guide.SAllGuides AllGuides
        {
            get { return this._AllGuides; }
            set { this._AllGuides = value; }
        }
        /// <summary>
        /// Tags 1 to 10 match the sections named in the class summary; the members from tag 11 on
        /// are not mentioned there. IsDailyRewardPicked, IsLiBaoDuiHuanPicked and OpenSaoDang are
        /// the only value-type members, so a missing tag reads as false for them, not null.
        /// </summary>
        private bool _IsDailyRewardPicked;
        /// <summary>
        ///  今日礼包是否已领取
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(11)]
        public bool IsDailyRewardPicked
        {
            get { return this._IsDailyRewardPicked; }
            set { this._IsDailyRewardPicked = value; }
        }
        /// <summary>
        /// The property has the same name as its type, which C# allows; in this class the bare name
        /// resolves to the property or the type depending on context.
        /// </summary>
        private SvDaysRewardsInfo _SvDaysRewardsInfo;
        /// <summary>
        ///  领取礼包信息
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(12)]
        public SvDaysRewardsInfo SvDaysRewardsInfo
        {
            get { return this._SvDaysRewardsInfo; }
            set { this._SvDaysRewardsInfo = value; }
        }
        private bool _IsLiBaoDuiHuanPicked;
        /// <summary>
        ///  今日礼包活动
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(13)]
        public bool IsLiBaoDuiHuanPicked
        {
            get { return this._IsLiBaoDuiHuanPicked; }
            set { this._IsLiBaoDuiHuanPicked = value; }
        }
        private GameServer.Proto.Protocol.Rewards.SItemDayMaxOutput _DayMaxOutputs;
        /// <summary>
        ///  记录玩家总体每天出产量
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(14)]
        public GameServer.Proto.Protocol.Rewards.SItemDayMaxOutput DayMaxOutputs
        {
            get { return this._DayMaxOutputs; }
            set { this._DayMaxOutputs = value; }
        }
        private bool _OpenSaoDang;
        /// <summary>
        ///  开放扫荡
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(15)]
        public bool OpenSaoDang
        {
            get { return this._OpenSaoDang; }
            set { this._OpenSaoDang = value; }
        }
        private GameServer.Proto.Protocol.Factory.SFactoryData _FactoryData;
        /// <summary>
        ///  作坊数据
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(16)]
        public GameServer.Proto.Protocol.Factory.SFactoryData FactoryData
        {
            get { return this._FactoryData; }
            set { this._FactoryData = value; }
        }
        /// <summary>
        /// AllGood's type is SCreateGood, so code that looks for this section by type must use
        /// SCreateGood, not a name derived from the property.
        /// </summary>
        private SCreateGood _AllGood;
        /// <summary>
        ///  作坊物品
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(17)]
        public SCreateGood AllGood
        {
            get { return this._AllGood; }
            set { this._AllGood = value; }
        }
        private GameServer.Proto.Protocol.Drunkery.SDrunkeryData _DrunkeryData;
        [global::ProtoBuf.ProtoMemberAttribute(18)]
        public GameServer.Proto.Protocol.Drunkery.SDrunkeryData DrunkeryData
        {
            get { return this._DrunkeryData; }
            set { this._DrunkeryData = value; }
        }
        private STaskGetList _AllTask;
        [global::ProtoBuf.ProtoMemberAttribute(19)]
        public STaskGetList AllTask
        {
            get { return this._AllTask; }
            set { this._AllTask = value; }
        }
        /// <summary>
        /// 婚姻属性
        /// </summary>
        private SMarriageAllData _AllMarriage;
        /// <summary>
        /// The marriage summary is attached to the private backing field, not to this public
        /// property, so documentation generated for AllMarriage does not include it.
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(20)]
        public SMarriageAllData AllMarriage
        {
            get { return this._AllMarriage; }
            set { this._AllMarriage = value; }
        }
        private SClanAllData _AllClanData;
        [global::ProtoBuf.ProtoMemberAttribute(21)]
        public SClanAllData AllClanData
        {
            get { return this._AllClanData; }
            set { this._AllClanData = value; }
        }
        private SCBSelfData _AllCBSelfData;
        [global::ProtoBuf.ProtoMemberAttribute(22)]
        public SCBSelfData AllCBSelfData
        {
            get { return this._AllCBSelfData; }
            set { this._AllCBSelfData = value; }
        }
        /// <summary>
        /// AllShopMunitionList nests the full SGetShopMunitionList. If tag 23 is present, its
        /// lstGood and mapBuyLog are empty collections rather than null even when nothing was sent.
        /// If tag 23 is absent, the whole section is null.
        /// </summary>
        private SGetShopMunitionList _AllShopMunitionList;
        /// <summary>
        ///  军需商店
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(23)]
        public SGetShopMunitionList AllShopMunitionList
        {
            get { return this._AllShopMunitionList; }
            set { this._AllShopMunitionList = value; }
        }
        /// <summary>
        /// AllFriendShip has the highest tag, 24. A new section needs a tag not used in this
        /// contract, and existing tags must keep their numbers so peers still decode the fields
        /// they already know.
        /// </summary>
        private SFriendShipAllData _AllFriendShip;
        /// <summary>
        ///  缘分信息
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(24)]
        public SFriendShipAllData AllFriendShip
        {
            get { return this._AllFriendShip; }
            set { this._AllFriendShip = value; }
        }
    }
}
