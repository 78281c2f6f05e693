// The game scene's parts for the energy puzzles: the prompts that a gem socket (SIOMechanismLighthouse,
// SIOIslandmechActivator) and a mechanism launcher (IOBasicMechanicLauncher and its kinds) show while the
// player is in their reach.
namespace Start
{
    public static partial class GameScene
    {
        static partial void EnergyParts()
        {
            Prompt(TYPE_UI_INTERACT.GEM);
            Prompt(TYPE_UI_INTERACT.MECHANISM);
        }
    }
}
