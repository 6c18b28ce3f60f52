/*
 * Turns an exception raised by a command into a Revit task dialog or a WPF message box, choosing
 * the dialog by exception type, by message text or by PostgreSQL SQLSTATE. HandleException is the
 * entry point. It checks, in order, the plugin's own exceptions, lost-connection messages,
 * Postgres errors with a known code, and read-only-model errors. Anything else is filed through
 * Bugreporter with the current project's host, database and user, and then shown.
 * HandleNpgsqlException and HandleCheckException return true only after showing their own dialog.
 * A false result sends the Postgres error on to the bug-report branch.
 */
using Torvoza.Galtenix.Classes;
using System;
using System.Data.Common;
using System.Windows;
using AnotherJiraRestClient.JiraModel;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Bugreporter;
using Torvoza.Galtenix.Classes.Item;
using Npgsql;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
  public static class CommandErrorHandling
  {
    public static void HandleException(Exception exception, bool duringIdeling = false)
    {
      // The plugin's own exceptions carry a user-readable message. They are shown directly, with
      // the full trace in the expanded section, and are never reported.
      if (exception is GaltenixException)
      {
        ShowExceptionDialog(exception.Message, exception.ToString());
        return;
      }
      // Connection loss is detected by substrings of the message text, one of them in French. A
      // rewording of the underlying error text changes which branch runs.
      if (exception.Message.Contains("The Connection is broken.")
        || exception.Message.Contains("The session is finished and it's no longer valid.")
        || exception.Message.Contains("IO exception during read")
        || exception.Message.Contains("Data Exception")
        || exception.Message.Contains("Cannot access a closed Stream")
        || exception.Message.Contains("Unable to write data to the transport connection")
        || exception.Message.Contains("Impossible d'écrire les données sur la connexion de transport"))
      {
        TaskDialog.Show("Lost connection to galteNix",
          "The connection to galtenix was lost. Ensure you are connected to the network and log in again");
      }
      else if (exception is PostgresException && HandleNpgsqlException((PostgresException) exception))
      {
      }
      else if (exception is ModificationOutsideTransactionException)
      {
        // This branch covers Revit refusing a model change made outside an open transaction. It is
        // shown without a trace and without reporting.
        ShowExceptionDialog("The operation cannot be executed at this moment. The model is temporary in a read-only state. Please try to resolve this and try again");
      }
      else
      {

        string message;
        // A failure while reading the current project or user, while reporting, or while
        // formatting a null issue's key is swallowed. The user then still sees the original error,
        // with a message that carries no error id.
        try
        {
          var bugreporter = new Bugreporter.Bugreporter();
          var host = CSProject.CurrentInstance.RawConnection.Host;
          var database = CSProject.CurrentInstance.RawConnection.Database;
          var email = CSProject.CurrentInstance.CurrentUser.Email;
          var fullName = CSProject.CurrentInstance.CurrentUser.FullName;
          var version = GaltenixRevitPlugin.FullProductInfo;

          BasicIssue issue = null;
          issue = bugreporter.ReportException(exception, null, version, null, host, database, email, fullName);

          message =
            "The technical details about this error has been reported and we hope to fix this as soon as possible.\r\nPlease provide us with additional information about the error by sending a detailed description on how to produce the error and possible a example file to developers@vendor.example and refer to this error id: {0}"
              .FormatWith(issue.key);
        }
        catch (Exception)
        {
          message = "Please provide with information about the error by sending a detailed description on how to produce the error and possible a example file to developers@vendor.example";
        }

        ShowExceptionDialog("Message: " + exception.Message + Environment.NewLine + Environment.NewLine + message,
          exception.ToString());
      }
    }

    /// <summary>
    /// Shows a warning dialog with only a Close button. The expandedContent parameter defaults to
    /// an empty string when no details are passed.
    /// </summary>
    private static void ShowExceptionDialog(string message, string expandedContent = "")
    {
      var exceptionDialog = new TaskDialog("Error")
      {
        MainInstruction = "An error occurred and the operation is aborted",
        MainContent = message,
        ExpandedContent = expandedContent,
        CommonButtons = TaskDialogCommonButtons.Close,
        MainIcon = TaskDialogIcon.TaskDialogIconWarning
      };
      exceptionDialog.Show();
    }

    /// <summary>
    /// Returns true only when it has shown a dialog for the SQLSTATE. In PostgreSQL, 23514 is
    /// check_violation and P0001 is raise_exception.
    /// </summary>
    private static bool HandleNpgsqlException(PostgresException exception)
    {
      var code = exception.SqlState;
      switch (code)
      {
        // A check violation is handled only for constraints that HandleCheckException recognizes.
        // Otherwise break leads to the final return false.
        case "23514":
          {
            if (HandleCheckException(exception))
            {
              return true;
            }
          }
          break;
        case "P0001":
          {
            // An error raised deliberately inside a database function is shown with its message
            // and detail, and is not bug-reported.
            var exceptionDialog = new TaskDialog("An error occurred.")
            {
              MainContent = exception.Message,
              ExpandedContent = exception.Detail,
              MainIcon = TaskDialogIcon.TaskDialogIconWarning
            };
            exceptionDialog.Show();
            return true;

          }

      }


      return false;
    }

    /// <summary>
    /// Matches the constraint name inside the server's message text. Only the ceiling-height
    /// constraint is recognized.
    /// </summary>
    private static bool HandleCheckException(PostgresException exception)
    {
      if (exception.MessageText.Contains("room_treatment_height_check"))
      {
        MessageBox.Show("Value of Ceiling Height can not be negative", "ERROR", MessageBoxButton.OK,
          MessageBoxImage.Hand);
        return true; 
      }
      return false;
    }
  }
}
