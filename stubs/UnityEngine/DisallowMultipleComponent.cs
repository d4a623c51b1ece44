// Stand-in for UnityEngine.DisallowMultipleComponent (editor only).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }
}
