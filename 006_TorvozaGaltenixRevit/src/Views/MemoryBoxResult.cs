/*
 * Answers a dialog can return: yes, no, each for all, or cancel.
 */
namespace Torvoza.Galtenix.Revit.Views
{
    public enum MemoryBoxResult
    {
        Yes,
        YesToAll,
        No,
        NoToAll,
        Cancel
    };
}
