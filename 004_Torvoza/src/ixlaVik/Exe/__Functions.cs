/*
 * Starts the application. Module1 runs the runtime and library initialisers, and Start configures
 * the runtime and UI, runs the main application loop and handles any exception that escapes it. A
 * failure during set-up only shows an error dialog and skips the loop. An
 * InvalidOperationException from the loop shows a message and ends the process. Any other
 * exception opens a report dialog, tries to file a bug report and also ends the process. Functions
 * also holds two helpers: one removes an element from a runtime array, the other writes a window's
 * child tree to debug output.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;


internal static class Module1
{
    /// <summary>
    /// Points the runtime at this assembly's module and turns on the VO11 option, then calls each
    /// library's initialiser in the listed order. Any failure is rethrown wrapped in one exception
    /// with the original as inner exception.
    /// </summary>
    internal static void InitializeRuntime()
    {
        try
        {
            Vulcan.Runtime.State.AppModule = typeof(ixlaVik.Exe.Functions).Module;
            Vulcan.Runtime.State.CompilerOptionVO11 = true;
            Classes.Functions.__n9f7b49565799606c48825301();
            Library.Functions.__n9f7b49565799606c48825301();
            ProjectLibrary.Functions.__n9f7b49565799606c48825301();
            Resources.Functions.__n9f7b49565799606c48825301();
            vorightSLE.Functions.__n9f7b49565799606c48825301();
            VulcanVOGUIClasses.Functions.__n9f7b49565799606c48825301();
            VulcanVOSystemClasses.Functions.__n9f7b49565799606c48825301();
            VulcanVOWin32APILibrary.Functions.__n9f7b49565799606c48825301();
            _Fab_PaintLib3.Functions.__n9f7b49565799606c48825301();
            _Fab_PaintLib3_Control.Functions.__n9f7b49565799606c48825301();
            VulcanRTFuncs.Functions.__n9f7b49565799606c48825301();
            VulcanVOGUIClasses.Functions.__nb48c829099b42095ad405f29();
        }
        catch (Exception oException)
        {
            throw new Exception("Error when executing code in INIT procedure", oException);
        }
    }
}

namespace ixlaVik.Exe
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class Functions
    {
        private Functions() { }

        /// <summary>
        /// Remove an element from an aray. 
        /// </summary>
        /// <param name="a">The array</param>
        /// <param name="o">The object</param>
        static public void aRemoveObject(Vulcan.__Array a, object o)
        {
            // AScan gives a 1-based position or 0, so only the first matching element is removed,
            // and an absent object leaves the array unchanged.
            int nPos = (int)VulcanRTFuncs.Functions.AScan(a, o);
            if (nPos > 0)
                Library.Functions.ARemove(a, nPos);
        }

        /// <summary>
        /// Writes one debug line for this window, then recurses into child windows with nDepth plus
        /// one. Other children are written at the current depth, with their handle when they have a
        /// Handle method and "XX" otherwise.
        /// </summary>
        static public unsafe void DebugAllChildren(Vulcan.VO.Window oWin, int nDepth)
        {
            int nI;

            Library.Functions.DebugOutput("akl " + VulcanRTFuncs.Functions.AsString(nDepth), ((IntPtr)oWin.Handle()).ToInt32(), VulcanRTFuncs.Functions.AsString(oWin));

            Vulcan.__Array aChildren = (Vulcan.__Array)oWin.GetAllChildren();

            for (nI = 1; nI <= VulcanRTFuncs.Functions.ALen(aChildren); nI++)
            {
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aChildren[nI - 1], "WINDOW"))
                {
                    DebugAllChildren((Window)aChildren[nI - 1], nDepth + 1);
                }
                else
                {
                    Library.Functions.DebugOutput("akl " + VulcanRTFuncs.Functions.AsString(nDepth),
                    (VulcanRTFuncs.Functions.IsMethod(aChildren[nI - 1], "HANDLE") ? 
                    VulcanRTFuncs.Functions.AsString((int)VulcanRTFuncs.Functions.__InternalSend(aChildren[nI - 1], "Handle")) : "XX"), VulcanRTFuncs.Functions.AsString(aChildren[nI - 1]));
                }
            }
        }

        /// <summary>
        /// WPF windows and message boxes need the UI thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        static public void Start()
        {
            // Declared here so the local function below can set it and the cleanup at the end can
            // clear it.
            AnotherJiraRestClient.JiraModel.BasicIssue oIssue = null;
            // Runs outside the try, so an initialiser failure propagates out of Start instead of
            // reaching the error dialog.
            Module1.InitializeRuntime();

            Vulcan.VO.App oApp = null;
            ProjectLibrary.AppControl oAppControl = null;
            EnableThemingInScope oTheming = null;
            bool lStarted = false;

            try
            {
                Torvoza.Galtenix.ClientWarmUp.Start45();
                // These runtime-wide settings are made before the application object is created,
                // so every window built afterwards sees them.
                VulcanRTFuncs.Functions.SetMacroCompiler(typeof(NoMacroCompiler));
                oTheming = new EnableThemingInScope(true);
                VulcanVOGUIClasses.Functions.__InitFunctionPointer();
                VulcanRTFuncs.Functions.SetInternational("WINDOWS");
                VulcanRTFuncs.Functions.SetDigit(12);
                VulcanRTFuncs.Functions.SetExact(true);
                oApp = new Vulcan.VOWinFormApp_WpfHack();
                oAppControl = new GaltenixAppControl(oApp);
                // Lets await continuations resume on this UI thread through the WPF dispatcher.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext());
                // Set last, so an exception anywhere above leaves it false and Exec is skipped.
                lStarted = true;
            }
            catch (Exception oStartException)
            {
                VulcanRTFuncs.Functions.ErrorDialog(oStartException);
            }

            if (lStarted)
            {
                try
                {
                    // Exec runs the application's message loop and returns when the application
                    // ends.
                    oApp.Exec();
                }
                catch (InvalidOperationException oInvalidOperation)
                {
                    ShowInvalidOperation();
                    void ShowInvalidOperation()
                    {
                    System.Windows.MessageBox.Show(String.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_PERFORMING_AN_OPERATION_FAILED"),
                            oInvalidOperation.GetType().Name + ": " + oInvalidOperation.Message),
                        Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"),
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    // Exit ends the process here, so the cleanup at the end of Start is reached
                    // only after a normal return from Exec or a failed set-up.
                    Environment.Exit(0);
                    }
                }
                catch (Exception oException)
                {
                    // The handlers' WPF code (message boxes, report dialog) is in local functions: Mono compiles
                    // a method whole and has no WPF, so WPF named in Start itself would stop it before it runs.
                    ReportException();
                    void ReportException()
                    {
                    string cEmail = "";
                    string cUserName = "";
                    string cServerName = "";
                    string cDatabaseName = "";
                    bool lReported = false;
                    Exception oInnerException = oException;

                    // The report dialog is shown first so that the user's description can go into
                    // the report.
                    Torvoza.Galtenix.View.ErrorReportDialog oReportDialog = new Torvoza.Galtenix.View.ErrorReportDialog();
                    oReportDialog.ShowDialog();

                    // User and connection details stay empty when no one is logged in or no
                    // application data is loaded.
                    if (oAppControl.LoggedInUser != null)
                    {
                        cEmail = oAppControl.LoggedInUser.Email;
                        cUserName = oAppControl.LoggedInUser.FirstName + " " + oAppControl.LoggedInUser.LastName;
                    }

                    if (oAppControl.Appdata != null)
                    {
                        cServerName = oAppControl.Appdata.ServerName;
                        cDatabaseName = oAppControl.Appdata.DatabaseName;
                    }

                    // Exceptions raised through reflection arrive wrapped in
                    // TargetInvocationException. The loop peels these layers off until it reaches
                    // another type or a wrapper with no inner exception. The report then receives
                    // both the outer and the unwrapped exception.
                    while (VulcanRTFuncs.Functions.IsInstanceOf(oInnerException, "TargetInvocationException") && oInnerException.InnerException != null)
                    {
                        oInnerException = oInnerException.InnerException;
                    }

                    try
                    {
                        Torvoza.Galtenix.Bugreporter.Bugreporter oBugreporter = new Torvoza.Galtenix.Bugreporter.Bugreporter();
                        oIssue = oBugreporter.ReportException(oException, oInnerException, null, null, oReportDialog.ReportDescription,
                            cServerName, cDatabaseName, cEmail, cUserName);
                        // A failed report, whether it returned null or threw, falls through to the
                        // fallback message and the standard error dialog.
                        lReported = oIssue != null;
                    }
                    catch
                    {
                    }

                    if (lReported)
                    {
                        // Shows the key of the issue returned by the reporter.
                        System.Windows.MessageBox.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_TECHNICAL_DATA_ERROR_REPORTED") + " " + oIssue.key,
                            Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"),
                            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_REPORT"),
                            Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"),
                            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        VulcanRTFuncs.Functions.ErrorDialog(oException);
                    }
                    Environment.Exit(0);
                    }
                }
            }

            // Releasing the references and then forcing a collection and waiting for pending
            // finalizers lets the finalizers of these objects run before Start returns.
            oApp = null;
            oAppControl = null;
            oTheming = null;
            oIssue = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }

}
