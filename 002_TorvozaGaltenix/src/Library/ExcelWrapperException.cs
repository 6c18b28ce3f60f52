/*
 * Exception the Excel wrapper throws with a message, optionally keeping the underlying error as
 * its inner exception.
 */
using System;

namespace Torvoza.Galtenix.Library
{
    public class ExcelWrapperException : Exception
    {
        public ExcelWrapperException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The wrapped error stays reachable through InnerException, whose message ExportToExcel
        /// appends to the shown error text.
        /// </summary>
        public ExcelWrapperException(string message, Exception ex)
            : base(message, ex)
        {
        }
    }
}
