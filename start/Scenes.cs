// The build settings: each scene's index, name and the builder that creates the objects it holds
// (the game's own components, with their serialized fields set as Unity's loader would).
using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        public static void Register()
        {
        }
    }
}
