// Stand-in for UnityEngine.ForceMode (the mode used).
namespace UnityEngine
{
    public enum ForceMode { Impulse = 1 }
}
