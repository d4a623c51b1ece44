// Stand-in for UnityEngine.AddComponentMenu (editor only).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public readonly string componentMenu;
        public AddComponentMenu(string menuName) { componentMenu = menuName; }
    }
}
