/*
 * Two debug views that each return to MainUIPanel when closed. GmRootPanel sends the trimmed
 * command text to GMmgr, and ToolRootPanel only binds its close button.
 */
using Assets.Scripts.GM;
using Assets.Scripts.UI;
using UnityEngine;

/// <summary>
/// GM 命令界面（主界面 GmRoot 的 "GM" 打开）：输入命令发给服务器（GMmgr.List 为命令名）
/// </summary>
public class GmRootPanel : View
{
    private UIInput mInputCmd;

    protected override void onInit()
    {
        mInputCmd = transform.Find("Input_Cmd").GetComponent<UIInput>();
        UIEventListener.Get(transform.Find("Btn_Send").gameObject).onClick = OnClickSend;
        UIEventListener.Get(transform.Find("Btn_Close").gameObject).onClick = OnClickClose;
    }

    private void OnClickSend(GameObject go)
    {
        // Whitespace-only input trims to empty and is ignored. The input is left as it is after
        // sending, so the same command can be sent again.
        string cmd = mInputCmd.value.Trim();
        if (cmd.Length > 0)
        {
            Singleton<GMmgr>.Instance.ProcessCmd(cmd);
        }
    }

    private void OnClickClose(GameObject go)
    {
        // The view is hidden, not destroyed, before MainUIPanel is shown.
        Hide();
        ViewManager.Ins.ShowView<MainUIPanel>();
    }
}

/// <summary>
/// 调试工具界面（主界面 GmRoot 的 "ToolRoot" 打开）
/// </summary>
public class ToolRootPanel : View
{
    protected override void onInit()
    {
        UIEventListener.Get(transform.Find("Btn_Close").gameObject).onClick = OnClickClose;
    }

    private void OnClickClose(GameObject go)
    {
        Hide();
        ViewManager.Ins.ShowView<MainUIPanel>();
    }
}
