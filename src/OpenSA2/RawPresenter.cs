using System.Collections.Generic;
using OpenSALib;

namespace OpenSA2
{
    /// <summary>
    /// The moveset and animations that the moveset views show
    /// </summary>
    public static class RawPresenter
    {
        /// <summary>
        /// Both fields stay null until a moveset is loaded.
        /// </summary>
        public static Moveset m;
        public static List<SubactionFlag> currentAnimations;
    }
}
