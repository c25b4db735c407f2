/*
 * TipInfoBase is the abstract info type that concrete tips such as HuoBiInfo build from a reward
 * type and loose arguments. TipsFactory provides static entry points. ShowTips passes an award
 * item and its GameObject to Common.ShowAwardItemTips. ShowCommonTips instantiates the
 * UI/CommonTips prefab from Resources and calls Show on its CommonTips component.
 */
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using UnityEngine;

namespace Assets.Scripts.Tips
{
    //信物Tips的信息结构
    public abstract class TipInfoBase
    {
        /// <summary>
        /// HuoBiInfo returns null for reward types it does not handle, so callers must check the
        /// result.
        /// </summary>
        public abstract TipInfoBase MakeInfo(EnumRewardType type, params object[] paras);
    }

    public static class TipsFactory
    {

        public static TipInfoBase GetInfo(EnumRewardType type)
        {
            switch (type)
            {
                case EnumRewardType.Money:
                    return null;
            }
            return null;
        }
        /// <summary>
        /// 显示Tips
        /// </summary>
        /// <param name="rd"></param>
        /// <param name="obj"></param>
        public static void ShowTips(AwardItem rd, GameObject obj)
        {
            Common.ShowAwardItemTips(obj, rd);
        }

        /// <summary>
        /// 显示通用小Tips
        /// </summary>
        /// <param name="content"></param>
        public static void ShowCommonTips(string content)
        {
            // The prefab is loaded from Resources on every call, and each call creates a separate
            // tip object.
            GameObject commonTips = (GameObject)Resources.Load("UI/CommonTips");
            GameObject go = Object.Instantiate(commonTips) as GameObject;
            if (go != null)
            {
                CommonTips tips = go.GetComponent<CommonTips>();
                tips.Show(content);
            }
        }
    }
}
