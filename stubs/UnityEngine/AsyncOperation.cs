// Stand-in for UnityEngine.AsyncOperation: the stand-in's operations finish at once.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => true;
    }
}
