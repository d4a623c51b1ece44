// Stand-in for UnityEngine.WaitForEndOfFrame: goes on at the end of the frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
