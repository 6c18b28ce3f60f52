/*
 * Starts the client's project session and supports it while it runs. GaltenixAppControl attaches
 * the project's managers, runs the two add-in registrations, hooks assembly resolution and then
 * opens the project window. When a missing assembly matches one of a few name fragments in a
 * network-deployed install, the resolver uses FileGroupDownloader to fetch the "ifc" file group,
 * keeps pumping the message loop until its Finished flag turns true, and then loads the DLL from
 * the executable's folder. UpdateChecker chains the ClickOnce update check, the user prompt and
 * the update itself through completion handlers that all write to one progress window.
 * WelcomeWindowViewModel builds, once, the list of WelcomeWindowCommand entries the welcome screen
 * shows, filtered by the user's rights and the database server version, and each entry forwards to
 * a ProjectWindow method.
 */
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.MVVM;
using System;
using System.Collections.Generic;
using System.Deployment.Application;
using System.IO;
using System.Reflection;
using System.Windows;
using TaskDialogInterop;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

namespace ixlaVik
{
    /// <summary>AppControl class</summary>
    public class GaltenixAppControl : ProjectLibrary.AppControl
    {
        /// <summary>
        /// Assigned only by InitProjectWindow, and the assembly resolver passes it as the owner of
        /// the download progress dialog; until that assignment it holds null.
        /// </summary>
        protected ShellWindow oShellWindow;

        /// <summary>The client's application control: AppControl logs in and opens the project window.</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner" })]
        public GaltenixAppControl(params __Usual[] args) : base(args)
        {
        }

        /// <summary>
        /// Registers Autodesk Revit add-ins
        /// </summary>
        public override void RevitRegistration()
        {
            // The installer DLL is looked for next to the running assembly; when it is absent the
            // method returns quietly and shows nothing.
            string installerFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\\\" + "RevitPluginInstaller.dll";

            if (!System.IO.File.Exists(installerFile)) return;

            try
            {
                Assembly dLLAssembly = Assembly.LoadFile(installerFile);
                // With throwOnError false, a missing type gives null instead of an exception, so
                // the InvokeMember call below then throws and the catch block reports it.
                Type installerType = dLLAssembly.GetType("Torvoza.Galtenix.RevitPluginInstaller", false, true);
                String msg = "";
                // Invokes a static, parameterless Install and casts its result to a string; an
                // empty string means there is nothing to tell the user.
                msg = (String)installerType.InvokeMember("Install", BindingFlags.InvokeMethod, null, installerType, new object[0]);
                if (!Functions.Empty(msg))
                {
                    Library.Functions.InformationBox("Plugin installation", msg);
                }
            }
            catch (Exception e)
            {
                string message = "";
                // Reflection wraps exceptions thrown inside Install in a
                // TargetInvocationException, so the inner message names the real cause and is
                // preferred over the wrapper's.
                if (e.InnerException != null)
                {
                    message = e.InnerException.Message;
                }
                else
                {
                    message = e.Message;
                }
                (new ErrorBox(__Usual._NIL, "Revit registration failed: " + message)).Show();
            }
        }

        /// <summary>
        /// Initializes all manager classes that are needed for the project
        /// </summary>
        /// <param name="oProject"></param>
        public override void InitManagers(Project oProject)
        {
            // Creates all eight managers fresh, each bound to the same project; calling this again
            // replaces every manager the project already had.
            oProject.ReportManager = new JrxmlReportManager(oProject);
            oProject.RoomManager = new RoomManager(oProject);
            oProject.ArticleManager = new ArticleManager(oProject);
            oProject.ExistingArticleManager = new ExistingArticleManager(oProject);
            oProject.TdbManager = new TdbManager(oProject);
            oProject.FileServiceManager = new FileServiceManager(oProject);
            oProject.ChangeListManager = new ChangeListManager(oProject);
            oProject.ConsignationManager = new ConsignationManager(oProject);
        }

        /// <summary>
        /// Initializes the project window
        /// </summary>
        /// <param name="oProject"></param>
        public override void InitProjectWindow(Project oProject)
        {
            // Both registrations run before the window is created, so any dialogs they raise
            // appear before the project window opens.
            RevitRegistration();
            ArhciCADRegistration();
            // These lines have to be implemented to ensure the additional DLLs in a network deployed application are resolved
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            // The resolver is subscribed before this line, so assemblies first requested while the
            // project window is being constructed already go through it.
            oShellWindow = new ProjectWindow(this.oOwner, this, oProject);
            // Complete Maximize
            oShellWindow.Show(3);
            ((ProjectWindow)oShellWindow).OnOpen();
        }

        /// <summary>
        /// This method will be called to resolve the assembly if not found. Therefore you can specify
        /// in which subdirectory under the application path( the current .exe file ) will be searched.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public override Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly oAssembly;
            Assembly myAssembly = null;

            // Keeps the simple name before the first comma; for "Foo.Bar, Culture=neutral" the
            // comma is at position 8, SubStr takes 7 characters, and the result is "Foo.Bar.dll".
            String dllName = Functions.SubStr(args.Name, 1, Functions.At(",", args.Name) - 1) + ".dll"; //Eg. "XXX.dll"
            // Only names containing one of the four listed fragments are handled, and satellite
            // resource requests are always declined; "edmlib.dll" passes, "edmlib.resources.dll"
            // returns null.
            if (!(dllName.Contains("edm") || dllName.Contains("Octaga") || dllName.Contains("X3DSharp") || dllName.Contains("EDMviewer")) || dllName.Contains("resources.dll"))
            {
                oAssembly = null;
            }
            else
            {
                // Outside a network deployment nothing is downloaded, myAssembly stays null, and
                // the runtime treats the request as unresolved.
                if (ApplicationDeployment.IsNetworkDeployed)
                {
                    Library.Functions.InformationBox(Language.GetLang("Download additional components"), Language.GetLang("LANG_DOWNLOAD_ADDITIONAL_COMPONENTS") + "\r\n" + "File: " + args.Name);
                    FileGroupDownloader oDownloader = new FileGroupDownloader();
                    // Every matching DLL triggers the same "ifc" group, so one download is
                    // expected to bring all of them.
                    oDownloader.DownloadFileGroupAsync("ifc", oShellWindow);
                    // Finished is set by the completed handler, which is wired only when the
                    // group was not yet downloaded. If the group is already present, it is set
                    // right away, so this loop ends at once.
                    while (!oDownloader.Finished)
                    {
                        // MUST use this, otherwise freeze
                        VulcanVOGUIClasses.Functions.ApplicationExec(1);
                    }
                    // After the download, the DLL is expected in the same folder as the executing
                    // assembly.
                    string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + dllName;
                    // A missing file is only reported here; the load below is still attempted, and
                    // its failure is caught and shown as well.
                    if (!File.Exists(location))
                    {
                        Library.Functions.ErrorMsgBox(args.Name, "File does not exist: " + location);
                    }
                    try
                    {
                        myAssembly = Assembly.LoadFile(location);
                    }
                    catch (Exception e)
                    {
                        Library.Functions.ErrorMsgBox("ERROR", e.ToString());
                    }
                }
                // Null when the download path was skipped or the load failed, which tells the
                // runtime that this handler could not resolve the name.
                oAssembly = myAssembly;
            }

            return oAssembly;
        }

        /// <summary>
        /// Checks if the installation for the ArchiCAD add-on is necessary. Will install and register the required DLLs if the user agrees.
        /// </summary>
        public override unsafe void ArhciCADRegistration()
        {
            // check if the archicad-addon-skip registry entry is set (HKEY_CURRENT_USER)
            FabRegistry oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)0x80000001u);
            // A stored 1 ends the check before the installer is even queried, so a saved "no"
            // costs nothing at startup.
            if (oReg.GetInt("", "archicad-addon-skip-installation", 0) == 1) return;

            //	check if the installer is available and needs an update
            Installer installer = Installer.GetInstance();
            // Nothing happens when no installer instance exists or when every add-on is already
            // installed and current.
            if (installer == null || installer.AllAddOnInstalledAndUpToDate()) return;

            // Stays false unless the user answers Yes or a saved choice of 0 is found.
            bool doInstallation = false; //default: do nothing

            //	check if the user has already decided what to do
            if (!oReg.EntryExist("", "archicad-addon-skip-installation"))
            {
                // Runs only when no choice has been saved; if no instances are found, no dialog is
                // shown and nothing is installed.
                List<string> instanceNames = Installer.GetInstanceNames();
                if (instanceNames.Count > 0)
                {
                    TaskDialogOptions dialogOptions = new TaskDialogOptions();
                    dialogOptions.MainInstruction = Language.GetLang("LANG_ACHICAD_ADDON_NOT_INSTALLED");
                    dialogOptions.Content = Language.GetLang("LANG_INSTALL_ARCHICAD_QUESTION");

                    foreach (var instanceName in instanceNames)
                        dialogOptions.Content += "\n * " + instanceName;

                    dialogOptions.Title = Language.GetLang("LANG_INSTALL_ARCHICAD_PLUGIN");
                    // The verification checkbox decides whether the answer is stored in the
                    // registry for later runs.
                    dialogOptions.VerificationText = Language.GetLang("LANG_REMEMBER_CHOICE");
                    dialogOptions.CommonButtons = TaskDialogCommonButtons.YesNo;
                    dialogOptions.MainIcon = TaskDialogInterop.VistaTaskDialogIcon.Information;

                    TaskDialogResult result;
                    result = TaskDialog.Show(dialogOptions);

                    // Any result other than Yes, including closing the dialog, counts as
                    // declining.
                    doInstallation = (result.Result == TaskDialogSimpleResult.Yes);

                    if ((bool)(result.VerificationChecked))
                    {
                        // Stores 0 for Yes and 1 for No; a stored 1 makes every later run return
                        // at the top of this method.
                        oReg.WriteInt("", "archicad-addon-skip-installation", doInstallation ? 0 : 1);
                    }
                }
            }
            else
            {
                // Reached only when a value is stored and is not 1; a stored 0 installs, while any
                // other value such as 2 leaves doInstallation false.
                doInstallation = (oReg.GetInt("", "archicad-addon-skip-installation", 0) == 0);
            }

            if (doInstallation)
            {
                // The running-application check is made only when some add-on is already
                // installed; if it returns false, the whole registration is abandoned.
                if (installer.AnyAddOnInstalled())
                {
                    if (!Installer.EnsureArchiCADNotRunning())
                    {
                        return;
                    }
                }

                installer.Register();
            }
        }
    }

    /// <summary>
    /// Wraps one file-group download with a modal progress dialog and a flag that the caller polls;
    /// the handlers it wires call back into this instance.
    /// </summary>
    public class FileGroupDownloader
    {
        /// <summary>
        /// False while a download is in progress, and true once the completed handler has run or
        /// when the group was already present.
        /// </summary>
        protected bool lFinished;
        protected ModalProgressDialog oProgress;

        public virtual bool Finished
        {
            get
            {
                bool l1ReturnValue = lFinished;
                return l1ReturnValue;
            }
        }

        /// <summary>Download a specified file group asynchronously.</summary>
        /// <param name="fileGroup">Name of the download file group.</param>
        /// <param name="oOwner">Window that owns this window.</param>
        public virtual void DownloadFileGroupAsync(string fileGroup, ShellWindow oOwner)
        {
            ApplicationDeployment current = ApplicationDeployment.CurrentDeployment;
            // Handlers are wired to the shared current deployment only when a download actually
            // starts.
            if (!current.IsFileGroupDownloaded(fileGroup))
            {
                // Wire DeploymentProgresChanged event.
                current.DownloadFileGroupProgressChanged += new DeploymentProgressChangedEventHandler(deployment_DownloadFileGroupProgressChanged);
                // Wire DownloadFileGroupCompleted event.
                current.DownloadFileGroupCompleted += new DownloadFileGroupCompletedEventHandler(deployment_DownloadFileGroupCompleted);
                lFinished = false;
                // The dialog is created before the asynchronous start so that both handlers find
                // it already set.
                oProgress = new ModalProgressDialog(oOwner, Language.GetLang("LANG_DOWNLOADING"));
                oProgress.Show(3);
                current.DownloadFileGroupAsync(fileGroup);
            }
            else
            {
                lFinished = true;
            }
        }

        /// <summary>Progress changed event handler.</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void deployment_DownloadFileGroupProgressChanged(object sender, DeploymentProgressChangedEventArgs e)
        {
            int iProgress = 0;

            // Convert progress to percentage
            if (e.BytesTotal > 0)
                iProgress = Convert.ToInt32((double)e.BytesCompleted / (double)e.BytesTotal * 100);
            else
                iProgress = 0;

            // Display progress information
            String strData = String.Format("{0}% - {1:D}K / {2:D}K", iProgress, e.BytesCompleted / 1024, e.BytesTotal / 1024);
            // oProgress is non-null here because this handler is wired only on the path that
            // creates the dialog.
            oProgress.ReportProgress(iProgress, strData);
        }

        /// <summary>Download completed event handler.</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void deployment_DownloadFileGroupCompleted(object sender, DownloadFileGroupCompletedEventArgs e)
        {
            // An error is shown but Finished is still set below, so the caller's polling loop ends
            // either way.
            if (e.Error != null)
                Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), e.Error.Message);

            lFinished = true;
            oProgress.DoClose();
        }
    }

    /// <summary>UpdateChecker class</summary>
    public class UpdateChecker
    {
        /// <summary>
        /// Shared by all handlers in this class; UpdateApplication sets it and must run before any
        /// of them fire.
        /// </summary>
        protected IProgressWin oProgress;
        /// <summary>
        /// Byte size of the available update, recorded when the check reports one.
        /// </summary>
        protected long sizeofUpdate;

        public virtual void UpdateApplication(IProgressWin oProgressWin)
        {
            oProgress = oProgressWin;
            oProgress.AddProgLine(Language.GetLang("LANG_LOOKINGFORNEWVERSION"));
            try
            {
                // Without a network deployment there is no deployment to query, so the user only
                // gets a message box.
                if (ApplicationDeployment.IsNetworkDeployed)
                {
                    ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
                    ad.CheckForUpdateCompleted += new CheckForUpdateCompletedEventHandler(ad_CheckForUpdateCompleted);
                    ad.CheckForUpdateProgressChanged += new DeploymentProgressChangedEventHandler(ad_CheckForUpdateProgressChanged);
                    // Returns at once; the result arrives in ad_CheckForUpdateCompleted, which may
                    // go on to start the update.
                    ad.CheckForUpdateAsync();
                }
                else
                {
                    MessageBox.Show("This application can not be updated because it is not network deployed");
                }
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException is handled here; other exceptions propagate to
                // the caller.
                Functions.ErrorDialog(ex);
            }
        }

        // Display File Download Progress
        public virtual void ad_CheckForUpdateProgressChanged(object sender, DeploymentProgressChangedEventArgs e)
        {
            // Byte counts are shown in whole kilobytes, so 1536 bytes shows as 1K.
            oProgress.AddProgLine(String.Format("{0:D}K of {1:D}K downloaded.", e.BytesCompleted / 1024, e.BytesTotal / 1024));
        }

        // Prompt the user to restart the application
        public virtual void ad_CheckForUpdateCompleted(object sender, CheckForUpdateCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // Display warning dialog   
                MessageBox.Show("ERROR: Could not retrieve new version of the application. Reason: " + "\\n" + e.Error.Message + "\\nPlease report this error to the " + "system administrator.");
            }
            else
            {
                // Cancellation and update availability are checked independently, so both messages
                // can follow one check.
                if (e.Cancelled == true)
                {
                    // Display Cancellation Dialog
                    MessageBox.Show("The update was cancelled.");
                }
                if (e.UpdateAvailable == true)
                {
                    sizeofUpdate = e.UpdateSizeBytes;
                    // Ask user if they want an update
                    try
                    {
                        // An optional update asks for OK or Cancel first; a required one only
                        // informs the user and then starts at once.
                        if (!e.IsUpdateRequired)
                        {
                            MessageBoxResult result = MessageBox.Show(Language.GetLang("LANG_NEWVERSION"), Language.GetLang("LANG_UPDATE"), MessageBoxButton.OKCancel);
                            if (result == MessageBoxResult.OK)
                                BeginUpdate();
                        }
                        else
                        {
                            // Update is mandatory
                            MessageBox.Show("A mandatory update is available for your application. We will install the update now, " + "after which we will save all of your in-progress data and restart your application.");
                            BeginUpdate();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Display warning dialog 
                        MessageBox.Show("An error occurred during update: " + ex.Message);
                    }
                }
                else
                {
                    // Reported in the progress window, not in a message box, because finding no
                    // update is the normal outcome.
                    oProgress.AddProgLine(Language.GetLang("LANG_NO_NEW_VERSION_AVAILABLE"));
                }
            }
        }

        // Complete Event 
        public virtual void ad_UpdateCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Cancellation is checked first, so a cancelled update reports only that, even if an
            // error is also set.
            if (e.Cancelled == true)
            {
                oProgress.AddProgLine("The update was cancelled");
            }
            else if (e.Error != null)
            {
                MessageBox.Show("ERROR: Could not install the latest version of the application. Reason: " + "\\n" + e.Error.Message + "\\nPlease report this error to the " + "system administrator.");
            }
            else
            {
                MessageBox.Show("The application has been updated. Please restart the application for the changes to take effect", "Restart Application");
            }
        }

        /// <summary>Call ClickOnce UpdateAsync method to install the latest version of the application</summary>
        [Vulcan.Internal.ClipperCallingConvention(new String[] { })]
        protected virtual void BeginUpdate(params __Usual[] argList)
        {
            // Entered from the check-completed handler; argList is accepted for the calling
            // convention but never read.
            ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
            ad.UpdateCompleted += new System.ComponentModel.AsyncCompletedEventHandler(ad_UpdateCompleted);
            ad.UpdateProgressChanged += new DeploymentProgressChangedEventHandler(ad_UpdateProgressChanged);
            ad.UpdateAsync();
        }

        public virtual void ad_UpdateProgressChanged(object sender, DeploymentProgressChangedEventArgs e)
        {
            // Uses the percentage supplied by the event instead of computing it from the byte
            // counts.
            oProgress.AddProgLine(String.Format("{0:D}K out of {1:D}K downloaded - {2:D}% complete", e.BytesCompleted / 1024, e.BytesTotal / 1024, e.ProgressPercentage));
        }
    }

    /// <summary>
    /// Exposes the welcome screen's command list and project data for binding; the list is fixed
    /// when the view model is constructed.
    /// </summary>
    public class WelcomeWindowViewModel : ViewModelBase
    {
        protected Project oProject;
        protected System.Collections.ArrayList oCommands;

        protected ProjectWindow oProjectWindow;

        public WelcomeWindowViewModel(Project oProject, ProjectWindow oProjectWindow)
        {
            this.oProject = oProject;
            oCommands = new System.Collections.ArrayList();
            this.oProjectWindow = oProjectWindow;
            // Room view is always the first entry, and reports, added at the end of the
            // constructor, are always the last.
            oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_ROOM_VIEW"), new DelegateCommand(OpenRoomWindow)));

            // Rights values of 3 or lower enable the standard room list, the function program and
            // possibly the drawing module.
            if (oProject.User.RoomRights <= 3)
            {
                oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_OPEN_STANDARD_ROOM_LIST"), new DelegateCommand(OpenStandardRoomWindow)));
                oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_FUNCTION_PROGRAM"), new DelegateCommand(OpenFunctionProgram)));
                if (this.oProject.Connection.Connected)
                {
                    Version version = this.oProject.Connection.Connection.PostgreSqlVersion;
                    // The drawing module needs a live connection and a server version of at least
                    // 8.3: for example, 8.3 and 9.0 qualify, but 8.2 does not.
                    if (version.Major > 8 || (version.Major == 8 && version.Minor >= 3))
                    {
                        oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_DRAWING_MODULE"), new DelegateCommand(OpenDrawingWindow)));
                    }
                }
            }
            // The article, purchase and database windows are each gated by their own rights value,
            // using the same limit of 3.
            if (oProject.User.EquipmentRights <= 3) oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_ARITCLEWINDOW"), new DelegateCommand(OpenArticleWindow)));
            if (oProject.User.TenderRights <= 3) oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_PURCHASE"), new DelegateCommand(OpenPurchaseWindow)));
            if (oProject.User.TdbRights <= 3) oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_TIDA_SHORT"), new DelegateCommand(OpenTdbWindow)));
            oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_REPORTS"), new DelegateCommand(OpenReportWindow)));
        }

        public virtual void OpenDrawingWindow(object param)
        {
            oProjectWindow.OpenDrawingModule();
        }

        /// <summary>
        /// Returns the same list instance every time, so a caller that changes it changes what the
        /// view model holds.
        /// </summary>
        public virtual System.Collections.ArrayList Commands
        {
            get
            {
                System.Collections.ArrayList result = oCommands;
                return result;
            }
        }

        public virtual Project Project
        {
            get
            {
                Project result = oProject;
                return result;
            }
        }

        /// <summary>Get project image</summary>
        /// <returns>Project image</returns>
        public virtual System.Windows.Media.ImageSource ProjectImage
        { 
            get
            {
                System.Windows.Media.ImageSource result;
                    // The image is converted again on every read, and a project with no big logo
                    // bitmap yields null.
                    System.Drawing.Bitmap bitmap = oProject.LogoBig.Bitmap;
                    if (bitmap == null)
                    {
                        result = null;
                    }
                    else
                    {
                        result = Torvoza.Wpf.BitmapExtensions.BitmapToImageSource(bitmap);
                    }       
                
                return result;
            }
        }

        public virtual void OpenFunctionProgram(object param)
        {
            oProjectWindow.OpenFunctionProgram();
        }

        public virtual void OpenRoomWindow(object param)
        {
            oProjectWindow.OpenRoomViewWindow();
        }

        /// <summary>Open standard room window</summary>
        /// <param name="param">Extra parameters</param>
        public virtual void OpenStandardRoomWindow(object param)
        {
            oProjectWindow.OpenStandardRoomWindow();
        }

        public virtual void OpenArticleWindow(object param)
        {
            oProjectWindow.OpenArticleViewWindow();
        }

        public virtual void OpenTdbWindow(object param)
        {
            oProjectWindow.OpenTIDA();
        }

        public virtual void OpenReportWindow(object param)
        {
            oProjectWindow.OpenReportViewWindow();
        }

        public virtual void OpenPurchaseWindow(object param)
        {
            oProjectWindow.OpenPurchaseWindow();
        }

        /// <summary>Run garbage collection</summary>
        /// <param name="param">Extra parameters</param>
        public virtual void RunGC(object param)
        {
            oProjectWindow.PerformGarbageCollection();
        }
    }

    /// <summary>
    /// Pairs a display title with the command it runs; both values are fixed by the constructor and
    /// exposed as read-only properties.
    /// </summary>
    public class WelcomeWindowCommand
    {
        protected string cTitle;
        protected DelegateCommand oCommand;

        public WelcomeWindowCommand(string cTitle, DelegateCommand oCommand)
        {
            this.cTitle = "";
            this.cTitle = cTitle;
            this.oCommand = oCommand;
        }

        public virtual string Title
        {
            get
            {
                string result = cTitle;
                return result;
            }
        }

        public virtual DelegateCommand Command
        {
            get
            {
                DelegateCommand result = oCommand;
                return result;
            }
        }
    }
}
