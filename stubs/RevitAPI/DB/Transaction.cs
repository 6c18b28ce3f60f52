// Stand-in for the Revit API (host program): transactions toggle the document's modifiable state; failures and updaters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum TransactionStatus { Uninitialized = 0, Started = 1, RolledBack = 2, Committed = 3, Pending = 4, Error = 5, Proceed = 6 }

    /// <summary>Start opens the document for changes, Commit/RollBack close it again.</summary>
    public class Transaction : IDisposable
    {
        readonly Document document;
        TransactionStatus status = TransactionStatus.Uninitialized;
        List<Element> snapshot;

        public Transaction(Document document) : this(document, null) { }
        public Transaction(Document document, string name)
        {
            if (document == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            this.document = document;
            Name = name;
        }

        public string Name { get; private set; }
        public TransactionStatus GetStatus() { return status; }
        public bool HasStarted() { return status == TransactionStatus.Started; }

        public TransactionStatus Start(string name) { Name = name; return Start(); }
        public TransactionStatus Start()
        {
            if (string.IsNullOrEmpty(Name))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has no name.");
            if (status == TransactionStatus.Started || document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document is already in a transaction.");
            if (document.IsReadOnly || document.IsLinked)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document is read-only.");
            document.IsModifiable = true;
            snapshot = document.TakeSnapshot();
            status = TransactionStatus.Started;
            return status;
        }

        /// <summary>
        /// Commit only closes the document and always reports Committed. Revit's Commit also
        /// regenerates the model, runs updaters and failure processing, and can end as RolledBack
        /// when errors stay unresolved; none of that happens here.
        /// </summary>
        public TransactionStatus Commit()
        {
            if (status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            document.IsModifiable = false;
            status = TransactionStatus.Committed;
            return status;
        }

        public TransactionStatus RollBack()
        {
            if (status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            document.RestoreSnapshot(snapshot);
            document.IsModifiable = false;
            status = TransactionStatus.RolledBack;
            return status;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started) RollBack();
        }
    }

    /// <summary>A part of an open transaction that can be rolled back on its own.</summary>
    public class SubTransaction : IDisposable
    {
        readonly Document document;
        TransactionStatus status = TransactionStatus.Uninitialized;
        List<Element> snapshot;

        public SubTransaction(Document document) { this.document = document; }

        public TransactionStatus Start()
        {
            if (!document.IsModifiable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("No transaction is open.");
            snapshot = document.TakeSnapshot();
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            if (status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The sub-transaction has not been started.");
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            if (status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The sub-transaction has not been started.");
            document.RestoreSnapshot(snapshot);
            return status = TransactionStatus.RolledBack;
        }

        public TransactionStatus GetStatus() { return status; }
        public void Dispose() { if (status == TransactionStatus.Started) RollBack(); }
    }

    public enum FailureSeverity { None, Warning, Error, DocumentCorruption }

    public class FailureDefinitionId : IEquatable<FailureDefinitionId>
    {
        public FailureDefinitionId(Guid guid) { Guid = guid; }
        public Guid Guid { get; private set; }
        public bool Equals(FailureDefinitionId other) { return !ReferenceEquals(other, null) && other.Guid == Guid; }
        public override bool Equals(object obj) { return Equals(obj as FailureDefinitionId); }
        public override int GetHashCode() { return Guid.GetHashCode(); }
        public static bool operator ==(FailureDefinitionId a, FailureDefinitionId b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(FailureDefinitionId a, FailureDefinitionId b) { return !(a == b); }
    }

    public static class BuiltInFailures
    {
        public static class RoomFailures
        {
            public static FailureDefinitionId RoomUnplaceWarning { get; } = new FailureDefinitionId(new Guid("4b1d3f00-0000-0000-0000-000000000001"));
            public static FailureDefinitionId SpaceUnplaceWarning { get; } = new FailureDefinitionId(new Guid("4b1d3f00-0000-0000-0000-000000000002"));
            public static FailureDefinitionId AreaUnplaceWarning { get; } = new FailureDefinitionId(new Guid("4b1d3f00-0000-0000-0000-000000000003"));
        }
    }

    public class FailureMessageAccessor
    {
        /// <summary>
        /// Severity and description are internal here, while Revit's FailureMessageAccessor exposes
        /// them publicly through GetSeverity and GetDescriptionText.
        /// </summary>
        public FailureMessageAccessor(FailureDefinitionId id, FailureSeverity severity, string description)
        {
            definitionId = id; Severity = severity; Description = description;
        }
        readonly FailureDefinitionId definitionId;
        internal FailureSeverity Severity { get; private set; }
        internal string Description { get; private set; }
        public FailureDefinitionId GetFailureDefinitionId() { return definitionId; }
    }

    /// <summary>The failures of a transaction being committed.</summary>
    public class FailuresAccessor
    {
        readonly List<FailureMessageAccessor> messages;
        /// <summary>
        /// Revit has no public constructor for FailuresAccessor and hands one out only during
        /// failure processing; here callers build it directly from any message list.
        /// </summary>
        public FailuresAccessor(Document document, IEnumerable<FailureMessageAccessor> messages)
        {
            Document = document;
            this.messages = messages.ToList();
        }
        internal Document Document { get; private set; }
        /// <summary>The failures still pending (what the host shows the user after processing).</summary>
        public IList<FailureMessageAccessor> Remaining { get { return messages.ToList(); } }
        public IList<FailureMessageAccessor> GetFailureMessages(FailureSeverity severity) { return messages.Where(m => m.Severity == severity).ToList(); }
        public void DeleteWarning(FailureMessageAccessor failure)
        {
            if (failure.Severity != FailureSeverity.Warning) throw new Autodesk.Revit.Exceptions.ArgumentException("Not a warning.");
            messages.Remove(failure);
        }
    }
}

namespace Autodesk.Revit.DB.Events
{
    using Autodesk.Revit.DB;

    public class DocumentOpenedEventArgs : EventArgs
    {
        public DocumentOpenedEventArgs(Document document) { Document = document; }
        public Document Document { get; private set; }
    }

    public class DocumentClosingEventArgs : EventArgs
    {
        public DocumentClosingEventArgs(Document document) { Document = document; }
        public Document Document { get; private set; }
    }

    public class FailuresProcessingEventArgs : EventArgs
    {
        readonly FailuresAccessor accessor;
        public FailuresProcessingEventArgs(FailuresAccessor accessor) { this.accessor = accessor; }
        public FailuresAccessor GetFailuresAccessor() { return accessor; }
    }

}
