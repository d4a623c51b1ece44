// Stand-in for UnityEngine.KeyCode (the key used).
namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }
}
