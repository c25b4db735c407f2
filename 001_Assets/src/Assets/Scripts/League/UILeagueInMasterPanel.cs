/*
 * Base class for the clan management tab panels. Showing one calls SetBeiTelvarelVisible(true),
 * sets local z to -1 and runs EventResgit, while hiding or destroying it runs EventRemove.
 * Subclasses therefore subscribe and unsubscribe by overriding those two hooks.
 */
using UnityEngine;
using System;
using Assets.Scripts.UI;

namespace Assets.Scripts.League
{
    public abstract class LeagueManageView : Assets.Scripts.UI.View
    {
        protected override void onShow(object param = null, System.Type childView = null)
        {
            ViewManager.GetInstance ().SetBeiTelvarelVisible(true);
            transform.localPosition = new Vector3 (0, 0, -1);
			EventResgit();
		}

		protected override void onHide(System.Type childView = null)
		{
			EventRemove();
		}
		
		protected override void onDestroy()
		{
			EventRemove();
		}
		
		protected override void onInit()
		{

		}
		
		protected virtual void EventResgit()
		{
			
		}
		
		protected virtual void EventRemove()
		{
            
		}
    }
}
