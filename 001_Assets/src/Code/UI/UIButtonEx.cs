/// <summary>
/// 项目里的按钮：NGUI UIButton（isEnabled 控制可点和置灰）
/// </summary>
public class UIButtonEx : UIButton
{
}
