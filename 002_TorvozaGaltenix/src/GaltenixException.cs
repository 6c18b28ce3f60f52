using System;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// Error with a message meant for the user.
    /// </summary>
    public class GaltenixException : Exception
    {
        public GaltenixException(string message) : base(message)
        {
        }

        public GaltenixException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
