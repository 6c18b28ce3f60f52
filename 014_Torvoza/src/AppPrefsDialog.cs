/*
 * A preferences dialog whose actions either flag per-user settings for deletion in the registry or
 * delete local model file folders. The flagging actions write integer markers under the
 * current-user hive and then call OKButton. OKButton shows a restart notice before running the
 * base confirm handling. The delete actions build local connection parameters from the held
 * project to get a folder path, then pass it to DeleteFiles. DeleteFiles asks for confirmation,
 * showing the folder size, closes any open project model connection, and removes the folder
 * recursively.
 */
using System;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Library;
using VO=Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Library;
using VulcanRTFuncs;
using VOS=VulcanVOSystemClasses;

public unsafe class AppPrefsDialog : DynamicGUIDialog
{
	/// <summary>
	/// Set once by the constructor. It supplies the folder paths, the registry key for window
	/// paths, and the check for an open model connection.
	/// </summary>
	protected Project oProject;

    public AppPrefsDialog(VO.__Usual oOwner, VO.__Usual nType, string cCaption, DynamicGUIDrawer oDrawer, Project oProject) : base(oOwner, nType, cCaption, new VO.__Usual(oDrawer))
    {
        this.oProject = oProject;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void MarkDeleteUserSettingsFromRegistry(params VO.__Usual[] a)
    {
        // The value 1 is only a marker written under the current user's key; OKButton follows so
        // the user is told to restart.
        FabRegistry oReg = new FabRegistry ("Software\\\\galteNix\\\\", FabRegistry.HK_USER);
        oReg.WriteInt ("", "DeleteUserSettingsFromRegistry", 1);
        this.OKButton ();
    }

    [ClipperCallingConvention(new string[] { })]
    public override VO.__Usual OKButton(params VO.__Usual[] a)
    {
        // The notice comes before the base handling, so every confirm shows it, including both
        // registry-marking actions that call this directly.
        new InfoBox(VO.__Usual._NIL, Torvoza.Galtenix.Language.Language.GetLang("LANG_EXIT_GALTENIX"), Torvoza.Galtenix.Language.Language.GetLang("LANG_RESTART_GALTENIX_FOR_NEW_SETTINGS")).Show();
        VO.__Usual RetVal = base.OKButton();
        return RetVal;
    }
    
    [ClipperCallingConvention(new string[] { })]
    public virtual void DeleteProjectLocalIfcFiles (params VO.__Usual[] a)
    {
        EDMLocalModelConnectionParameters oModelConnectionParameters = new EDMLocalModelConnectionParameters (this.oProject);
        // Only the project's own database folder is targeted here.
        this.DeleteFiles (oModelConnectionParameters.DbPath);
    }
	
	[ClipperCallingConvention(new string[] { })]
	public virtual void DeleteAllLocalIfcFiles (params VO.__Usual[] a)
	{
		EDMLocalModelConnectionParameters oModelConnectionParameters = new EDMLocalModelConnectionParameters (this.oProject);
        // The base path covers all local model files, not just this project's; a second folder
        // under roaming application data follows.
        this.DeleteFiles (oModelConnectionParameters.BaseFilePath);
        
        //Delete temporary files:
        string cTempPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "EDM_Octaga");
        this.DeleteFiles(cTempPath);
	}

    public virtual void DeleteFiles(string cPath)
    {
        // A missing folder returns at once, without a prompt or a disconnect.
        if (!System.IO.Directory.Exists(cPath))
            return;
        long nSize = Torvoza.Galtenix.Utils.GetDirectorySize(cPath);
        string cMessage = String.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONTAINS_FILES"), cPath, Torvoza.Galtenix.Utils.FormatByteSize(nSize));
        if (!Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), cMessage, this))
            return;

        // Disconnection happens only after the user agrees, so declining leaves any model
        // connection open.
        if (this.oProject.EDM != null)
        {
            //Disconnect from chosen EDM
            EDMConnectionManager.CreateWithExistingProjectConnection(this.oProject).Disconnect();
        }

        try
        {
            // Recursive delete; any exception shows its full text in an error box, and files
            // removed before the failure stay removed.
            System.IO.Directory.Delete(cPath, true);
        }
        catch (Exception ex)
        {
            Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), ex.ToString(), this);
        }
    }

	[ClipperCallingConvention(new string[] { })]
	public virtual void MarkDeleteUserWindowPlacementFromRegistry(params VO.__Usual[] a)
	{
		FabRegistry oReg = new FabRegistry ("Software\\\\galteNix\\\\", FabRegistry.HK_USER);
        oReg.WriteInt ("Windows", "DeleteUserWindowPlacementFromRegistry", 1);
        // The project's registry key is stored as a one-element string array beside the flag,
        // under the same Windows subkey.
        oReg.WriteStringArray("Windows", "ListWindowPathsToDelete", new VO.__Array(this.oProject.ProjectRegistryKey));
		
		this.OKButton();
	}
}
