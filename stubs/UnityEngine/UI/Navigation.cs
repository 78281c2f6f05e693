// Stand-in for UnityEngine.UI.Navigation: how a Selectable finds its neighbour (none, automatic along
// an axis or both, or explicit targets).
using System;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode { get; set; }

        public Selectable selectOnUp { get; set; }

        public Selectable selectOnDown { get; set; }

        public Selectable selectOnLeft { get; set; }

        public Selectable selectOnRight { get; set; }

        public static Navigation defaultNavigation
        {
            get
            {
                Navigation nav = new Navigation();
                nav.mode = Mode.Automatic;
                return nav;
            }
        }
    }
}
