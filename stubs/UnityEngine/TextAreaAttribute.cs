// Stand-in for UnityEngine.TextAreaAttribute (editor only).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public readonly int minLines;
        public readonly int maxLines;
        public TextAreaAttribute() : this(3, 3) { }
        public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; }
    }
}
