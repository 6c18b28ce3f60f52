using System.Collections.Generic;
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DynGui
{
    /// <summary>Raised by DrawerResult when one flag (tab) of the dynamic GUI has been drawn.</summary>
    public delegate void FlagDrawnEventHandler(object sender, FlagDrawnEventArgs e);

    /// <summary>What drawing one flag (tab) of the dynamic GUI gave (listed in DrawerResult.FlagResults).</summary>
    public class FlagDrawerResult
    {
    }

    /// <summary>Draws the elements of one group of the window cache into the group's grid.</summary>
    public abstract class AbstractDynamicElementsDrawer
    {
        protected AbstractDynamicElementsDrawer(GroupCache cache)
        {
            Cache = cache;
        }

        public GroupCache Cache { get; protected set; }

        internal abstract List<ElementDrawerResult> Draw(Grid groupGrid);
    }
}
