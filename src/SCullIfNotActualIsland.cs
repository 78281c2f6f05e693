/*
 * Hides every renderer under this object while the player is on another island and shows them
 * again when the player is on the island that contains it. The owning island is found once at
 * start from the nearest SIslandLogic up the parent chain. Each island-change event compares that
 * island with the character manager's current island.
 */
using UnityEngine;
using System.Collections.Generic;

public class SCullIfNotActualIsland : MonoBehaviour {

    Transform parent_island;

    List<Renderer> list_all_renderers = new List<Renderer>();

    void Start() {
        SIslandLogic island_logic = GetComponentInParent<SIslandLogic>();
        if (island_logic != null) {
            parent_island = island_logic.transform;
        }

        if (parent_island == null) {
            Debug.LogError("This script needs to be placed inside an island hierarchy");
        }

        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(PlayerChangeIsland);
    }

    void PlayerChangeIsland() {
        if (parent_island != null) {
            if (Singleton.Instance.CharacterManager.CurrentIsland == parent_island) {
                PlayerEntersIsland();
            } else {
                PlayerExitsIsland();
            }
        }
    }

    void RefreshRenderers() {
        list_all_renderers.Clear();
        // Renderers are collected again on each change, including inactive children, so renderers
        // added after start are also covered.
        list_all_renderers.AddRange(GetComponentsInChildren<Renderer>(true));
    }

    void PlayerEntersIsland() {
        RefreshRenderers();
        SetRenderersEnabledValue(true);
    }

    void PlayerExitsIsland() {
        RefreshRenderers();
        SetRenderersEnabledValue(false);
    }

    void SetRenderersEnabledValue(bool _value) {
        for (int i = 0; i < list_all_renderers.Count; i++) {
            list_all_renderers[i].enabled = _value;
        }
    }
}
