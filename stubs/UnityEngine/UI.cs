// Stand-in for Unity's UI: values are kept, nothing is laid out or drawn; a Text prints its new text. Not the Unity engine.
using StandIn;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        string shown = "";

        public string text
        {
            get { return shown; }
            set
            {
                if (value == shown) return;
                shown = value;
                if (!Host.building && !gameObject.prefab) Host.Print(gameObject.name + " shows \"" + value + "\"");
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize;
        public int constraintCount;
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution;
        public float matchWidthOrHeight;
    }
}
