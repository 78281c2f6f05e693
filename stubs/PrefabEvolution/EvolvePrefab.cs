// Stand-in for PrefabEvolution.EvolvePrefab, the editor tool's marker component on nested-prefab
// instances: src only asks whether an object has one (GetComponent), so it holds nothing.
using UnityEngine;

namespace PrefabEvolution
{
    public class EvolvePrefab : MonoBehaviour
    {
    }
}
