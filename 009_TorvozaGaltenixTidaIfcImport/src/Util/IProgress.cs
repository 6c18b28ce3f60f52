namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Progress reporting of a long model operation: Initialize sets the range, each step
    /// advances by one with a text, or by a given difference.
    /// </summary>
    public interface IProgress
    {
        void Initialize(int from, int to, int unitSize);

        void AdvanceAndProgress(string text);

        void IncrementProgressBy(int difference);
    }
}
