// Stand-in for UnityEngine.Sprite: a named asset (no pixels).
namespace UnityEngine
{
    public class Sprite : Object
    {
        internal Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { m_Name = texture.name };
    }
}
