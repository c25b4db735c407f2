using UnityEngine;
using static Assets.Scripts.Public.Utils;

/// <summary>
/// Derives from MonoBehaviour rather than GuideView, and has no OnShow.
/// </summary>
public class Guide_B06_GetRes : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
