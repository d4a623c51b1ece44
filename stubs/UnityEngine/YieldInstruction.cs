// Stand-in for UnityEngine.YieldInstruction: base of the engine's own yield values.
namespace UnityEngine
{
    public class YieldInstruction { }
}
