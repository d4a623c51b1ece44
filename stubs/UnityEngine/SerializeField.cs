// Stand-in for UnityEngine.SerializeField: a private field that the engine serializes.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
