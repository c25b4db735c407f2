/*
 * Shows a short-lived text prompt. Show instantiates the CommonTextPrompt prefab under the
 * context's parent, draws it above the parent's panel and writes the context string into its Label
 * child. Each instance schedules its own destruction 1.2 seconds after Awake through a TimeUtil
 * delayed call, which OnDestroy cancels if the object goes away first.
 */
using UnityEngine;

namespace Assets.Scripts.Public
{
    public class CommonTextPrompt : MonoBehaviour
    {
		private GameObject _mLabel;
		private int _mTimerId;

		//Awake
		private void Awake()
		{
			_mTimerId = -1;

			_mLabel = transform.Find("Label").gameObject;
			_mLabel.SetActive(false);

			Assets.Scripts.UI.View.HideTeXiao(gameObject);

			// The returned id is kept so OnTimeOut and OnDestroy can cancel the pending call.
			_mTimerId = TimeUtil.DelayCall(1.2f, delegate(object[] args)
				{
					OnTimeOut(args);
				}, new object[0]);
		}


		//OnDestroy
		private void OnDestroy()
		{
			TimeUtil.CancelCall(_mTimerId);
			_mTimerId = -1;
		}


		//FillPrompt
		public void FillPrompt(CommonTextPromptContext context)
		{
			// This runs the Awake setup again, so the label lookup and a 1.2 second timeout both
			// happen before the text is set.
			Awake();

			UI.View.SetLabelText(_mLabel, context.ValueString);

			_mLabel.SetActive(true);
		}


		//OnTimeOut
		private void OnTimeOut(object[] args)
		{
			TimeUtil.CancelCall(_mTimerId);
			_mTimerId = -1;

			if (gameObject != null)
			{
				Destroy(gameObject);
			}
		}


		public static void Show(CommonTextPromptContext context)
		{
			// A null context only logs an error and creates nothing.
			if (context != null)
			{
				GameObject prefabObj = Instantiate(Resources.Load("UI/CommonTextPrompt")) as GameObject;

				if (prefabObj != null)
				{
					prefabObj.transform.parent = context.ParentTransform;
					prefabObj.SetActive(true);
					prefabObj.layer = context.ParentTransform.gameObject.layer;
					prefabObj.transform.localPosition = Vector3.zero;
					prefabObj.transform.localScale = Vector3.one;
					// Both the prefab and ParentTransform must carry a UIPanel; for example, a
					// parent depth of 5 gives the prompt a depth of 15, so it draws on top.
					prefabObj.GetComponent<UIPanel>().depth = context.ParentTransform.GetComponent<UIPanel>().depth + 10;

					CommonTextPrompt commonTextPromptCom = Assets.Scripts.UI.View.AddComponentIfNotExist<CommonTextPrompt>(prefabObj);
					commonTextPromptCom.FillPrompt(context);
				}
			}
			else
			{
				GameDebug.LogError("--->CommonTextPromt.Show ERROR! context is NULL!");
			}
		}
    }

	public class CommonTextPromptContext
	{
		public Transform ParentTransform;
		public string ValueString;
	}
}
