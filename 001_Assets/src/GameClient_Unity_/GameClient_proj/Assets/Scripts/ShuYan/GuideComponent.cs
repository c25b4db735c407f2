using System;
using Assets.Scripts.Guide;
using UnityEngine;

namespace cfg
{
    /// <summary>
    /// Copying this struct shares the Args list, so changes through one copy show in all. Args is
    /// null in a default instance.
    /// </summary>
    public struct GuideBehaStru
    {
        /// <summary>
        /// 指引总条目ID
        /// </summary>
        public int guideItemID;

        /// <summary>
        /// 当前步骤
        /// </summary>
        public int Index;

        /// <summary>
        /// 当前步骤行为 类型，会有View对话的开启
        /// </summary>
        public eGuideBehavior Type;

        /// <summary>
        /// 当前步骤行为的属性
        /// </summary>
        public System.Collections.Generic.List<string> Args;              
    }


    /// <summary>
    /// 指引条件
    /// </summary>
    public struct GuideItemCondition
    {
        public int Type;

        public int Arg;
    }


}
