namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Where a long task (export, IFC sync, Tida import) reports its steps: the progress dialog of
    /// the client or a view model's progress bar.
    /// </summary>
    public interface IProgress
    {
        /// <summary>The steps run from nFrom to nTo; each AdvanceAndProgress moves nUnitSize on.</summary>
        void Initialize(int nFrom, int nTo, int nUnitSize = 1);

        /// <summary>Moves one unit on and shows cText as the current step.</summary>
        void AdvanceAndProgress(string cText);

        void IncrementProgressBy(int nDifference);
    }
}
