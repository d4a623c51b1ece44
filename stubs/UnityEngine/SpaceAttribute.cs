// Stand-in for UnityEngine.SpaceAttribute (editor only).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public readonly float height;
        public SpaceAttribute() : this(8f) { }
        public SpaceAttribute(float height) { this.height = height; }
    }
}
