/*
 * Carries the FlagDrawerResult of one drawn flag to FlagDrawn handlers.
 */
using System;

namespace Torvoza.Galtenix.DynGui
{
    public class FlagDrawnEventArgs : EventArgs
    {
        public FlagDrawnEventArgs(FlagDrawerResult result)
        {
            Result = result;
        }

        public FlagDrawerResult Result { get; private set; }
    }
}
