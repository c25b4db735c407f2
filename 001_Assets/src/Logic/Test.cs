/*
 * Makes the attached camera render depth and sort transparencies orthographically, even in edit
 * mode.
 */
using UnityEngine;

[RequireComponent(typeof(Camera)), ExecuteInEditMode]
public class Test : MonoBehaviour
{
    void Awake()
    {
        camera.depthTextureMode = DepthTextureMode.Depth;
        camera.transparencySortMode = TransparencySortMode.Orthographic;
    }
}
