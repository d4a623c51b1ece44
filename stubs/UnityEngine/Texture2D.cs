// Stand-in for UnityEngine.Texture2D: size only (a blank one is 1 x 1).
namespace UnityEngine
{
    public class Texture2D : Object
    {
        internal Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }
}
