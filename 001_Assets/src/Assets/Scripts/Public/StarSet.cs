/*
 * Shows the first num children of this transform as stars and hides the rest; SetNumEx then asks
 * an attached UIGrid to lay them out again.
 */
using UnityEngine;

/// <summary>
/// 星级显示：子节点为一颗颗星，显示前 num 颗
/// </summary>
public class StarSet : MonoBehaviour
{
    public void SetNum(int num)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // num 0 or below hides every star; num above childCount shows them all.
            transform.GetChild(i).gameObject.SetActive(i < num);
        }
    }

    //显示前 num 颗并重新排列(居中)
    public void SetNumEx(int num)
    {
        SetNum(num);
        var grid = GetComponent<UIGrid>();
        if (grid != null)
            grid.Reposition();
    }
}
