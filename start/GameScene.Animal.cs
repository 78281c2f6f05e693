// The game scene's part for the animals: the pathfinding graph the animals walk on (AstarPath,
// the A* stand-in, read through the scene's SAstarpathManager) and the SAnimalGroupManager that
// gathers the animals around the player on the songs, and the feed
// and pet prompts. The animals themselves are level objects.
using UnityEngine;

namespace Start
{
    public static partial class GameScene
    {
        static partial void AnimalParts()
        {
            if (Object.FindObjectOfType<SAstarpathManager>() == null)
            {
                Kit.Add<SAstarpathManager>(Kit.Go("AstarPathManager"));
            }
            if (Object.FindObjectOfType<AstarPath>() == null)
            {
                Kit.Add<AstarPath>(Kit.Go("AstarPath"));
            }
            Kit.Add<SAnimalGroupManager>(Kit.Go("AnimalGroupManager"));
            // The prompts an animal shows: feed it its fruit, hold to pet it.
            Prompt(TYPE_UI_INTERACT.FEED);
            Prompt(TYPE_UI_INTERACT.PET);
        }
    }
}
