/*
 * Receives notice that a task started, with a message, and then finished.
 */
namespace Torvoza.Galtenix.Revit
{
    public interface ITaskOwner
    {
        void SetTastExecuting(string message);
        void SetTaskFinished();
    }
}
