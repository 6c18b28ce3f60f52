using Torvoza.Galtenix.Classes;
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// classes responsible for executing code that needs to use the Revit database.
    /// </summary>
    public static class RevitTaskExecutor
    {
        /// <summary>
        /// Executes a <see cref="body"/> action in a transaction in Revit
        /// </summary>
        /// <param name="transactionName">the name of the transaction</param>
        /// <param name="body">The code to execute</param>
        public static void ExecuteInTransaction(
            string transactionName,
            Action<IRevitCommandData> body,
            ITaskOwner owner)
        {
            // Adapts a body that does not need the Revit transaction to the overload that passes
            // it in.
            ExecuteInTransaction(transactionName, (data, transaction) =>
            {
                body.Invoke(data);
            }, owner);
        }

        /// <summary>
        /// Executes a <see cref="body"/> action in a transaction in Revit
        /// </summary>
        /// <param name="transactionName">the name of the transaction</param>
        /// <param name="body">The code to execute</param>
        public static void ExecuteInTransaction(
            string transactionName,
            Action<IRevitCommandData, Transaction> body,
            ITaskOwner owner)
        {
            // Work is queued and runs later inside Revit's idling callback, so this call returns
            // before the body has run and its outcome is not reported to the caller.
            GaltenixRevitPlugin.EnqueueOneTimeTask(UI =>
            {
                // get command data
                var data = new RevitIdelingCommandData(UI.ActiveUIDocument.Document);

                // Reuses the synchronous overload so queued work gets the same paired commit and
                // rollback of the database and the model.
                ExecuteInTransaction(transactionName, transaction =>
                {
                    body.Invoke(data, transaction);
                }, data);
            }, owner,
            "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        /// <summary>
        /// Executes a <see cref="body"/> action in a transaction in Revit
        /// </summary>
        /// <param name="transactionName">the name of the transaction</param>
        /// <param name="body">The code to execute</param>
        /// <returns>true if the execution completed otherwise false</returns>
        public static bool ExecuteInTransaction(string transactionName, Action body, IRevitCommandData data)
        {
            return ExecuteInTransaction(transactionName, (tran) =>
            {
                body.Invoke();
            }, data);
        }

        /// <summary>
        /// Executes a <see cref="body"/> action in a transaction in Revit
        /// </summary>
        /// <param name="transactionName">the name of the transaction</param>
        /// <param name="body">The code to execute</param>
        /// <returns>true if the execution completed otherwise false</returns>
        public static bool ExecuteInTransaction(string transactionName, Action<Transaction> body, IRevitCommandData data)
        {
            Transaction transaction = null;

            // The database transaction is opened before the Revit one and committed after it, so a
            // failure in any step before the final commit rolls back the database side too.
            try
            {
                // see if we can start a transaction on the galtenix connection
                if (!CSProject.CurrentInstance.Connection.BeginTransaction())
                {
                    // No Revit transaction has been started yet, so there is nothing in the model
                    // to undo.
                    return false;
                }

                try
                {
                    //create transaction
                    transaction = RevitUtils.InitializeTransaction(data.Document);

                    // If Revit refuses to start, the database transaction opened above is already
                    // live and must be rolled back here.
                    if (transaction.Start(transactionName) != TransactionStatus.Started)
                    {
                        CSProject.CurrentInstance.Connection.Rollback();
                        return false;
                    }

                    // execuite code block
                    body.Invoke(transaction);

                    // make sure commit is valid
                    switch (transaction.GetStatus())
                    {
                        // A body that committed the transaction itself, or left it uninitialized,
                        // cannot be committed again; throwing sends it through both rollback paths
                        // below.
                        case TransactionStatus.Uninitialized:
                        case TransactionStatus.Committed:
                            {
                                throw new ApplicationException("Attempting to commit a transaction that is in an invalid state.");
                            }
                    }

                    // commit the results
                    if (transaction.GetStatus() == TransactionStatus.RolledBack
                        || transaction.Commit() != TransactionStatus.Committed)
                    {
                        // Covers the body rolling back the Revit transaction itself and Revit
                        // rejecting the commit; either way the database changes are discarded to
                        // match.
                        CSProject.CurrentInstance.Connection.Rollback();

                        // Rolling back a transaction that has already ended would fail, so only a
                        // still-open one is rolled back.
                        if (transaction.GetStatus() != TransactionStatus.RolledBack)
                        {
                            transaction.RollBack();
                        }

                        return false;
                    }
                }
                catch (Exception)
                {
                    // Null when InitializeTransaction itself threw.
                    if (transaction != null)
                    {
                        switch (transaction.GetStatus())
                        {
                            // disregard transaction state if it has already ended, or needed to be ended
                            case TransactionStatus.Uninitialized:
                            // These states have already ended, and calling RollBack on them would
                            // throw over the original exception.
                            case TransactionStatus.Committed:
                            case TransactionStatus.RolledBack:
                                {
                                    break;
                                }

                            //otherwise try to roll back
                            default:
                                {
                                    transaction.RollBack();
                                    break;
                                }
                        }
                    }

                    // Rethrows so the outer handler rolls back the database and the caller sees
                    // the original error.
                    throw;
                }

                // commit the galtenix part
                return CSProject.CurrentInstance.Connection.Commit();
            }
            catch (Exception)
            {
                // Runs for every exception, including those after the model was committed, so the
                // model can keep changes the database has discarded.
                CSProject.CurrentInstance.Connection.Rollback();
                throw;
            }
        }
    }
}
