/*
 * Provides transaction control on one Revit document. BeginTransaction must run before Rollback or
 * Commit, since both act on the single stored transaction that each new BeginTransaction replaces.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class RevitExternalDataSource : IExternalDataSource
    {
        private readonly Document doc;
        private Transaction currentTransaction;

        public RevitExternalDataSource(Document document)
        {
            doc = document;
        }

        public void BeginTransaction(string name)
        {
            currentTransaction = RevitUtils.InitializeTransaction(doc);
            currentTransaction.Start(name);
        }

        public void Rollback()
        {
            currentTransaction.RollBack();
        }

        public bool Commit()
        {
            var status = currentTransaction.Commit();
            // Any status other than Committed is reported as false rather than thrown.
            return status == TransactionStatus.Committed;
        }

        public void Regenerate()
        {
            doc.Regenerate();
        }
    }
}
