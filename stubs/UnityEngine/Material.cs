// Stand-in for UnityEngine.Material: a name and a color.
namespace UnityEngine
{
    public class Material : Object
    {
        internal Material() { }

        public Material(Material source)
        {
            m_Name = source.m_Name;
            color = source.color;
        }

        public Color color { get; set; } = Color.white;
    }
}
