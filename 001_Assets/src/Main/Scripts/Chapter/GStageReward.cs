/*
 * Awake looks up four named children (mask, frame, icon and count label) and stores them in public
 * fields for other code to fill. A missing child makes Awake throw.
 */
using UnityEngine;

/// <summary>
/// 
/// 概述：GStageReward.cs 关卡奖励控件
/// 想定义事件响应，就用 ClickEvent.cs 类
/// </summary>
public class GStageReward : MonoBehaviour
{
    //图片Sprite find：要先找父亲，在找到具体图片

    public GameObject m_frag_mask;
    public GameObject m_reward_frame;
    public GameObject m_reward_icon;

    //Text label find
    public GameObject txt_reward_num;

    private void Awake()
    {
        m_frag_mask = this.transform.Find("m_frag_mask").gameObject;
        m_reward_frame = this.transform.Find("m_reward_frame").gameObject;
        m_reward_icon = this.transform.Find("m_reward_icon").gameObject;
        txt_reward_num = this.transform.Find("txt_reward_num").gameObject;
    }
}
