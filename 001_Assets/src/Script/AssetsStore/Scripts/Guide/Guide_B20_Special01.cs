/*
 * Plays the hero-appearance sequence for a special guide step. When the behavior's type is
 * far_major, the view shows the recruit objects and runs a timed reveal. It also makes a click
 * anywhere on the view finish the behavior. For any other type, the behavior is finished as soon
 * as the view is shown.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Scripts.Guide
{
	/// <summary>
	/// 一些特殊的引导处理;武将出场
	/// </summary>
	public class Guide_B20_Special01 : GuideView
	{
		//武将出场
		GameObject s01_Recruit;
		//武将开始位置
		GameObject _showHero;

		//古尔丹模型
		GameObject _smallModel;
		//古尔丹场景
		GameObject _sceneModel;
		GameObject _BC;
		/// <summary>
		/// 保存当前控件的Behavior
		/// </summary>
		GBehaSpecial01 _myBehavior;

		protected override void OnAwake ()
		{
			base.OnAwake ();
			s01_Recruit = gameObject.FindChildGameObject("01_Recruit");
			_showHero = gameObject.FindChildGameObject("ShowHero");
			_sceneModel = gameObject.FindChildGameObject ("SceneModel");
			// _smallModel is looked up under _sceneModel, so it is hidden whenever SceneModel is
			// deactivated.
			_smallModel = _sceneModel.FindChildGameObject ("PlatformPos/Pos");
			_BC = gameObject.FindChildGameObject ("BC");
		}

		public override void OnShow (object args, GuideBehavior viewBehavior)
		{
			base.OnShow (args, viewBehavior);
			_myBehavior = (GBehaSpecial01)viewBehavior;

			int type = _myBehavior._Type;
			switch (type) {
			case (int)GBehaSpecial01.E_MY_TYPE.far_major:
				Recruit ();
				break;
			default:
				FinishBehavior();
				break;
			}
		}

        private void Recruit()
        {
            s01_Recruit.SetActive(true);

            //显示人物
	        StartCoroutine(ShowHero());

            // The click handler is set as soon as the view is shown, so a click can finish the
            // behavior before the timed reveal ends.
            UIEventListener.Get(gameObject).onClick = (GameObject btn) =>
                {
                    FinishBehavior();
                };
        }

		/// <summary>
		/// Timeline: the model appears at 0.3s, the scene is hidden and the hero shown at 4.8s, and
		/// BC is hidden at 5.8s.
		/// </summary>
		IEnumerator ShowHero()
		{
			yield return new WaitForSeconds(0.3f);
			_smallModel.SetActive (true);
			//古尔丹走到平台
			yield return new WaitForSeconds (4.5f);
			_sceneModel.SetActive (false);
			_showHero.SetActive (true);
			yield return new WaitForSeconds (1f);
			_BC.SetActive (false);
		}

        private void FinishBehavior(string name = null, object args = null)
        {
            _myBehavior.FinsihThis();
        }

    }

}
