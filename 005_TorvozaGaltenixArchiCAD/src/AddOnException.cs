/*
 * Serializable application exception for add-on errors, with a default constructor and a message
 * constructor.
 */
using System;

namespace Torvoza.Galtenix.ArchiCAD
{
    [Serializable]
    public class AddOnException : ApplicationException
    {
        public AddOnException()
        {
            
        }
        public AddOnException(string msg) : base(msg)
        {
        }
    }
}
