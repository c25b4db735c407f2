using UnityEngine;

namespace Assets.Scripts.UI
{
	public class UIGameObjectList : MonoBehaviour
	{
		public GameObject[] Objects;
    }
}
