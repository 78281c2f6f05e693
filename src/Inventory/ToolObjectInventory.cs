/*
 * Inventory entry that adds a serialized tool GameObject reference to ObjectInventory.
 */
using UnityEngine;

    namespace Inventory
    {
        [System.Serializable]
        public class ToolObjectInventory:ObjectInventory
        {
            [SerializeField]
            public GameObject tool_object;
        }
    }
