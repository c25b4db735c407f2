/*
 * Draws a mask that covers everything outside the widget's own rectangle and leaves that rectangle
 * uncovered. OnFill emits four large quads around the drawing dimensions, all tinted with the
 * widget color and sampling one point of the sprite. UpdateColliders places four box colliders
 * over the surrounding area.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class UIHoleSprite : UISprite
    {
        const float HALF_MAX_SIZE = 5000;
        const float MAX_SIZE = 10000;

        void FillRect(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Vector4 dimension, Vector2 uv)
        {
            // Corners go left-bottom, left-top, right-top, right-bottom, with dimension holding
            // (left, bottom, right, top) as drawingDimensions does.
            verts.Add(new Vector3(dimension.x, dimension.y));
            verts.Add(new Vector3(dimension.x, dimension.w));
            verts.Add(new Vector3(dimension.z, dimension.w));
            verts.Add(new Vector3(dimension.z, dimension.y));
            uvs.Add(uv);
            uvs.Add(uv);
            uvs.Add(uv);
            uvs.Add(uv);
            Color col = color;
            col.a = finalAlpha;
            // Premultiplied atlases need the color multiplied by alpha as well.
            Color32 c = (!atlas.premultipliedAlpha) ? col : NGUITools.ApplyPMA(col);
            cols.Add(c);
            cols.Add(c);
            cols.Add(c);
            cols.Add(c);

        }

        public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
        {
            var tex = mainTexture;
            if (tex != null)
            {
                if (mSprite == null) mSprite = atlas.GetSprite(spriteName);
                if (mSprite != null)
                {
                    Rect outer = new Rect(mSprite.x + 1, mSprite.y + 1, mSprite.width - 2, mSprite.height - 2);
                    Rect inner = new Rect(mSprite.x + mSprite.borderLeft + 1, mSprite.y + mSprite.borderTop + 1,
                        mSprite.width - mSprite.borderLeft - mSprite.borderRight - 2, mSprite.height - mSprite.borderBottom - mSprite.borderTop - 2);


                    outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
                    inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);

                    // Every vertex gets this one UV, taken 10% in from the outer rect's max
                    // corner, so each quad is a flat fill of a single sprite texel.
                    Vector2 uv = new Vector2(outer.xMax - outer.width * 0.1f, outer.yMax - outer.height * 0.1f);
                    Vector4 v = this.drawingDimensions;

                    // The left strip spans the full height up to v.x, and the right strip starts
                    // at v.z. The top and bottom strips cover only the width between them, so the
                    // four quads tile the ±10000 area without overlap and leave the rect open.
                    this.FillRect(verts, uvs, cols, new Vector4(-MAX_SIZE, -MAX_SIZE, v.x, MAX_SIZE), uv);
                    this.FillRect(verts, uvs, cols, new Vector4(v.x, v.w, v.z, MAX_SIZE), uv);
                    this.FillRect(verts, uvs, cols, new Vector4(v.x, -MAX_SIZE, v.z, v.y), uv);
                    this.FillRect(verts, uvs, cols, new Vector4(v.z, -MAX_SIZE, MAX_SIZE, MAX_SIZE), uv);
                }
            }
        }

        void UpdateColliders()
        {
            Vector4 v = this.drawingDimensions;
            BoxCollider[] boxColliders = this.GetComponents<BoxCollider>();

            // At least four colliders are needed; any beyond the first four are left unchanged.
            if (boxColliders.Length < 4)
            {
                for (int i = boxColliders.Length; i < 4; i++)
                    this.gameObject.AddComponent<BoxCollider>();
                boxColliders = this.GetComponents<BoxCollider>();
            }

            BoxCollider boxCollider = boxColliders[0];
            boxCollider.size = new Vector3(MAX_SIZE, MAX_SIZE, 1f);
            // Each 10000-unit box is centred half a size past an edge, so its inner face lies on
            // that edge. With v.x = -100, box 0 spans x from -10100 to -100.
            boxCollider.center = new Vector3(-HALF_MAX_SIZE + v.x, 0, 0);

            boxCollider = boxColliders[1];
            boxCollider.size = new Vector3(MAX_SIZE, MAX_SIZE, 1f);
            boxCollider.center = new Vector3(0, HALF_MAX_SIZE + v.w, 0);

            boxCollider = boxColliders[2];
            boxCollider.size = new Vector3(MAX_SIZE, MAX_SIZE, 1f);
            boxCollider.center = new Vector3(HALF_MAX_SIZE + v.z, 0, 0);

            boxCollider = boxColliders[3];
            boxCollider.size = new Vector3(MAX_SIZE, MAX_SIZE, 1f);
            boxCollider.center = new Vector3(0, -HALF_MAX_SIZE + v.y, 0);
        }
    }
}
