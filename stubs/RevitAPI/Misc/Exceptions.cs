// Stand-in for the Revit API (host program): the exceptions the API throws.
namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException() { }
        public ApplicationException(string message) : base(message) { }
    }
    public class ArgumentException : ApplicationException
    {
        public ArgumentException() { }
        public ArgumentException(string message) : base(message) { }
    }
    public class ArgumentNullException : ArgumentException { public ArgumentNullException(string message) : base(message) { } }
    public class ArgumentOutOfRangeException : ArgumentException { public ArgumentOutOfRangeException(string message) : base(message) { } }
    public class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException() { }
        public InvalidOperationException(string message) : base(message) { }
    }
    public class ModificationOutsideTransactionException : InvalidOperationException { public ModificationOutsideTransactionException(string message) : base(message) { } }
    public class ModificationForbiddenException : InvalidOperationException { public ModificationForbiddenException(string message) : base(message) { } }
    public class InvalidObjectException : InvalidOperationException { public InvalidObjectException(string message) : base(message) { } }
    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException() { }
        public OperationCanceledException(string message) : base(message) { }
    }
    public class InternalException : ApplicationException { public InternalException(string message) : base(message) { } }
}

namespace Autodesk.Revit.Attributes
{
    using System;

    public enum TransactionMode { Automatic, Manual, ReadOnly }
    public enum RegenerationOption { Automatic, Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; private set; }
    }
}
