// Stand-in for UnityEngine.AnimatorStateInfo.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string m_Name;
        internal AnimatorStateInfo(string name) { m_Name = name; }
        /// <summary>
        /// This matches the exact name only, while Unity also matches the layer-qualified full
        /// path.
        /// </summary>
        public bool IsName(string name) => m_Name == name;
    }
}
