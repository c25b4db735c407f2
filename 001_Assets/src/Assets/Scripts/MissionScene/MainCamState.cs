/*
 * Links the end of the main camera's cruise animation to the battle UI through the shared
 * BattleEvent.OnMainCamCruiseOver callback, which DealFirstCruiseOver sets, TestSecondCruiseOver
 * fires and OnCameraCruiseOver clears.
 */
using UnityEngine;
using Assets.Scripts.UI;
using Assets.Scripts.BattleView;
using cfg;
using Assets.Scripts.Public;

public class MainCamState : MonoBehaviour 
{
    void Start ()
    {
       
    }
      
    void Update () 
    {
    
    }

    public void DealFirstCruiseOver()
    {
        Camera cam = UnityEngine.Camera.main;
        if (cam != null)
        {
            Animator anim = cam.GetComponent<Animator>();
            if (anim != null)
            {
                BattleEvent.OnMainCamCruiseOver = OnCameraCruiseOver;
            }
        }
    }

    public void TestSecondCruiseOver()
    {
        if(BattleEvent.OnMainCamCruiseOver!= null)
           BattleEvent.OnMainCamCruiseOver();
    }

    public void OnCameraCruiseOver()
    {
        Camera cam = GameObject.Find("Main Camera").camera;
        Animator anim = cam.GetComponent<Animator>();
        Destroy(anim);
        ViewManager.GetInstance().ShowView<BattleUiPanel>();
        // Clearing it makes later TestSecondCruiseOver calls do nothing until DealFirstCruiseOver
        // registers the callback again.
        BattleEvent.OnMainCamCruiseOver = null;
    }
}
