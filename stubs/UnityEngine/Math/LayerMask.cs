// Stand-in for UnityEngine's LayerMask: a bit mask of layers, interchangeable with int. Layer names come
// from a fixed table: Unity's built-in layers plus the project's "Player" (8).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Player" };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        /// <summary>Mask with the bit of every named layer set; unknown names are skipped.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = n == null ? -1 : Array.IndexOf(LayerMask.layerNames, n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
