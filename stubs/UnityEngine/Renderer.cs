// Stand-in for UnityEngine.Renderer: its material (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }
}
