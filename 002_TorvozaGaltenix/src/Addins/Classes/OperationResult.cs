/*
 * Holds the outcome of an operation as either a result object or an error message; the constructor
 * used fixes Success, and each accessor throws when read on the wrong side.
 */
using System;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class OperationResult<TResultObject> : IOperationResult<TResultObject>
    {
        private readonly TResultObject createdOccurrence;
        private readonly String errorMessage;

        public OperationResult(TResultObject createdOccurrence)
        {
            this.Success = true;
            this.createdOccurrence = createdOccurrence;
        }

        /// <summary>
        /// Sets Success to false. When TResultObject is String, C# picks this constructor for a
        /// string argument, because a non-generic parameter type is more specific.
        /// </summary>
        public OperationResult(String errorMessage)
        {
            this.Success = false;
            this.errorMessage = errorMessage;
        }

        public Boolean Success { get; private set; }

        public TResultObject Result
        {
            get
            {
                // Callers must check Success first. A failed result holds no object.
                if (!this.Success)
                    throw new InvalidOperationException("The requested object has not been initialized properly. Check for \"Success == true\" before calling this property.");

                return this.createdOccurrence;
            }
        }

        public String ErrorMessage
        {
            get
            {
                // The same guard works in reverse: a successful result carries no message.
                if (this.Success)
                    throw new InvalidOperationException("The error message is available only when the operation fails. Check for \"Success = false\" before calling this property.");

                return this.errorMessage;
            }
        }
    }
}
