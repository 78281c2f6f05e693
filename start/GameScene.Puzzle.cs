// The game scene's parts for the puzzles: the prompt that an island's reset object (SIOResetIsland)
// shows while the player is in its reach.
namespace Start
{
    public static partial class GameScene
    {
        static partial void PuzzleParts()
        {
            Prompt(TYPE_UI_INTERACT.RESET_ISLAND);
        }
    }
}
