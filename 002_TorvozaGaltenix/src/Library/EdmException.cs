using System;

namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// An error reported by the EDM client (GetLastError / GetLastErrorText of the query or admin
    /// object); the message is the given explanation or else the EDM error text.
    /// </summary>
    public class EdmException : ApplicationException
    {
        public EdmException(edmiNET.edmiCOM.edmiCOMapi source)
            : this(source, source.GetLastErrorText)
        {
        }

        public EdmException(edmiNET.edmiCOM.edmiCOMapi source, string explanation)
            : base(explanation)
        {
            EdmErrorCode = source.GetLastError;
            EdmErrorMessage = source.GetLastErrorText;
        }

        public int EdmErrorCode { get; private set; }

        /// <summary>
        /// The EDM error text itself, e.g. "Model does not exist.".
        /// </summary>
        public string EdmErrorMessage { get; private set; }
    }

    /// <summary>
    /// Told of every EDM error of a connection before it is thrown (the client's main window shows
    /// it).
    /// </summary>
    public interface IEdmExceptionHandler
    {
        void HandleEdmException(EdmException exception);
    }
}
