// Stand-in for UnityEngine.LayerMask: a bit mask of layers, with a fixed table of the project's layer
// names (Unity's built-in ones plus those src asks for; the numbers src hard-codes agree: 8 IslandTerrain,
// 11-13 IslandObjectSmall/Medium/Large and 14 Particles (camera cull distances), 25 Walkable,
// 27 CantPlaceObjects, 30 WalkableCantPlaceObjects).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly Dictionary<int, string> layerNames = new Dictionary<int, string>
        {
            { 0, "Default" },
            { 1, "TransparentFX" },
            { 2, "Ignore Raycast" },
            { 4, "Water" },
            { 5, "UI" },
            { 8, "IslandTerrain" },
            { 9, "Character" },
            { 10, "IslandObject" },
            { 11, "IslandObjectSmall" },
            { 12, "IslandObjectMedium" },
            { 13, "IslandObjectLarge" },
            { 14, "Particles" },
            { 15, "MyWater" },
            { 16, "TriggerCollider" },
            { 17, "ShadowPuzzlePlatform" },
            { 18, "GhostBox" },
            { 25, "Walkable" },
            { 27, "CantPlaceObjects" },
            { 30, "WalkableCantPlaceObjects" }
        };

        [SerializeField]
        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        // The layer's number, or -1 if no layer has that name.
        public static int NameToLayer(string layerName)
        {
            foreach (KeyValuePair<int, string> pair in layerNames)
            {
                if (pair.Value == layerName)
                {
                    return pair.Key;
                }
            }
            return -1;
        }

        // The layer's name, or "" if the layer has none.
        public static string LayerToName(int layer)
        {
            string name;
            return layerNames.TryGetValue(layer, out name) ? name : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException("layerNames");
            }
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
