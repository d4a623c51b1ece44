// Stand-in for UnityEngine.Renderer: its materials (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Shared;
        bool m_Instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => m_Shared;
            set
            {
                m_Shared = value;
                m_Instanced = false;
            }
        }

        // The renderer's own copy of its material, made on first use.
        public Material material
        {
            get
            {
                if (!m_Instanced && !(m_Shared is null))
                {
                    m_Shared = new Material(m_Shared) { name = m_Shared.name + " (Instance)" };
                    m_Instanced = true;
                }
                return m_Shared;
            }
            set => sharedMaterial = value;
        }
    }
}
