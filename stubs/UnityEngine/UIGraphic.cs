// Stand-in for Unity's UI graphics (no engine here): Graphic, Image, RawImage, Text, Shadow/Outline, VertexHelper, Font.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Font : Object { }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<Vector3> _Verts = new List<Vector3>();
        readonly List<int> _Indices = new List<int>();
        public int currentVertCount => _Verts.Count;
        public void Clear() { _Verts.Clear(); _Indices.Clear(); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => _Verts.Add(position);
        public void AddTriangle(int idx0, int idx1, int idx2) => _Indices.AddRange(new[] { idx0, idx1, idx2 });
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;

        /// Fills a quad over the rect, as Unity's base does.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform.rect;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// Stand-in only: builds the mesh as the canvas would and hands it back.
        public VertexHelper RebuildMesh()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            return vh;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public void SetNativeSize()
        {
            if (sprite == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class Text : Graphic
    {
        string _Text = "";
        public string text { get => _Text; set => _Text = value ?? ""; }
        public int fontSize { get; set; } = 14;

        /// Plain layout: half an em a narrow character, a full em a wide one; 1.2 em a line.
        public float preferredWidth => _Text.Split('\n').Max(l => l.Sum(c => c < 0x100 || c >= 0xFF61 && c <= 0xFF9F ? 1 : 2)) * fontSize * 0.5f;
        public float preferredHeight => _Text.Split('\n').Length * fontSize * 1.2f;
    }

    public class Shadow : UIBehaviour
    {
    }

    public class Outline : Shadow { }
}
