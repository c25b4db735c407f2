/*
 * Awake looks up five named children (mask, frame, icon, amount label and description label) and
 * stores them in public fields. A missing child makes Awake throw.
 */
using UnityEngine;

/// <summary>
/// 
/// 概述：GStageRankReward.cs 关卡排名奖励控件
/// 想定义事件响应，就用 ClickEvent.cs 类
/// </summary>
public class GStageRankReward : MonoBehaviour
{
    // 图片Sprite find：要先找父亲，在找到具体图片
    public GameObject m_frag_mask;
    public GameObject m_reward_frame;
    public GameObject m_reward_icon;

    //Text label find
    public GameObject txt_reward_amount;
    public GameObject txt_reward_desc;

    private void Awake()
    {
        m_frag_mask = this.transform.Find("m_frag_mask").gameObject;
        m_reward_frame = this.transform.Find("m_reward_frame").gameObject;
        m_reward_icon = this.transform.Find("m_reward_icon").gameObject;
        txt_reward_amount = this.transform.Find("txt_reward_amount").gameObject;
        txt_reward_desc = this.transform.Find("txt_reward_desc").gameObject;
    }
}
