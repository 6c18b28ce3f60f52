/*
 * Drives a two-step login dialog. It prefills the username, server and database from stored
 * settings. On Login it checks the fields, opens a database connection, and loads the user row and
 * the projects that user may see. A failed connection, an unknown user or zero projects shows an
 * error and brings the login fields back. One project completes the login at once, while several
 * switch the state so the next Login call takes the project the user picked. Completing writes a
 * user_log row, closes the view and raises LoginCompleteEvent, after which callers read
 * GetSelectedProject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.MVVM;
using Torvoza.Wpf;
using Npgsql;

namespace Torvoza.Galtenix.ViewModel
{
    // ReSharper disable once InconsistentNaming
    public class LoginViewModel : ViewModelBase
    {
        /// <summary>
        /// Client name given by the caller; it is written with the app version into user_log on
        /// each completed login.
        /// </summary>
        readonly string client;
        /// <summary>
        /// Which step PerformLogin is on; it only moves from RequestLoginDetails to RequestProject,
        /// and only when more than one project is found.
        /// </summary>
        States state;

        public LoginViewModel(string client)
        {
            this.state = States.RequestLoginDetails;

            this.client = client;

            Username = Registry.ReadString(Registry.Key.Username);
            AppVersion = "v. " + GaltenixInfo.GetInformationalVersion();
            Servers = Registry.ReadStringArray(Registry.Key.ServerList).ToList();
            Databases = Registry.ReadStringArray(Registry.Key.DatabaseList).ToList();
            SelectedDatabase = Registry.ReadString(Registry.Key.Database);
            SelectedServer = Registry.ReadString(Registry.Key.ServerName);
            // A stored server or database missing from its stored list is appended, so the
            // preselected value is among the choices.
            if (Servers.IndexOf(SelectedServer) < 0)
                Servers.Add(SelectedServer);
            if (Databases.IndexOf(SelectedDatabase) < 0)
                Databases.Add(SelectedDatabase);
            LoginDetailsVisibility = Visibility.Visible;
            ProjectsVisibility = Visibility.Collapsed;
            ErrorText = null;
            ErrorTextVisibility = Visibility.Collapsed;
            ProgressText = null;
            ProgressTextVisibility = Visibility.Collapsed;

            CancelLogin = new DelegateCommand(CloseLogin);
            Login = new DelegateCommand(PerformLogin);


            // Focus goes to the username box when no username was stored, otherwise straight to
            // the password box.
            ProjectsHasFocus = false;
            if (string.IsNullOrEmpty(Username))
                UsernameHasFocus = true;
            else
                PasswordHasFocus = true;
        }

        public string AppVersion { get; private set; }
        public DelegateCommand CancelLogin { get; private set; }
        public List<string> Databases { get; private set; }
        public string ErrorText { get; private set; }
        public Visibility ErrorTextVisibility { get; private set; }
        public DelegateCommand Login { get; private set; }
        public Visibility LoginDetailsVisibility { get; private set; }
        public string Password { get; set; }
        public bool PasswordHasFocus { get; private set; }
        public string ProgressText { get; private set; }
        public Visibility ProgressTextVisibility { get; private set; }
        public List<CSProject> Projects { get; private set; }
        public bool ProjectsHasFocus { get; private set; }
        public Visibility ProjectsVisibility { get; private set; }
        public string SelectedDatabase { get; set; }
        public CSProject SelectedProject { get; set; }
        public string SelectedServer { get; set; }
        public List<string> Servers { get; private set; }
        /// <summary>
        /// A new command is built on every read of this property.
        /// </summary>
        public DelegateCommand ShowForgotPasswordWebpageCommand
        {
            get { return new DelegateCommand(ShowForgotPasswordWebpage); }
        }

        public string Username { get; set; }
        public bool UsernameHasFocus { get; private set; }

        /// <summary>
        /// Returns null after a cancel, because CloseLogin clears SelectedProject. Username,
        /// database and server are written back only when a project exists, so the next dialog is
        /// prefilled with them.
        /// </summary>
        public CSProject GetSelectedProject()
        {
            if (SelectedProject != null)
            {
                Registry.WriteString(Registry.Key.Username, Username);
                Registry.WriteString(Registry.Key.Database, SelectedDatabase);
                Registry.WriteString(Registry.Key.ServerName, SelectedServer);
            }
            return SelectedProject;
        }

        public event EventHandler LoginCompleteEvent;

        /// <summary>
        /// Runs in two passes keyed on state: the first validates and connects, the second only
        /// completes with the project picked from the list.
        /// </summary>
        public void PerformLogin(object param)
        {
            if (state == States.RequestLoginDetails)
            {
                // All four fields must be non-empty before any connection is tried; otherwise only
                // the error text changes and the state stays the same.
                if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(SelectedServer) || string.IsNullOrEmpty(SelectedDatabase))
                {
                    ErrorText = "Missing login information. Please fill out all fields";
                    OnPropertyChanged("ErrorText");
                    ErrorTextVisibility = Visibility.Visible;
                    OnPropertyChanged("ErrorTextVisibility");
                    return;
                }

                LoginDetailsVisibility = Visibility.Collapsed;
                OnPropertyChanged("LoginDetailsVisibility");
                ErrorTextVisibility = Visibility.Collapsed;
                OnPropertyChanged("ErrorTextVisibility");

                ProgressText = "Connecting...";
                OnPropertyChanged("ProgressText");
                ProgressTextVisibility = Visibility.Visible;
                OnPropertyChanged("ProgressTextVisibility");
                // Connect below runs synchronously on this thread, so the progress text is set and
                // announced before it starts.
                WpfUtil.DoEvents();


                var projects = Connect();
                // Null means Connect has already shown its error, restored the login fields and
                // hidden the progress text.
                if (projects == null)
                    return;

                // With zero projects an error is shown and the login fields are brought back.
                if (projects.Count == 0)
                {
                    ErrorText = "You have no access to any project in this database. Please log in to a different one.";
                    OnPropertyChanged("ErrorText");
                    ErrorTextVisibility = Visibility.Visible;
                    OnPropertyChanged("ErrorTextVisibility");
                    LoginDetailsVisibility = Visibility.Visible;
                    OnPropertyChanged("LoginDetailsVisibility");
                    ProgressTextVisibility = Visibility.Collapsed;
                    OnPropertyChanged("ProgressTextVisibility");
                    return;
                }

                // Exactly one project skips the chooser.
                if (projects.Count == 1)
                {
                    SelectedProject = projects[0];
                    OnPropertyChanged("SelectedProject");
                    LogLogin(SelectedProject, client);
                    Close();
                    OnLoginCompleteEvent();
                    return;
                }

                // With several projects the state moves on, so the next Login call completes
                // instead of reconnecting. The first project, which has the lowest id given
                // Connect's ORDER BY, is preselected.
                state = States.RequestProject;
                Projects = projects;
                OnPropertyChanged("Projects");
                SelectedProject = projects[0];
                OnPropertyChanged("SelectedProject");
                ErrorTextVisibility = Visibility.Collapsed;
                OnPropertyChanged("ErrorTextVisibility");
                ProgressTextVisibility = Visibility.Collapsed;
                OnPropertyChanged("ProgressTextVisibility");
                ProjectsVisibility = Visibility.Visible;
                OnPropertyChanged("ProjectsVisibility");

                ProjectsHasFocus = true;
                UsernameHasFocus = false;
                PasswordHasFocus = false;
                // Only ProjectsHasFocus raises a change notification here; the username and
                // password focus flags are cleared without one.
                OnPropertyChanged("ProjectsHasFocus");
            }
            else
            {
                // Second pass: SelectedProject is whatever the user chose in the project list, and
                // no new connection is made.
                LogLogin(SelectedProject, client);
                Close();
                OnLoginCompleteEvent();
            }
        }

        protected virtual void OnLoginCompleteEvent()
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot cause a null invocation.
            var handler = LoginCompleteEvent;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Inserts one user_log row on the project's own connection. The format swaps its
        /// arguments, so the client column holds the client name followed by the version; for
        /// example, client "Desktop" and version "5.1" give "Desktop 5.1".
        /// </summary>
        static void LogLogin(IProject project, string client)
        {
            using (var newCommand =
                new NpgsqlCommand("INSERT INTO user_log (project_id, client) VALUES (:pid, :client);",
                    project.RawConnection)
                {
                    Parameters =
                        {
                            new NpgsqlParameter("pid", NpgsqlTypes.NpgsqlDbType.Unknown) { Value = project.Number },
                            new NpgsqlParameter("client", string.Format("{1} {0}", GaltenixInfo.GetVersion(), client))
                        }
                })
            {
                newCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Cancel path: clearing SelectedProject makes GetSelectedProject return null and skip
        /// storing the entered details.
        /// </summary>
        void CloseLogin(object param)
        {
            SelectedProject = null;
            Close();
        }

        /// <summary>
        /// Returns the projects the user can see. It returns null after showing an error when the
        /// connection fails or the username has no row in users, and each of those paths also
        /// brings back the login fields and hides the progress text.
        /// </summary>
        List<CSProject> Connect()
        {
            var connection = new cSQLConnection();
            if (!connection.ConnectAllParams("rofus", Username, Password, SelectedServer, SelectedDatabase))
            {
                ErrorText = connection.Error.Message;
                OnPropertyChanged("ErrorText");
                ErrorTextVisibility = Visibility.Visible;
                OnPropertyChanged("ErrorTextVisibility");
                LoginDetailsVisibility = Visibility.Visible;
                OnPropertyChanged("LoginDetailsVisibility");
                ProgressTextVisibility = Visibility.Collapsed;
                OnPropertyChanged("ProgressTextVisibility");

                return null;
            }

            // Shared by every project built below, together with currentUser.
            var appData = new CsAppData(connection, SelectedServer, SelectedDatabase);
            var newCommand = new NpgsqlCommand("SELECT * FROM users WHERE username=:username", connection.Connection);
            newCommand.Parameters.Add(new NpgsqlParameter("username", Username));
            CSUser currentUser;
            using (var reader = newCommand.ExecuteReader())
            {
                if (!reader.HasRows)
                {
                    ErrorText = "You have no access to this database. Please log in to a different one.";
                    OnPropertyChanged("ErrorText");
                    ErrorTextVisibility = Visibility.Visible;
                    OnPropertyChanged("ErrorTextVisibility");
                    LoginDetailsVisibility = Visibility.Visible;
                    OnPropertyChanged("LoginDetailsVisibility");
                    ProgressTextVisibility = Visibility.Collapsed;
                    OnPropertyChanged("ProgressTextVisibility");
                    return null;
                }
                // Only the first matching users row is read; its rights columns, its name and
                // email columns, and the typed password go into the CSUser.
                reader.Read();
                currentUser = new CSUser((string)reader["username"],
                    (int)reader["administrator_rights"],
                    (int)reader["room_rights"],
                    (int)reader["equipment_rights"],
                    (int)reader["tender_rights"],
                    (int)reader["room_surface_treatment_rights"],
                    (int)reader["tdb_rights"],
                    (int)reader["consignation_rights"],
                    (int)reader["its_rights"],
                    (int)reader["condition_rights"],
                    (int)reader["modelstore_rights"],
                    DBUtil.ToString(reader["email"]),
                    DBUtil.ToString(reader["first_name"]),
                    DBUtil.ToString(reader["last_name"]),
                    Password
                    );
            }

            // Which projects are visible is decided in the database by can_see_this_project. Rows
            // come ordered by id, and the list may be empty, which PerformLogin reports as no
            // access.
            newCommand = new NpgsqlCommand("SELECT id, name, constructor FROM project WHERE can_see_this_project(id) ORDER BY id", connection.Connection);
            var projects = new List<CSProject>();
            using (var reader = newCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    projects.Add(new CSProject(currentUser, DBUtil.ToString(reader["constructor"]), Convert.ToString(reader["id"]), DBUtil.ToString(reader["name"]), appData));
                }
            }

            return projects;
        }

        void ShowForgotPasswordWebpage(object param)
        {
            // Passes the language string for LANG_FORGOT_PASSWORD_URL to Process.Start.
            System.Diagnostics.Process.Start(global::Torvoza.Galtenix.Language.Language.GetLang("LANG_FORGOT_PASSWORD_URL"));
        }

        enum States
        {
            RequestLoginDetails,
            RequestProject,
        }
    }
}
