/*
 * Carries an operation's success flag, its covariant result and an error message.
 */
namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IOperationResult<out TResultObject>
    {
        bool Success { get; }
        TResultObject Result { get; }
        string ErrorMessage { get; }
    }
}
