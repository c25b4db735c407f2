/*
 * Base class for the backpack catalog views. Showing a view moves it to z = -1 and calls
 * EvenRegister, and hiding it calls EventRemove, so subclasses subscribe to events only while
 * visible.
 */
using System;
using UnityEngine;
using Assets.Scripts.UI;
using GameServer.Proto;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Backpack;
public class BackpackView : View
{
    /// <summary>
    /// Holds the UpdateElementData methods of BackpackElement objects;
    /// RemoveMaterialElementDelegate takes one out when its element is destroyed, and onDestroy
    /// clears all of them.
    /// </summary>
    public VoidDelegate OnUpdateMaterialElements;
    public BackpackView():base()
    {

    }
    protected override void onShow(object param = null, Type childView = null)
	{
        transform.localPosition = new Vector3(0, 0, -1);
        EvenRegister();
    }
    protected override void onHide(Type childView = null)
    {
        EventRemove();
    }
	protected override void onDestroy()
	{
        OnUpdateMaterialElements = null;
	}
	//-------------------------------------------------
	protected override void onInit()
	{
	}
    #region FuncForInherit
    protected virtual void EvenRegister()
    {

    }
    protected virtual void EventRemove()
    {

    }
    #endregion
	public virtual void RemoveMaterialElementDelegate(UnityEngine.GameObject go)
	{
        BackpackElement shi_package = null;
		if(null!=go){
			shi_package = go.GetComponent<BackpackElement>();
		}
		if (null==shi_package)
		{
            GameDebug.LogError("Can't Find BackpackElement in this GameObject!!");
		}
		if (OnUpdateMaterialElements != null)
		{
            OnUpdateMaterialElements -= (shi_package).UpdateElementData;
		}
	}
	///<summary>
	///重新刷新Tale的渲染
	///</summary>
	protected static void RePositoinTableCor(UITable table)
	{
		// Coroutines need an active MonoBehaviour, so the one-frame delayed Reposition runs on
		// BackpackMainPanel and is skipped while that panel is inactive.
		BackpackMainPanel bmp = ViewManager.Ins.GetView<BackpackMainPanel>();
		if(null!=bmp && null != table){
			if(!bmp.transform.gameObject.activeSelf){
				return;
			}
			bmp.StartCoroutine(bmp.RePositionTable(table));
		}else{
			GameDebug.LogWarning("Table is NULL! Or BackpackMainPanel has already closed!");
		}
	}
}
