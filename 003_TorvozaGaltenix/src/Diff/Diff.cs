namespace Torvoza.Galtenix
{
    /// <summary>
    /// One part of a difference between two texts: text that was deleted, inserted or is equal.
    /// </summary>
    public class Diff
    {
        public Operation operation;

        public string text;

        public Diff(Operation operation, string text)
        {
            this.operation = operation;
            this.text = text;
        }
    }
}
