// The build settings: each scene's index, name and the builder that creates the objects it holds
// (the game's own components, with their serialized fields set as Unity's loader would).
using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene(0, MainMenuScene.NAME, MainMenuScene.Build);
            Host.RegisterScene(1, GameScene.NAME, GameScene.Build);
            Host.RegisterScene(2, ArchipelagoScene.NAME, ArchipelagoScene.Build);
            Host.RegisterScene(3, ArchipelagoWindScene.NAME, ArchipelagoWindScene.Build);
            Host.RegisterScene(4, CaveScene.NAME, CaveScene.Build);
        }
    }
}
