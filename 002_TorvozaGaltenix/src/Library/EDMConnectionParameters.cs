using System;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// Where and as whom an EDM connection is opened, and the workspace and model it selects.
    /// </summary>
    public abstract class EDMConnectionParameters
    {
        protected EDMConnectionParameters(IProject project)
        {
        }

        public string HostName { get; protected set; }

        public int Port { get; protected set; }

        public string UserName { get; protected set; }

        public string GroupName { get; protected set; }

        public string Password { get; protected set; }

        /// <summary>
        /// Workspace new models are made in.
        /// </summary>
        public string TargetWorkSpace { get; protected set; }

        public string SelectWorkSpace { get; set; }

        public string SelectModel { get; set; }

        /// <summary>
        /// A server, a port and a user are known.
        /// </summary>
        public virtual bool IsValid
        {
            get { return !string.IsNullOrWhiteSpace(HostName) && Port > 0 && !string.IsNullOrWhiteSpace(UserName); }
        }

        /// <summary>
        /// The parameters name a model, so the connection can be opened again without asking.
        /// </summary>
        public virtual bool CanReconnect
        {
            get { return IsValid && !string.IsNullOrWhiteSpace(SelectWorkSpace) && !string.IsNullOrWhiteSpace(SelectModel); }
        }

        /// <summary>
        /// Keeps the chosen values for the next connection.
        /// </summary>
        public virtual void SavePreferences(IProject project)
        {
        }

        protected static int ToPort(string value)
        {
            int port;
            return int.TryParse(value, out port) ? port : 0;
        }
    }

    /// <summary>
    /// A connection to an EDM model server the user entered; kept in the project's registry
    /// preferences (EDM_ModelServer_…).
    /// </summary>
    public class EDMModelServerConnectionParameters : EDMConnectionParameters
    {
        public EDMModelServerConnectionParameters(IProject project) : base(project)
        {
            HostName = project.ReadRegistryProjectPreference("EDM_ModelServer_Host");
            Port = ToPort(project.ReadRegistryProjectPreference("EDM_ModelServer_Port"));
            UserName = project.ReadRegistryProjectPreference("EDM_ModelServer_User");
            GroupName = project.ReadRegistryProjectPreference("EDM_ModelServer_Group");
            Password = project.ReadRegistryProjectPreference("EDM_ModelServer_Password");
            SelectWorkSpace = project.ReadRegistryProjectPreference("EDM_ModelServer_Workspace");
            SelectModel = project.ReadRegistryProjectPreference("EDM_ModelServer_Model");
            TargetWorkSpace = SelectWorkSpace;
        }

        public override void SavePreferences(IProject project)
        {
            project.WriteRegistryProjectPreference("EDM_ModelServer_Host", HostName);
            project.WriteRegistryProjectPreference("EDM_ModelServer_Port", Port.ToString());
            project.WriteRegistryProjectPreference("EDM_ModelServer_User", UserName);
            project.WriteRegistryProjectPreference("EDM_ModelServer_Group", GroupName);
            project.WriteRegistryProjectPreference("EDM_ModelServer_Password", Password);
            project.WriteRegistryProjectPreference("EDM_ModelServer_Workspace", SelectWorkSpace);
            project.WriteRegistryProjectPreference("EDM_ModelServer_Model", SelectModel);
        }
    }

    /// <summary>
    /// The model store of the project's database: server, port, group, workspace and model are
    /// database preferences (edm_ms_…), the user is the logged-in Galtenix user. It is usable only
    /// when it is set up and the user has model store rights (below 4 = none).
    /// </summary>
    public class EDMModelStoreConnectionParameters : EDMConnectionParameters
    {
        private const int NO_RIGHTS = 4;

        private readonly IUser user;

        public EDMModelStoreConnectionParameters(IProject project) : base(project)
        {
            user = project.CurrentUser;
            HostName = project.GetPreferenceValue("edm_ms_host");
            Port = ToPort(project.GetPreferenceValue("edm_ms_port"));
            GroupName = project.GetPreferenceValue("edm_ms_group") ?? string.Empty;
            SelectWorkSpace = project.GetPreferenceValue("edm_ms_workspace");
            SelectModel = project.GetPreferenceValue("edm_ms_model");
            TargetWorkSpace = SelectWorkSpace;
            if (user != null)
            {
                UserName = user.UserName;
                Password = user.Password;
            }
        }

        public override bool IsValid
        {
            get { return base.IsValid && user != null && user.ModelStoreRights > 0 && user.ModelStoreRights < NO_RIGHTS; }
        }
    }
}
