/*
 * View model for a login window that prefills username, server and database from the current
 * user's registry and offers sorted server and database lists. Its Login command is enabled only
 * when all four inputs are non-empty. PerformLogin hides the inputs, connects, and loads the
 * user's rights and article data through InitAppData. It then writes the used values back to the
 * registry and loads projects. With one project it logs the session and closes; with several it
 * shows a project list and returns. Executing Login again, while the inputs are collapsed, goes
 * straight to logging and closing. Visibility, progress and focus are plain fields the view
 * rereads after each OnPropertyChanged.
 */
using System;
using System.Linq;
using System.Text;
using Torvoza.MVVM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Wpf;
using VulcanRTFuncs;
using Library;
using VOS=VulcanVOSystemClasses;
using Vulcan;
using Vulcan.VO;
using System.Windows;

public class LoginViewModel : Torvoza.MVVM.ViewModelBase
{
    /// <summary>
    /// Rooted at Software under the current user; only the constructor reads through it, while
    /// PerformLogin writes through its own instances.
    /// </summary>
    protected FabRegistry				oRegistry;
    protected string					cUsername;
    protected string					cPassword;
    protected string					cSelectedServer;
    protected string					cSelectedDatabase;
    protected Project					oSelectedProject;
    protected string					cErrorText;
    /// <summary>
    /// Also serves as the phase switch for PerformLogin: Visible means credentials are still being
    /// entered, Collapsed means connecting or choosing a project.
    /// </summary>
    protected Visibility	_LoginDetailsVisibility;
    protected Visibility	_ErrorTextVisibility;
	protected Visibility	_ProgressTextVisibility;
	protected string					cProgressText;
    protected Visibility    _ProjectsVisibility;
	/// <summary>
	/// Both lists grow when a login uses a new server or database, and are written back to the
	/// registry after a successful connection.
	/// </summary>
	protected __Array				aServers;
	protected __Array				aDatabases;
	protected AppData					oAppData;
	protected User						oUser;
	protected __Array				aProjects;
	protected DelegateCommand			oLogin;
	/// <summary>
	/// Only one of the three focus flags is raised at a time by the code here; the view reads them
	/// through the HasFocus properties.
	/// </summary>
	protected bool						lUsernameFocus;
	protected bool						lPasswordFocus;
	protected bool						lProjectsFocus;
		
	public unsafe LoginViewModel()
	{
		this.cUsername					= "";
		this.cPassword					= "";
		this.cSelectedServer			= "";
		this.cSelectedDatabase			= "";
		this.cErrorText					= "";
		this.cProgressText				= "";
		this.oRegistry					= new FabRegistry ("Software\\", FabRegistry.HK_USER);
		this.cUsername					= this.oRegistry.GetString ("ODBC\\ODBC.INI\\rofus\\", "Username", "");
		this.cSelectedServer			= this.oRegistry.GetString ("ODBC\\ODBC.INI\\rofus\\", "Servername", "");
		this.cSelectedDatabase			= this.oRegistry.GetString ("ODBC\\ODBC.INI\\rofus\\", "Database", "");
        this._LoginDetailsVisibility    = Visibility.Visible;
        this._ProjectsVisibility        = Visibility.Collapsed;
        this.cErrorText					= "";
        this._ErrorTextVisibility       = Visibility.Collapsed;
		this.cProgressText				= "";
		this._ProgressTextVisibility    = Visibility.Collapsed;
		// Sorted only at load; values appended later stay at the end until the next construction.
		this.aServers					= VulcanRTFuncs.Functions.ASort (this.oRegistry.GetStringArray ("galteNix\\", "ServerList", null));
		this.aDatabases					= VulcanRTFuncs.Functions.ASort (this.oRegistry.GetStringArray ("galteNix\\", "DatabaseList", null));
		this.oLogin						= new DelegateCommand (this.PerformLogin, this.CanLogin);
		
		// Focus starts on the username when none was saved, otherwise on the password.
		if (VulcanRTFuncs.Functions.Empty (this.cUsername))
			this.lUsernameFocus = true;
		else
			this.lPasswordFocus = true;
    }

	public string SelectedServer
	{
		get		{ return this.cSelectedServer;		}
		
		set
		{
			// Each input setter tells the command to requery CanLogin, so the button state follows
			// the fields as they are typed.
			this.cSelectedServer = value;
			this.Login.RaiseCanExecuteChanged();
		}
	}

	public AppData AppData
	{
		get		{ return this.oAppData;	}
	}

    public string Username
    {
        set
        {
            this.cUsername  = value;
            this.Login.RaiseCanExecuteChanged();
        }
        
        get
        {
            return this.cUsername;
        }
    }

    public DelegateCommand ShowForgotPasswordWebpageCommand
    {
        // A new command object is returned on each read.
        get { return new DelegateCommand(ShowForgotPasswordWebpage); }
    }

    public User User
    {
        get	{ return this.oUser; }
    }

    public string AppVersion
    {
        get	{ return "v." + Torvoza.Galtenix.GaltenixInfo.GetInformationalVersion(); }
    }

    public string[] Databases
    {
        // Converted on every read, so the view gets a fresh array that reflects any appended
        // entry.
        get { return Library.Functions.VoArray2StringArray(this.aDatabases); }
    }

    public string ErrorText
    {
        get { return this.cErrorText; }
    }

    public string Password
    {
        get
        {
            return this.cPassword;
        }
        set
        {
            this.cPassword = value;
            this.Login.RaiseCanExecuteChanged();
        }
    }

	public void CloseLogin (object param)
	{
		// Clearing the project before closing makes SelectedProject read null after a cancel.
		this.oSelectedProject = null;
		this.Close();
	}
		
	public DelegateCommand CancelLogin
	{
		get { return new DelegateCommand (this.CloseLogin); }
	}

    public string SelectedDatabase
    {
        get
        {
            return this.cSelectedDatabase;
        }
        set
        {
            this.cSelectedDatabase  = value;
            this.Login.RaiseCanExecuteChanged();
        }
    }

    public string[] Servers
    {
        get { return Library.Functions.VoArray2StringArray(this.aServers); }
    }

    private void ShowForgotPasswordWebpage(object oParam)
    {
        System.Diagnostics.Process.Start(Torvoza.Galtenix.Language.Language.GetLang("LANG_FORGOT_PASSWORD_URL"));
    }

    public DelegateCommand Login
	{
		get { return this.oLogin; }
	}
	
	public Visibility LoginDetailsVisibility
	{
		get { return this._LoginDetailsVisibility; }
	}
     
    public Project SelectedProject
    {
        get { return this.oSelectedProject; }
        set { this.oSelectedProject = value; }
    }

    public object[] Projects
    {
        get { return Library.Functions.ToDotNetArray(this.aProjects); }
    }

    public Visibility ProjectsVisibility
    {
        get { return this._ProjectsVisibility; }
    }

    public Visibility ErrorTextVisibility
    {
        get { return this._ErrorTextVisibility; }
    }
    
    public Visibility ProgressTextVisibility
    {
        get { return this._ProgressTextVisibility; }
    }

    public string ProgressText
    {
        get { return this.cProgressText; }
    }

    public bool UsernameHasFocus
    {
        get { return this.lUsernameFocus; }
    }

    public bool PasswordHasFocus
    {
        get { return this.lPasswordFocus; }
    }

    public bool ProjectsHasFocus
    {
        get { return this.lProjectsFocus; }
    }
	
	
	public bool InitAppData (cSQLConnection oConnection,
										 string cServerName, string cDatabaseName,
										 string cUserName, string cPassword)
	{
		SQLQuery oSQL;
		Vulcan.VO.TextBox oBox;
	
		// AppData is assigned before the user is validated and stays assigned even when this
		// method returns false.
		this.oAppData = new AppData (oConnection, cServerName, cDatabaseName);
		
		this.cProgressText = Torvoza.Galtenix.Language.Language.GetLang ("LANG_LOGGING_ON");
		this.OnPropertyChanged ("ProgressText");
		
		bool lUserOk = true;
		int nAdmRights			= 0;
		int nRoomRights			= 0;
		int nEquipRights		= 0;
		int nTendRights			= 0;
		int nRSTRights			= 0;
		int nTdbRights          = 0;
		int nConRights          = 0;
		int nItsRights          = 0;
		int nCondRights         = 0;
		int nModelStoreRights   = 0;
		
		// The join to pg_roles supplies the role flags read later; no matching row counts as an
		// unauthorised user.
		oSQL = new SQLQuery (oConnection, "SELECT u.*, r.rolcreaterole, r.rolsuper FROM users u JOIN pg_roles r ON u.username=r.rolname WHERE username=?",
								new __Array(cUserName, cUserName));
		if (!oSQL.Success || oSQL.EOF)
		{
			oSQL.Close();
			lUserOk = false;
		}
		else
		{
			nAdmRights			= oSQL.FieldGetIntByName ("administrator_rights");
			nRoomRights			= oSQL.FieldGetIntByName ("room_rights");
			nEquipRights		= oSQL.FieldGetIntByName ("equipment_rights");
			nTendRights			= oSQL.FieldGetIntByName ("tender_rights");
			nRSTRights			= oSQL.FieldGetIntByName ("room_surface_treatment_rights");
            nTdbRights          = oSQL.FieldGetIntByName("tdb_rights");
            nConRights          = oSQL.FieldGetIntByName("consignation_rights");
            nItsRights          = oSQL.FieldGetIntByName("its_rights");
            nCondRights         = oSQL.FieldGetIntByName("condition_rights");
            nModelStoreRights   = oSQL.FieldGetIntByName("modelstore_rights");
			
			// This exact combination of seven rights rejects the user, and the its, condition and
			// model store rights play no part. For example, admin 2 with the other six at 4 is
			// rejected, but room rights of 3 lets the same user in.
			if (nAdmRights == 2 && nRoomRights == 4 &&
				nEquipRights == 4 && nTendRights == 4 &&
				nRSTRights == 4 && nTdbRights == 4 &&
                nConRights == 4)
			{
				lUserOk = false;
			}
		}
		
		if (!lUserOk)
		{
			oBox = new Vulcan.VO.TextBox (__Usual._NIL, "", Torvoza.Galtenix.Language.Language.GetLang ("LANG_NOT_ALLOWED_IN_THIS_DB"));
			oBox.TYPE   = (uint)System.Windows.Forms.MessageBoxIcon.Hand;
			oBox.Show();
			// The inputs are restored so the user can retry with other credentials.
			this.ShowControls();
			return false;
		}
		
        this.oUser = new User(cUserName,
                              nAdmRights,
                              nRoomRights,
                              nEquipRights,
                              nTendRights,
                              nRSTRights,
                              nTdbRights,
                              nConRights,
                              nItsRights,
                              nCondRights,
                              nModelStoreRights,
                              cPassword);
        
		// These reads use the first query's row, which is still open until the Close below.
		this.oUser.FirstName    = oSQL.FieldGetStringByName ("first_name");
		this.oUser.LastName     = oSQL.FieldGetStringByName ("last_name");
		this.oUser.Email        = oSQL.FieldGetStringByName ("email");

        // Database-level user administration is allowed when the role may create roles or is a
        // superuser.
        this.oUser.UserAdmRights = oSQL.FieldGetBoolByName("rolcreaterole") || oSQL.FieldGetBoolByName("rolsuper");
		
		oSQL.Close();
		
		//User specifications
		oSQL = new SQLQuery (oConnection, "SELECT flag_no FROM user_article_flag_map WHERE username = ?", new __Array (this.oUser.UserName));
		// This and the responsibilities failure return false without showing a message or
		// restoring the inputs.
		if (!oSQL.Success)
		{
			oSQL.Close();
			return false;
		}
		// Each row adds one flag; no rows leaves the user with no article specification flags.
		while (!oSQL.EOF)
		{
			this.oUser.AddArticleSpecificationFlag (oSQL.FieldGetStringByName ("flag_no"));
			oSQL.Skip();
		}
		oSQL.Close();
		
		this.oAppData.CurrentUser						= this.oUser;
		oConnection.UserFullName						= this.oUser.FirstName + " " + this.oUser.LastName;
		oConnection.UserEmail							= this.oUser.Email;
		
		//Responsibilities
		oSQL = new SQLQuery (oConnection, "SELECT r.*, coalesce(m.permission, (SELECT equipment_rights FROM users WHERE username = ?)) AS permission FROM article_responsibility r LEFT JOIN user_article_responsibility_map m ON m.responsibility = r.responsibility AND m.username = ? ORDER BY r.responsibility", new __Array (cUserName, cUserName));
		if (!oSQL.Success)
		{
			oSQL.Close();
			return false;
		}
        
        // Sized from RowCount; the loop counter starts at 1, so row i fills slot i - 1.
        Tuple<string, string, int>[] aResponsibilities = new Tuple<string, string, int>[oSQL.RowCount];
        for (int i = 1; !oSQL.EOF; oSQL.Skip(), i++)
		{
			aResponsibilities[i - 1] = new Tuple<string, string, int>(oSQL.FieldGetStringByName("responsibility"), oSQL.FieldGetStringByName("name"), (int)oSQL.FieldGetByName("permission"));
		}
        this.oUser.UserResponsibilityGroups = aResponsibilities;
		oSQL.Close();
		
		return true;
	}

    /// <summary>
    /// Empty treats blank strings as empty, so any blank input keeps the command disabled.
    /// </summary>
    public bool CanLogin(object param)
	{
		if (!VulcanRTFuncs.Functions.Empty (this.cUsername) &&
			!VulcanRTFuncs.Functions.Empty (this.cPassword) &&
			!VulcanRTFuncs.Functions.Empty (this.cSelectedDatabase) &&
			!VulcanRTFuncs.Functions.Empty (this.cSelectedServer))
			return true;

		return false;
	}
	
	public void HideControls()
	{
		this._LoginDetailsVisibility    = Visibility.Collapsed;
		OnPropertyChanged ("LoginDetailsVisibility");
		
		this._ErrorTextVisibility	= Visibility.Collapsed;
		OnPropertyChanged ("ErrorTextVisibility");
		
		this.cProgressText			= Torvoza.Galtenix.Language.Language.GetLang ("LANG_CONNECTING");
		OnPropertyChanged ("ProgressText");
		
		this._ProgressTextVisibility    = Visibility.Visible;
		OnPropertyChanged ("ProgressTextVisibility");
		
		// Pumping pending events lets the progress text repaint before the blocking connect that
		// follows.
		WpfUtil.DoEvents();
	}

    private unsafe void PerformLogin(object oParam)
    {
        // Visible inputs mean this is the first execution; otherwise a project was chosen from the
        // list and only the logging below runs.
        if (LoginDetailsVisibility == Visibility.Visible)
        {
            this.HideControls();

            // The normalisation differs per input: username is only lowercased, password and
            // database are only trimmed, and server is both.
            string cUsername = VulcanRTFuncs.Functions.Lower(this.cUsername);
            string cPassword = VulcanRTFuncs.Functions.AllTrim(this.cPassword);
            string cServer = VulcanRTFuncs.Functions.Lower(VulcanRTFuncs.Functions.AllTrim(this.cSelectedServer));
            string cDatabase = VulcanRTFuncs.Functions.AllTrim(this.cSelectedDatabase);

            cSQLConnection oConnection = new cSQLConnection();
            if (!oConnection.ConnectAllParams("rofus", cUsername, cPassword, cServer, cDatabase))
            {
                string cError = oConnection.Error.Message;
                string cMessage;
                // At returns the match position, or 0 when absent. Substrings of the driver's
                // error choose the user-facing text, while the raw error goes into the expanded
                // details.
                if (VulcanRTFuncs.Functions.At("password authentication failed", cError) > 0)
                    cMessage = Torvoza.Galtenix.Language.Language.GetLang("LANG_BAD_PASSWORD");
                else if (VulcanRTFuncs.Functions.At("Failed to establish a connection to", cError) > 0)
                    cMessage = Torvoza.Galtenix.Language.Language.GetLang("LANG_CONNECTION_ERROR_CONNECT_TO_SERVER");
                else
                    cMessage = Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_CONNECT");
                this.ShowControls();
                // Setting false and then true raises two notifications, so the focus binding
                // applies again even if the flag was already true.
                this.lPasswordFocus = false;
                OnPropertyChanged("PasswordHasFocus");
                this.lPasswordFocus = true;
                OnPropertyChanged("PasswordHasFocus");

                TaskDialogInterop.TaskDialog.Show(new TaskDialogInterop.TaskDialogOptions
                {
                    MainInstruction = Torvoza.Galtenix.Language.Language.GetLang("LANG_CONNECTION_ERROR_HEADER"),
                    Content = cMessage,
                    Title = Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"),
                    CommonButtons = TaskDialogInterop.TaskDialogCommonButtons.Close,
                    ExpandedInfo = cError,
                    MainIcon = TaskDialogInterop.VistaTaskDialogIcon.Error,
                    DefaultButtonIndex = 1,
                });
                return;
            }

            // InitAppData shows its own rejection message, so nothing more is shown here.
            if (!this.InitAppData(oConnection, cServer, cDatabase, cUsername, cPassword))
            {
                return;
            }

            this.oAppData.ReadPrefsFromDbAndRegistry();

            // AScan returns 0 when the database is not listed, and only then is it appended; this
            // avoids duplicates.
            if (VulcanRTFuncs.Functions.AScan(this.aDatabases, cDatabase) == 0)
                VulcanRTFuncs.Functions.AAdd(this.aDatabases, cDatabase);

            // These three values are what the constructor reads to prefill the form next time.
            FabRegistry oReg = new FabRegistry ("Software\\ODBC\\ODBC.INI\\rofus\\", FabRegistry.HK_USER);
            oReg.WriteString ("", "Username", cUsername);
            oReg.WriteString ("", "Servername", cServer);
            oReg.WriteString ("", "Database", cDatabase);
            
            oReg = new FabRegistry ("Software\\galteNix\\", FabRegistry.HK_USER);
            oReg.WriteStringArray ("", "DatabaseList", this.aDatabases);

            if (VulcanRTFuncs.Functions.AScan(this.aServers, cServer) == 0)
                VulcanRTFuncs.Functions.AAdd(this.aServers, cServer);
            
            oReg.WriteStringArray ("", "ServerList", this.aServers);

            this.oAppData.LoadProjects();
            this.aProjects = this.oAppData.Projects;
			
			// A connection that yields no projects is reported as an invalid database, and the
			// inputs return for another attempt.
			if (VulcanRTFuncs.Functions.ALen (this.aProjects) == 0)
			{
				Library.Functions.ErrorMsgBox ("", Torvoza.Galtenix.Language.Language.GetLang ("LANG_INVALID_GALTENIX_DATABASE"), null);
				this.ShowControls();
				return;
			}
			
			// The first project is preselected; with one project it is the one logged below.
			this.SelectedProject = (Project)__Usual.ToObject(this.aProjects.__GetElement(0));
			
			if (VulcanRTFuncs.Functions.ALen(this.aProjects) > 1)
			{
				// Projects is announced before the list is made visible, so the view binds the
				// loaded items.
				OnPropertyChanged ("Projects");
				this._ProjectsVisibility = Visibility.Visible;
				OnPropertyChanged ("ProjectsVisibility");
                this.oSelectedProject    = (Project)__Usual.ToObject(this.aProjects.__GetElement(0));
                OnPropertyChanged("SelectedProject");
				this._ProgressTextVisibility    = Visibility.Collapsed;
				OnPropertyChanged ("ProgressTextVisibility");
				
				// Focus moves to the project list; the window stays open until Login runs again.
				this.lProjectsFocus = true;
				OnPropertyChanged ("ProjectsHasFocus");
				
				return;
			}
        }

        // A usage row with the chosen project's number and the client version is written; the
        // query is closed at once and its success is not checked.
        new SQLQuery(this.oAppData.Connection, "INSERT INTO user_log (project_id, client) VALUES(?,?)", new __Array(this.oSelectedProject.Number, Torvoza.Galtenix.GaltenixInfo.GetVersion())).Close();
		
        this.Close();
    }

	/// <summary>
	/// This undoes HideControls and also clears the progress text, so a retry starts from an empty
	/// status line.
	/// </summary>
	public void ShowControls()
	{
		this._LoginDetailsVisibility    = Visibility.Visible;
		OnPropertyChanged ("LoginDetailsVisibility");
		
		this._ErrorTextVisibility	= Visibility.Collapsed;
		OnPropertyChanged ("ErrorTextVisibility");
		
		this.cProgressText			= "";
		OnPropertyChanged ("ProgressText");
		
		this._ProgressTextVisibility    = Visibility.Collapsed;
		OnPropertyChanged ("ProgressTextVisibility");

		WpfUtil.DoEvents();
	}
}
