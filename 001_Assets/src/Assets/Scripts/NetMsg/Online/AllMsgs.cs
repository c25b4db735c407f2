/*
 * Builds one shared list that holds a single instance of each registered message type, grouped
 * under feature headings. The static constructor fills the list once, the first time the class is
 * used, appending entries in source order. As a result the list is complete before any code can
 * read All. The code never looks messages up or checks them; the list only records which types
 * appear and the order they were added in.
 */
using System.Collections.Generic;
using Assets.Scripts.NetMsg.Activities;
using Assets.Scripts.NetMsg.Backpack;
using Assets.Scripts.NetMsg.Backup;
using Assets.Scripts.NetMsg.Battle.MsgEx;
using Assets.Scripts.NetMsg.Chapter;
using Assets.Scripts.NetMsg.Chat;
using Assets.Scripts.NetMsg.Clan;
using Assets.Scripts.NetMsg.Equipment;
using Assets.Scripts.NetMsg.Formation;
using Assets.Scripts.NetMsg.Friend;
using Assets.Scripts.NetMsg.GM;
using Assets.Scripts.NetMsg.Guide;
using Assets.Scripts.NetMsg.Hero;
using Assets.Scripts.NetMsg.JiYiSuo;
using Assets.Scripts.NetMsg.JJc;
using Assets.Scripts.NetMsg.LoginExt;
using Assets.Scripts.NetMsg.Mail;
using Assets.Scripts.NetMsg.Role;
using Assets.Scripts.NetMsg.Shop;
using Assets.Scripts.NetMsg.Task;
using Assets.Scripts.NetMsg.Avatar;
using Assets.Scripts.NetMsg.Servant;
using Assets.Scripts.NetMsg.drunkery;
using Assets.Scripts.NetMsg.factory;
using Assets.Scripts.NetMsg.Emperor;

namespace Assets.Scripts.NetMsg.Online
{
    /// <summary>
    /// Sealed and holding only static members, so it serves purely as a container for the shared
    /// list and cannot be subclassed.
    /// </summary>
    public sealed class AllMsgs
    {
        /// <summary>
        /// Public, static and not readonly, so every caller shares one instance, and any code can
        /// add to it, remove from it or replace it. It is non-null once the class is first touched,
        /// because the static constructor assigns it before any access completes.
        /// </summary>
        public static List<Message> All;

        /// <summary>
        /// The runtime runs this constructor at most once, before the first access to All. Every
        /// message constructor below runs here, so their side effects, such as KeepAlive setting
        /// its type code, happen at class initialization. If any of them throws, the type fails to
        /// initialize, and every later access to AllMsgs throws TypeInitializationException.
        /// </summary>
        static AllMsgs()
        {
            All = new List<Message>();
            // This resolves to the KeepAlive wrapper in this same namespace, whose constructor
            // sets the type code to 1, not to the protocol type of that name. Since entries are
            // appended, it sits at index 0 and SCommonError at index 1.
            All.Add(new KeepAlive());
            All.Add(new SCommonError());
            // login ext
            All.Add(new CCreateAccount());
            // The login-ext group starts at index 2 with CCreateAccount just above. Its thirteen
            // entries run through index 14, which makes SErrorCode index 15 and
            // SUpdateRelationData index 16.
            All.Add(new SCreateAccount());
            All.Add(new CModifyPwd());
            All.Add(new SModifyPwd());
            All.Add(new CCreateRoleExt());
            All.Add(new SCreateRoleExt());
            All.Add(new CLoginExtern());
            All.Add(new SLoginExtern());
            All.Add(new CExistName());
            All.Add(new SExistName());
            All.Add(new CReLoginExt());
            All.Add(new SReLoginExt());
            // The namespace is written out so this entry binds to the LoginExt SPack rather than
            // any other type of that name among the imported namespaces.
            All.Add(new Assets.Scripts.NetMsg.LoginExt.SPack());
            // error
            All.Add(new SErrorCode());
            // relation
            All.Add(new SUpdateRelationData());

            // 抽卡
            All.Add(new CLotteryItems());
            All.Add(new SLotteryItems());
            // These two entries sit under the lottery heading. Headings only group lines visually;
            // they have no effect on the list's contents.
            All.Add(new CDrunkeryData());
            All.Add(new SDrunkeryData());

            // hero
            All.Add(new SAllHeroes());
            All.Add(new SAddHero());

            // postion
            All.Add(new CChangePosition());
            All.Add(new SFormation());

            // hero set
            All.Add(new CSetHero());
            All.Add(new SSetHero());

            // emperor
            All.Add(new SEmperorInfo());

            //role
            All.Add(new SUpdatePropertyReset());
            // guide
            All.Add(new CGuideComplete());
            All.Add(new SGuideComplete());
            All.Add(new SAllGuides());
            All.Add(new SFormationExtraChange());

            // hero
            All.Add(new SHeroEquipsChange());
            All.Add(new STroopChange());
            // In this run the S entry of each card operation comes before its C entry. The list
            // keeps only insertion order, so any arrangement stores the same set, and only the
            // indexes differ.
            All.Add(new SCardShengJi());
            All.Add(new CCardShengJi());
            All.Add(new SCardShengPin());
            All.Add(new CCardShengPin());
            All.Add(new SCardFenJie());
            All.Add(new CCardFenJie());
            All.Add(new SUpdateRoleCards());

            // role
            All.Add(new SUpdateRoleProperty());
            All.Add(new CChangeSex());
            All.Add(new SChangeSex());
            All.Add(new CRecoverEnergy());
            All.Add(new SRecoverEnergy());

            // jyusocards
            All.Add(new SJiYiData());
            All.Add(new CJiYiUpgrade());
            All.Add(new SJiYiUpgrade());

            // chapter
            All.Add(new SChapterInfo());
            All.Add(new CGetChapterBonus());
            All.Add(new SGetChapterBonus());

            // equipment
            All.Add(new CEquipRecycle());
            All.Add(new SEquipRecycle());

            // Each argument must derive from or convert to Message for Add to compile. This block,
            // from SAllEquipments to SGoodSynthetic, adds eighteen entries.
            All.Add(new SAllEquipments());
            All.Add(new CTakeOnEquip());
            All.Add(new STakeOnEquip());
            All.Add(new CTakeOffEquip());
            All.Add(new STakeOffEquip());
            All.Add(new SAddEquipment());
            All.Add(new SAddEquipPieces());
            All.Add(new SEquipStatusChange());
            All.Add(new SPieceMake());
            All.Add(new CPieceMake());
            All.Add(new CEquipUpgrade());
            All.Add(new SEquipUpgrade());
            All.Add(new CEquipDismantle());
            All.Add(new SEquipDismantle());
            All.Add(new CEquipAdvance());
            All.Add(new SEquipAdvance());
            All.Add(new CGoodSynthetic());
            All.Add(new SGoodSynthetic());


            // jjc
            All.Add(new CJjcInfo());
            // CRanking and SRanking sit in the middle of this group, and the C entries for base
            // info, logs and opponents come last. Reordering them changes only their indexes, not
            // which types are registered.
            All.Add(new CRanking());
            All.Add(new SJjcInfo());
            All.Add(new SJjcInfoBase());
            All.Add(new SJjcInfoLogs());
            All.Add(new SJjcInfoOpponents());
            All.Add(new CJjcOpponentIntro());
            All.Add(new SJjcOpponentIntro());
            All.Add(new SRanking());
            All.Add(new SJjcPurchaseChances());
            All.Add(new CJjcPurchaseChances());
            All.Add(new CJjcInfoBase());
            All.Add(new CJjcInfoLogs());
            All.Add(new CJjcInfoOpponents());

            // GM
            All.Add(new CGmCmd());
            All.Add(new SGmCmd());
            All.Add(new CGmReward());
            All.Add(new SGmReward());
            All.Add(new CGmGongGao());
            All.Add(new SGmGongGao());

            // Shop
            All.Add(new CPurchase());
            All.Add(new SPurchase());
            All.Add(new CHuiZhangPurchase());
            All.Add(new SHuiZhangPurchase());

            // Friend
            All.Add(new CAddFriend());
            // Besides friend requests, this group holds the JunLing, challenge and Bt entries.
            // Group membership reflects only the source layout.
            All.Add(new CAgreeFriend());
            All.Add(new CDelFriend());
            All.Add(new CSearchFriend());
            All.Add(new SAddFriend());
            All.Add(new SAgreeFriend());
            All.Add(new SAllFriendsInfo());
            All.Add(new SDelFriend());
            All.Add(new SFriendAsk());
            All.Add(new SSearchFriend());
            All.Add(new SFriendStatusChange());
            All.Add(new SRemoveFriends());
            All.Add(new SNewFriend());
            All.Add(new CSendJunLing());
            All.Add(new SSendJunLing());
            All.Add(new SAsyncRecvJunLing());
            All.Add(new CCanChallenge());
            All.Add(new SCanChallenge());
            All.Add(new CFriendGetJunLing());
            All.Add(new SFriendGetJunLing());
            All.Add(new CBtStart());
            All.Add(new SBtStart());
            All.Add(new SBtResult());
            All.Add(new CBtResult());
            All.Add(new CAllowChallenge());
            All.Add(new SAllowChallenge());

            // Avatar
            All.Add(new CChangeAvatar());
            All.Add(new SChangeAvatar());
            All.Add(new CChangeName());
            All.Add(new SChangeName());
            All.Add(new CPurchaseAvatar());
            All.Add(new SPurchaseAvatar());
            All.Add(new CShowFormation());
            All.Add(new SShowFormation());
            All.Add(new CCheckName());
            All.Add(new SCheckName());
            All.Add(new SAddAvatar());

            // backup
            All.Add(new CGetBackUp());
            All.Add(new SGetBackUp());
            All.Add(new SAsyncConfirmBackUp());
            All.Add(new SAutoBackUp());

            // chat
            All.Add(new CGetInfo());
            All.Add(new SGetInfo());
            All.Add(new SChatData());
            All.Add(new CSendMsg());
            All.Add(new SSendMsg());
            All.Add(new SRecentChats());
            All.Add(new CChallengeOk());
            All.Add(new SChallengeOk());
            All.Add(new SCanWorldChat());
            All.Add(new SCommonMessage());

            // Mail
            All.Add(new CDelMail());
            All.Add(new SDelMail());
            All.Add(new CReadMail());
            All.Add(new SReadMail());
            All.Add(new SAllMails());
            All.Add(new SNewMail());
            All.Add(new CReadOnly());
            All.Add(new SReadOnly());

            // activity
            All.Add(new CPick7DaysRewards());
            All.Add(new SPick7DaysRewards());
            All.Add(new CPickDaliyLogin());
            All.Add(new SPickDaliyLogin());
            All.Add(new CPickLiBaoDuiHuan());
            All.Add(new SPickLiBaoDuiHuan());

            // servant
            All.Add(new CGetOnServant());
            All.Add(new SGetOnServant());
            All.Add(new CGetOffServant());
            All.Add(new SGetOffServant());
            All.Add(new CReplaceServant());
            All.Add(new SReplaceServant());

            // CAuth and SAuth have no heading, yet they register exactly like every other entry.
            All.Add(new CAuth());
            All.Add(new SAuth());


            All.Add(new CCommandRank());
            All.Add(new SCommandRank());
            All.Add(new SOpenSaoDang());
            All.Add(new CStageSweep());
            All.Add(new SStageSweep());

            // No heading marks this run of factory, rob and troop entries. It adds twenty-two
            // instances, from CFactorySync through SArmyPeopelCountUpLevel.
            All.Add(new CFactorySync());
            All.Add(new SFactorySync());

            All.Add(new CFactoryUpgrade());
            All.Add(new SFactoryUpgrade());

            All.Add(new CFactoryHavest());
            All.Add(new SFactoryHavest());

            All.Add(new CFactoryPlaceHero());
            All.Add(new SFactoryPlaceHero());

            All.Add(new CBuyRobTimes());
            All.Add(new SBuyRobTimes());

            All.Add(new CGetFactoryRobee());
            All.Add(new SGetFactoryRobee());

            All.Add(new CGetRevengerInfo());
            All.Add(new SGetRevengerInfo());

            All.Add(new CGetSuccessRobTenTimesReward());
            All.Add(new SGetSuccessRobTenTimesReward());

            All.Add(new CFactoryRob());
            All.Add(new SFactoryRob());
            All.Add(new CBuDuiShengJi());
            All.Add(new SBuDuiShengJi());
            All.Add(new CArmyPeopelCountUpLevel());
            All.Add(new SArmyPeopelCountUpLevel());

            //公用背包
            All.Add(new SCreateGood());
            All.Add(new SUpdateGoodCount());
            All.Add(new SRemoveGood());
            All.Add(new CSellGood());
            All.Add(new SSellGood());
            All.Add(new CUseGood());
            All.Add(new SUseGood());

            // 公用商店
            All.Add(new CShopCommonBuyGood());
            All.Add(new SShopCommonBuyGood());
            All.Add(new SShopClearBuyLog());
            All.Add(new CBuyOther());
            All.Add(new SBuyOther());

            All.Add(new CGetShopMunitionList());
            All.Add(new SGetShopMunitionList());

            All.Add(new CBuyShopMunitionGood());
            All.Add(new SBuyShopMunitionGood());
            All.Add(new CRefreshShopMunition());

            //地下城
            All.Add(new CDungeonCancel());
            All.Add(new SDungeonCancel());
            All.Add(new CDungeonGetList());
            All.Add(new SDungeonGetList());
            All.Add(new CDungeonSelStage());
            All.Add(new SDungeonSelStage());
            All.Add(new SDungeonResult());
            All.Add(new SDungeonUpdatePlan());

            //任务
            All.Add(new STaskGetList());
            All.Add(new CTaskGetReward());
            All.Add(new STaskGetReward());
            All.Add(new STaskGetTaskLink());

            //婚姻
            All.Add(new SMarriageAllData());
            All.Add(new CMarriageProposal());
            All.Add(new SMarriageProposal());
            All.Add(new CMarriageProposalAgree());
            All.Add(new SMarriageProposalAgree());
            All.Add(new CMarriageProposalReject());
            All.Add(new SMarriageProposalReject());
            All.Add(new CMarriageSendGift());
            All.Add(new SMarriageSendGift());
            All.Add(new SMarriageUpdateLovePoint());
            All.Add(new SMarriageRefresh());
            All.Add(new CMarriageDivorce());
            All.Add(new SMarriageDivorce());

            //公会
            All.Add(new SClanAllData());
            // List.Add does not reject duplicates, so listing a type twice would leave two
            // instances in All. Nothing here checks for that. This clan group alone adds
            // forty-five entries.
            All.Add(new CClanGetClanList());
            All.Add(new SClanGetClanList());
            All.Add(new CClanFind());
            All.Add(new SClanFind());
            All.Add(new CClanCreate());
            All.Add(new SClanCreate());
            All.Add(new CClanQuestJoin());
            All.Add(new SClanQuestJoin());
            All.Add(new CClanAgreeJoin());
            All.Add(new SClanAgreeJoin());
            All.Add(new CClanRejectJion());
            All.Add(new SClanRejectJion());
            All.Add(new CClanRemove());
            All.Add(new SClanRemove());
            All.Add(new CClanChangeOfficial());
            All.Add(new SClanChangeOfficial());
            All.Add(new CClanChangeSetup());
            All.Add(new SClanChangeSetup());
            All.Add(new CClanNotice());
            All.Add(new SClanNotice());
            All.Add(new CClanSendMail());
            All.Add(new SClanSendMail());
            All.Add(new CClanDonate());
            All.Add(new SClanDonate());
            All.Add(new CClanDissolve());
            All.Add(new SClanDissolve());
            All.Add(new CClanTransferMaster());
            All.Add(new SClanTransferMaster());
            All.Add(new SClanMemData());
            All.Add(new CClanLeaveClan());
            All.Add(new SClanLeaveClan());
            All.Add(new SClanUpdateQuestList());
            All.Add(new CClanGetClanLog());
            All.Add(new SClanGetClanLog());
            All.Add(new CClanRentOut());
            All.Add(new SClanRentOut());
            All.Add(new CClanRegain());
            All.Add(new SClanRegain());
            All.Add(new CClanHire());
            All.Add(new SClanHire());
            All.Add(new CClanUpLevel());
            All.Add(new SClanUpLevel());
            All.Add(new CClanSkillUpLevel());
            All.Add(new SClanSkillUpLevel());

            //公会战
            All.Add(new CCBAllData());
            // The clan-battle group adds eighteen entries, from CCBAllData to SCBRanking.
            All.Add(new SCBAllData());
            All.Add(new SCBSelfData());
            All.Add(new SCBStateChange());
            All.Add(new CCBJoin());
            All.Add(new SCBJoin());
            All.Add(new CCBGetStrongholdData());
            All.Add(new SCBGetStrongholdData());
            All.Add(new CCBMove());
            All.Add(new SCBMove());
            All.Add(new CCBRevive());
            All.Add(new SCBRevive());
            All.Add(new SCBStrongholdCamp());
            All.Add(new SCBTitleChange());
            All.Add(new CCBGetClanLog());
            All.Add(new SCBGetClanLog());
            All.Add(new CCBRanking());
            All.Add(new SCBRanking());

            //角色相关
            All.Add(new SRoleUpLevel());
            All.Add(new SResets());
            All.Add(new SRoleChangeFightingPower());
            All.Add(new SRoleResetTime());

            //情缘
            All.Add(new SFriendShipAllData());
            // This group matches the marriage group entry for entry: all data, proposal, agree,
            // reject, gift, love point, refresh and divorce, thirteen each. The types are
            // distinct, so both groups register separately.
            All.Add(new CFriendShipProposal());
            All.Add(new SFriendShipProposal());
            All.Add(new CFriendShipProposalAgree());
            All.Add(new SFriendShipProposalAgree());
            All.Add(new CFriendShipProposalReject());
            All.Add(new SFriendShipProposalReject());
            All.Add(new CFriendShipSendGift());
            All.Add(new SFriendShipSendGift());
            All.Add(new SFriendShipUpdateLovePoint());
            All.Add(new SFriendShipRefresh());
            All.Add(new CFriendShipDivorce());
            // This is the last entry, so the list length equals the number of Add calls in this
            // constructor. Appending new types after this line leaves every existing index
            // unchanged, while inserting one earlier shifts all later entries by one.
            All.Add(new SFriendShipDivorce());

        }

    }

}
