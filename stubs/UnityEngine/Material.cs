// Stand-in for UnityEngine.Material: a named asset (nothing is drawn).
namespace UnityEngine
{
    public class Material : Object
    {
        internal Material() { }
    }
}
