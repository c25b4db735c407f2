/*
 * Declares TeXingFromInfo, which holds a HeroInfo and a list of int ids. It also declares
 * TeXingPanel, a view that registers itself with the view manager in Awake and passes each onShow
 * on to ShowData.
 */
using System.Collections.Generic;
using Assets.Scripts.UI;

public class TeXingFromInfo
{
    public HeroInfo FromHeroInfo = null;
    public List<int> TeXingIdList = null;
}

public class TeXingPanel : View
{


    #region Unity回调

    protected override void Awake()
    {
        base.Awake();
        //提前打开界面, 需要添加
        ViewManager.GetInstance().addView(this);

        FindObjs();

        AddDelegate();
    }

    private void AddDelegate()
    {
    }

    private void RemoveDelegate()
    {
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    #endregion Unity回调

    #region 私有方法

    private void FindObjs()
    {
    }

    #endregion 私有方法

    #region 功能方法

    protected override void onShow(object param = null, System.Type childView = null)
    {
        ShowData();
    }

    private void ShowData()
    {
    }

    #endregion 功能方法
}
