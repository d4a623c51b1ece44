// Stand-in for UnityEngine.AudioClip: a name and a length (blank clips last one second).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip() { }
        public float length { get; internal set; } = 1f;
    }
}
