/*
 * Holds an array of shaders set in the inspector and does nothing else.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class UIShaderList : MonoBehaviour {
        public Shader[] Shaders;
    }
}
