// Stand-in for UnityEngine.LayerMask: the built-in layers, then each new name takes the next free user layer
// (the project's layer settings are not written).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int layer = s_Names.IndexOf(layerName);
            if (layer < 0 && s_Names.Count < 32)
            {
                s_Names.Add(layerName);
                layer = s_Names.Count - 1;
            }
            return layer;
        }
    }
}
