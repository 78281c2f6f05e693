// The game scene's island tools, as the makers' debug canvas holds them: the island manager's
// island prefab (an IslandGenerator as the archipelago's islands are made, with no data of its own),
// and, on a canvas that starts closed (open in the development scene, GAME_DEVELOPMENT=1),
// UIHelpersButtons with its "Create island", "Regenerate islands", "Respawn player" and "Respawn boat"
// buttons, and ItemsLoadIsland, whose CreateButtons makes one ButtonLoadIsland per saved island
// (Resources SavedIslands) from its button prefab when "Saved islands" is clicked; then the text
// import's button (GameScene.Import).
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static partial void ToolParts()
        {
            IslandsManager islands = Object.FindObjectOfType<IslandsManager>();
            // The prefab holds the starfall part that the editor's AddScripts gave it, its box list
            // empty as Unity serializes an unset array (a made island has no boxes to show).
            Kit.Set(islands, "island_gen_prefab", Host.Asset(() =>
            {
                IslandGenerator island = ArchipelagoScene.Island("IslandGenerator", null);
                Kit.Add<SStarfallIslandBehaviour>(island.gameObject, "boxes_on_island", new SBaseBox[0]);
                return island.gameObject;
            }));

            Canvas canvas = Kit.Canvas("IslandToolsCanvas", null, Development);
            UIHelpersButtons helpers = Kit.Add<UIHelpersButtons>(Kit.UI("UIHelpersButtons", canvas.transform));
            Kit.Button("CreateIsland", canvas.transform, "Create island").onClick.AddListener(helpers.CreateIsland);
            Kit.Button("RegenerateIslands", canvas.transform, "Regenerate islands").onClick.AddListener(helpers.RegenerateIslands);
            Kit.Button("RespawnPlayer", canvas.transform, "Respawn player").onClick.AddListener(helpers.RespawnPlayer);
            Kit.Button("RespawnBoat", canvas.transform, "Respawn boat").onClick.AddListener(helpers.RespawnBoat);
            GameObject button = Host.Asset(() =>
            {
                Button load = Kit.Button("ButtonLoadIsland", null, "");
                load.onClick.AddListener(load.gameObject.AddComponent<ButtonLoadIsland>().LoadIsland);
                return load.gameObject;
            });
            ItemsLoadIsland items = Kit.Add<ItemsLoadIsland>(Kit.UI("ItemsLoadIsland", canvas.transform), "prefab_button", button);
            Kit.Button("SavedIslands", canvas.transform, "Saved islands").onClick.AddListener(items.CreateButtons);
            ImportParts(canvas.transform);
        }
    }
}
