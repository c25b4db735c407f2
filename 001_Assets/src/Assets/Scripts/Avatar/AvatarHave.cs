/*
 * Drives one selectable avatar entry. Init stores the avatar id and the touXiangKuang object,
 * finds the TouXuang sprite and JianTou child, registers a click handler and sets the sprite from
 * AvatarCfg IconUrl; when the id matches AvatarMgr's current one, it also turns the toggle and
 * JianTou on. A click plays the click sound, asks AvatarMgr to change avatar, removes the handler
 * and hides the touXiangKuang object.
 */
using UnityEngine;
using Assets.Scripts.Avatar;
using Assets.Scripts.Audio;

namespace Assets.Scripts.Avatar
{
	/// <summary>
	/// 拥有形象
	/// </summary>
	public class AvatarHave : MonoBehaviour
	{

		private Transform _transform;

		//形象ID
		private int _avatarId;

		//头像脚本
		private UISprite _touXiang;

	    private GameObject _touXiangKuangObj;

		//黄色箭头
		GameObject _jianTou;

		/// <summary>
		/// 形象ID
		/// </summary>
		public int AvatarId { get { return _avatarId; } }

		
		void FindObj()
		{
			_transform = this.transform;
			_touXiang = _transform.FindChild ("TouXuang").GetComponent<UISprite> ();
			_jianTou = _transform.FindChild ("JianTou").gameObject;
		    // Resets local position and scale so the entry sits at its parent's origin at unit
		    // scale.
		    gameObject.transform.localPosition = Vector3.zero;
		    gameObject.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// 重新绑定头像框
		/// </summary>
		public void Init (int id,GameObject touXiangKuang)
		{
			_avatarId = id;
	        _touXiangKuangObj = touXiangKuang;
		    // FindObj must run before ShowAvatar, which uses _touXiang and _jianTou.
		    this.FindObj ();
			AddDelegate ();
			ShowAvatar ();
		}

		/// <summary>
		/// 显示头像
		/// </summary>
		void ShowAvatar()
		{
			_touXiang.spriteName = cfg.CfgGenericity<cfg.AvatarCfg>.Get(_avatarId).IconUrl;
			//设置选中
	        if (Singleton<AvatarMgr>.Instance.AvatarId == _avatarId)
			{
	            UIToggle temp = gameObject.GetComponent<UIToggle>();
	            temp.startsActive = true;
	            temp.value = true;
				_jianTou.SetActive (true);
			}
			
		}

		/// <summary>
		/// 改变形象
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnAvatarHaveClick(GameObject go)
		{
			AudioMgr.Instance.PlayClickButton ();
			AvatarMgr.Instance.ChangeAvatar (_avatarId);
	        // Called directly to unregister this click handler.
	        OnDestroy();
	        _touXiangKuangObj.SetActive(false);
		}

		void AddDelegate()
		{
			UIEventListener temp = UIEventListener.Get (gameObject);
			temp.onClick += OnAvatarHaveClick;
	    }

		public void OnDestroy()
		{
	        RemoveDelegate();
	    }

	    private void RemoveDelegate()
	    {
	        UIEventListener temp = UIEventListener.Get(gameObject);
	        temp.onClick -= OnAvatarHaveClick;
	    }
	}
}
