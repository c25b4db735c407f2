using Assets.Scripts.Friend;
using UnityEngine;

namespace Assets.Scripts.Friend
{
    /// <summary>
    /// 添加好友成功或拒绝后回调的数据
    /// </summary>
    public class AddFriendContext
    {
        /// <summary>
        /// 是否成功添加好友
        /// </summary>
        public bool IsAdded;

        /// <summary>
        /// 好友姓名
        /// </summary>
        public string FriendName;

        /// <summary>
        /// 是否拒绝了添加好友
        /// </summary>
        public bool IsRefused;
        /// <summary>
        /// 全部同意
        /// </summary>
        public bool IsAgreeAll;
    }
}
