using UnityEngine;

namespace Assets.Scripts.UI
{
	/// <summary>
	/// Holder for a serialized list of objects; it has no behaviour of its own.
	/// </summary>
	public class UIGameObjectList : MonoBehaviour
	{
		public GameObject[] Objects = new GameObject[0]; // 如 Unity 反序列化：数组不为 null
    }
}
