/*
 * Turns an exception from an add-in command into feedback for the user, checking four cases in
 * order: some exceptions are dropped silently, some show their own message, some show a fixed
 * lost-connection notice, and all others show a generic error. For the generic case it first tries
 * to file a bug report through Bugreporter, using the current project's connection host, database
 * name and user. If that report succeeds, the message includes the returned issue key. If any step
 * of it fails, the message has no key.
 */
using System;
using System.Data.Common;
using System.Linq;
using Torvoza.Galtenix.Bugreporter;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using MessageBox = System.Windows.MessageBox;

namespace Torvoza.Galtenix.ArchiCAD
{
    public static class ErrorHandler
    {
        public static void HandleException(Exception exception)
        {
            // AddOnException returns here, before any message box is shown or any report is filed.
            if (exception is AddOnException)
                return;
            // GaltenixException messages are written for the user, so they are shown as they stand
            // and not reported.
            if (exception is GaltenixException)
            {
                MessageBox.Show(exception.Message, "Error");
                return;
            }

            // These cases are found by case-sensitive substring matches on the message text, not
            // by exception type. Any exception whose message contains one of these phrases gets
            // the reconnect notice and is never reported.
            if (exception.Message.Contains("The Connection is broken.") ||
                exception.Message.Contains("The session is finished and it's no longer valid.") ||
                exception.Message.Contains("IO exception during read") ||
                exception.Message.Contains("Data Exception") || exception.Message.Contains("Cannot access a closed Stream") ||
                exception.Message.Contains("Unable to write data to the transport connection"))
            {

                MessageBox.Show("The connection to galtenix was lost. Ensure you are connected to the network and log in again", "Lost connection to galteNix");
                return;
            }

            string subject;

            // Every read from CSProject.CurrentInstance happens inside this try. A missing
            // project, connection or user, or a failing report, lands in the catch and gives the
            // text without an error id, so building the message does not throw again.
            try
            {
                var bugreporter = new Bugreporter.Bugreporter();
                var host = CSProject.CurrentInstance.RawConnection.Host;
                var dbName = CSProject.CurrentInstance.RawConnection.Database;
                var userEmail = CSProject.CurrentInstance.User.Email;
                var userName = CSProject.CurrentInstance.User.FullName;

                const string component = "ArchiCAD AddIn";

                var issue = bugreporter.ReportException(exception, null, component, null, host, dbName, userEmail, userName);
                // FormatWith binds tighter than +, so only the last literal is formatted. That
                // literal is the one holding {0}, which gets issue.key.
                subject = "The technical details about this error has been reported and we hope to fix this as soon as possible.\r\n" +
                          "Please provide us with additional information about the error by sending " +
                          "a detailed description on how to produce the error " +
                          "and possible a example file to developers@support.example and refer to this error id: {0}".FormatWith(issue.key);
            }
            catch (Exception)
            {
                subject =
                    "Please provide with information about the error by sending " +
                    "a detailed description on how to produce the error " +
                    "and possible a example file to developers@support.example";
            }

            // The message and subject go in as format arguments, so braces inside them are printed
            // as they are and not parsed as placeholders.
            MessageBox.Show(String.Format("We are sorry but an error occured while running this command.\nMessage:{0}\n\n{1}", exception.Message, subject),
                            "Error");
        }
    }
}
