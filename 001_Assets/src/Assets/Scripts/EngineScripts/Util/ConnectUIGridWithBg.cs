/*
 * Resizes the sprite on this object after every frame, in edit mode too, so that it covers the
 * grid's rows and columns of cells plus fixed padding.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ConnectUIGridWithBg : MonoBehaviour {

    public UIGrid grid;
    public int initHeight;
    public int initWidth;

    UISprite mSprite;
    // Use this for initialization
    void Start()
    {
        mSprite = GetComponent<UISprite>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (grid == null)
        {
            return;
        }
        if (mSprite == null)
        {
            return;
        }
        int childCount = grid.GetChildList().Count;
        int number = grid.maxPerLine > 0 ? grid.maxPerLine : Mathf.Max(childCount, 1);
        // Example: 7 children at 3 per line give 3 rows, and because there is more than one row, 3
        // columns. With no line limit, all children sit in one row.
        int i = Mathf.CeilToInt(1f * childCount / number);
        int j = childCount % number;
        j = ((j == 0 || i > 1) ? number : j);
        mSprite.height = (int)(i * grid.cellHeight + initHeight);
        mSprite.width = (int)(j * grid.cellWidth + initWidth);
    }
}
