/*
 * An exception that carries a query's numeric error code; Message puts the code in parentheses
 * after the text, so code 23 reads as the text followed by (23).
 */
using System;

namespace Torvoza.Edm
{
    public class EdmCommandException : ApplicationException
    {
        public EdmCommandException(string message, int code) : base(message)
        {
            this.Code = code;
        }

        public int Code { get; private set; }

        public override string Message
        {
            get
            {
                return string.Format("{1} ({0})", this.Code, base.Message);
            }
        }
    }
}
