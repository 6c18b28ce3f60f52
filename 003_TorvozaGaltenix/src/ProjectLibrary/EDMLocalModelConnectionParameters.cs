/*
 * Builds the connection settings for a local EDM model stored under the user's roaming application
 * data folder. The constructor fixes the login and workspace values and loads the model choice
 * from the project's registry preferences, and SavePreferences writes that choice back under the
 * same key.
 */
using System;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.ProjectLibrary
{
    public class EDMLocalModelConnectionParameters : EDMConnectionParameters
    {
        public string DbPath { get; protected set; }

        public string BaseFilePath { get; protected set; }
        
        public EDMLocalModelConnectionParameters(IProject project) : base(project)
        {
            this.BaseFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "galtenix", "edm_galtenix");
            // Each project gets its own folder below the base path. For example, server "srv1",
            // database "db" and number " 42 " resolve to ...\galtenix\edm_galtenix\srv1\db\42.
            // Path.Combine throws if ServerName or DatabaseName is null.
            this.DbPath = System.IO.Path.Combine(this.BaseFilePath, project.ServerName, project.DatabaseName, project.Number.Trim());
            
            this.UserName = "superuser";
            this.Password = "<password>";
            this.GroupName = string.Empty;
            this.TargetWorkSpace = "galtenix";
            this.SelectWorkSpace = "galtenix";
            this.SelectModel = project.ReadRegistryProjectPreference("EDM_Local_Model");
        }

        public override void SavePreferences(IProject project)
        {
            // Uses the same "EDM_Local_Model" key the constructor reads, so a saved model is
            // selected again the next time these parameters are built.
            project.WriteRegistryProjectPreference("EDM_Local_Model", base.SelectModel);
        }
    }
}
