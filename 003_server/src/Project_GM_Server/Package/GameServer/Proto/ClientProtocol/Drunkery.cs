using System.Collections.Generic;
using GameServer.Proto.Commom;
using ProtoBuf;

namespace GameServer.Proto.Protocol.Drunkery
{
	#region request

	/// <summary>
	/// 客户端请求，开始幸运抽奖页面
	/// </summary>
	[ProtoContract]
	public class CDrunkeryData
	{
		/// <summary>
		/// 玩家ID
		/// </summary>
		[ProtoMember(1)]
		public long RoleId { get; set; }
	}

	/// <summary>
	/// 客户端请求，点击抽奖按钮
	/// </summary>
	[ProtoContract]
	public class CLotteryItems
	{
		/// <summary>
		/// 玩家ID
		/// </summary>
		[ProtoMember(1)]
		public long RoleId { get; set; }

		/// <summary>
		/// true 是高级，false 是初级
		/// </summary>
		[ProtoMember(2)]
		public bool IsGaoJi { get; set; }

		/// <summary>
		/// 是否10连抽
		/// </summary>
		[ProtoMember(3)]
		public bool IsTenTimePick { get; set; }

		/// <summary>
		/// 1 初级（铜钱抽奖） 2 高级（钻石抽奖） DropMonster.Id
		/// </summary>
		[ProtoMember(4)]
		public int DropId { get; set; }
	}
	#endregion

	#region response
	/// <summary>
	/// 服务器相应请求，打开页面数据
	/// </summary>
	[ProtoContract]
	public class SDrunkeryData
	{
		/// <summary>
		/// 抽取物品是否成功
		/// </summary>
		[ProtoMember(1,IsRequired = true)]
		public bool IsSuccess { get; set; }
		/// <summary>
		/// 初级抽奖 (铜钱抽奖) 每天免费次数
		/// </summary>
		[ProtoMember(2,IsRequired = true)]
		public int SingleChuJiDailyFreeTimes { get; set; }
		/// <summary>
		/// 初级抽奖 (铜钱抽奖) 每天最大免费次数
		/// </summary>
		[ProtoMember(3, IsRequired = true)]
		public int MaxSingleChuJiDailyFreeTimes { get; set; }
		/// <summary>
		/// 高级抽奖 (钻石抽奖) 钻石抽奖允许剩余次数 如果是0 先收取次数 再抽奖 收取元宝
		/// 注意!!!!!!! 客户端将 -1 作为无限免费的意思 这里已优先
		/// 规则 1 : 消耗免费次数不为0 高级免费次数消耗  
		/// 规则 2 : 高级免费次数为 0 先使用付费次数
		/// 规则 3 : 高级免费次数 大于0 使用免费次数 消耗为0
		/// </summary>
		[ProtoMember(4, IsRequired = true)]
		public int GaoJiZheYueFreeTime { get; set; }
		/// <summary>
		/// 清除初级抽奖单抽循环次数
		/// </summary>
		[ProtoMember(5, IsRequired = true)]
		public int ChuJiSinglePickLoopTimesPerTen { get; set; }
		/// <summary>
		/// 清除高级抽奖单抽循环次数
		/// </summary>
		[ProtoMember(6, IsRequired = true)]
		public int GaoJiSinglePickLoopTimesPerTen { get; set; }
	}


	/// <summary>
	/// 服务器响应客户端请求
	/// </summary>
	[ProtoContract]
	public class SLotteryItems
	{
		/// <summary>
		/// 抽取物品是否成功
		/// </summary>
		[ProtoMember(1,IsRequired = true)]
		public bool IsSuccess { get; set; }

		/// <summary>
		/// 抽取的物品
		/// </summary>
		[ProtoMember(2,IsRequired = true)]
		public List<LotteryItem> Items { get; set; }

		/// <summary>
		/// 抽取物品后的  用于刷新客户端的数据
		/// </summary>
		[ProtoMember(3,IsRequired = true)]
		public SDrunkeryData DrunkeryData { get; set; }

        //必传参数的构造函数默认值不能是null
	    public SLotteryItems()
	    {
	        // Every member below is IsRequired, so protobuf-net always writes it. This starting
	        // state (a failed draw, an empty item list and blank page data) can be sent as it
	        // stands.
	        IsSuccess = false;
	        // An empty list sends no elements, so a failed draw reaches the client with zero items
	        // rather than a null member.
	        Items = new List<LotteryItem>();
	        // The nested page data starts all zeros, so GaoJiZheYueFreeTime reads as 0, not the -1
	        // the client treats as unlimited free draws. Its other required counts are also sent
	        // as 0 until set.
	        DrunkeryData = new SDrunkeryData();
	    }
	}

	/// <summary>
	/// 随机掉落的物品
	/// </summary>
	[ProtoContract]
	public class LotteryItem
	{
		/// <summary>
		/// 物品类型：装备，材料 5，6
		/// </summary>
		[ProtoMember(1,IsRequired = true)]
		public EnumRewardType ItemType { get; set; }
		/// <summary>
		/// 掉落物品ID 服务器唯一
		/// 卡牌：
		/// 装备：(FreeEquip.ID) 表HeroDismantlingEquipId 元宝抽到也有这有
		/// 材料：在当页无用 客户端解析不管这个值
		/// </summary>
		[ProtoMember(2,IsRequired = true)]
		public int ItemId { get; set; }
	    /// <summary>
		/// 掉落物品Cfg
		/// ItemType：卡牌(CardCfg)、装备(139-key)、材料(139-key)
		/// </summary>
		[ProtoMember(3, IsRequired = true)]
	    public int ItemCfgId { get; set; }
		/// <summary>
		/// 掉落物品的数量
		/// </summary>
		[ProtoMember(4,IsRequired = true)]
		public int ItemAmount { get; set; }

        /// <summary>
        /// 是否来自英雄
        /// </summary>
        [ProtoMember(5)]
        public bool IsDnaFromHero { get; set; }
	}
	#endregion
}
