/*
 * Sets up the galteNix plugin when Revit starts, owns its session state and removes its hooks
 * again on shutdown. OnStartup builds the "galteNix" ribbon tab with buttons that name external
 * command classes in this assembly. It also registers a LinkRoomUpdater on room, space and area
 * changes and hooks document, view, options-dialog, failure and idle events. After a login,
 * CompleteLogin stores the user, connection and project, applies the track-changes rule and opens
 * a named-pipe WCF host. Commands reach the single instance through the static Plugin property,
 * read attribute configurations that are cached until a document or view event clears them, and
 * hand work to Revit's Idling event through two locked static task queues.
 */
using AnotherJiraRestClient.JiraModel;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Npgsql;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.WCF;
using Torvoza.MVVM;
using Torvoza.Wpf;
using Torvoza.Wpf.Dialogs;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.Revit.ApplicationServices;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Autodesk.Revit.DB.Structure;

namespace Torvoza.Galtenix.Revit
{
    /// <summary>
    /// Class containing the galteNix Revit plugin.
    /// 
    /// This class must be the first one in the file (does not work otherwise). A Revit quriky..
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class GaltenixRevitPlugin : IExternalApplication
    {
        #region External API
        /// <summary>
        /// Created in OnStartup with this add-in's id. The same instance's updater id is used for
        /// every trigger and for unregistering in OnShutdown.
        /// </summary>
        LinkRoomUpdater roomUpdater;

        // For performance reasons the same configuration will be used between invocations. The configuration
        // is recalculated if the revit document changes (OnModelPathChanged is called)
        AttributeConfiguration roomAttributeConfiguration;
        AttributeConfiguration spaceAttributeConfiguration;
        AttributeConfiguration standardroomAttributeConfiguration;
        AttributeConfiguration spaceStandardroomAttributeConfiguration;
        AttributeConfiguration areaAttributeConfiguration;
        AttributeConfiguration articleAttributeConfiguration;
        AttributeConfiguration occurrenceAttributeConfiguration;


        /// <summary>
        /// The current login connection (if logged in)
        /// </summary>
        public NpgsqlConnection Connection { get; private set; }

        /// <summary>
        /// Set by CompleteLogin from the selected project's user and reset to null by Logout.
        /// CurrentUser exposes it read-only inside the assembly.
        /// </summary>
        IUser currentUser;
        /// <summary>
        /// The user which is current logged in to galteNix - can be null if not logged in
        /// </summary>
        internal IUser CurrentUser { get { return currentUser; } }


        /// <summary>
        /// Which language Revit currently is set to (en-us, sv-se etc)
        /// </summary>
        public static LanguageType LanguageType { get; private set; }


        /// <summary>
        /// User friendly string of the Revits version name and build number
        /// </summary>
        public static string FullProductInfo { get; private set; }

        /// <summary>
        /// What Revit product is in use, Revit alone / Revit MEP / Revit Architecture 
        /// 
        /// To write MEPS additional code for this reason.
        /// </summary>
        public static ProductType ProductType { get; private set; }

        /// <summary>
        /// False if Revit Alone, otherwise true
        /// </summary>
        public static bool IsMEP { get { return ProductType == ProductType.MEP || ProductType == ProductType.Architecture; } }


        // Revit button for track changes
        PushButton trackChangesButton;
        /// <summary>
        /// Start/stop image and label pairs for trackChangesButton, loaded once in OnStartup.
        /// StopTrackChanges and StartTrackingChanges swap the button between them. The button shows
        /// the action a click would take next, so a running tracker shows the "stop" pair.
        /// </summary>
        ImageSource startTrackChangesIcon;
        ImageSource stopTrackChangesIcon;
        ImageSource startTrackChangesIconSmall;
        ImageSource stopTrackChangesIconSmall;
        string startTrackChangesLabel;
        string stopTrackChangesLabel;

        /// <summary>
        /// Event triggered from CloseProject
        /// </summary>
        public event EventHandler CloseProject;



        /// <summary>
        /// Shutdown app and unregister updater
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        public Result OnShutdown(UIControlledApplication application)
        {
            // Close database connection
            if (Connection != null)
                Connection.Close();

            // Uses the same updater instance that OnStartup registered, so the id matches the
            // registration and its triggers.
            UpdaterRegistry.UnregisterUpdater(this.roomUpdater.GetUpdaterId());

            // Detaches the same handler method that OnStartup attached, so Revit holds no
            // reference to it after shutdown.
            application.ControlledApplication.FailuresProcessing -= FailuresProcessing;

            // Closes the named-pipe host if one was opened at login. It does nothing when the user
            // never logged in, because wcfServiceHost is then still null.
            StopWcfService();

            return Result.Succeeded;
        }

        /// <summary>
        /// Initialize the application and sets up UI
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        public Result OnStartup(UIControlledApplication application)
        {
            // Revit's language, version and product type are copied into static properties so the
            // rest of the plugin can read them without an application reference. IsMEP is derived
            // from ProductType and decides below which space-related buttons are added.
            LanguageType = application.ControlledApplication.Language;
            FullProductInfo = "{0} {1}".FormatWith(application.ControlledApplication.VersionName, application.ControlledApplication.VersionBuild);
            ProductType = application.ControlledApplication.Product;

            // Add a new ribbon panel
            application.CreateRibbonTab( "galteNix");
            // CreateRibbonTab must run first because all three panels are created inside the
            // "galteNix" tab by name. Each panel name must be unique within the tab.
            RibbonPanel ribbonPanel = application.CreateRibbonPanel("galteNix", "Room/Spaces/Areas");
            RibbonPanel itemPanel = application.CreateRibbonPanel("galteNix", "Items");
            RibbonPanel toolPanel = application.CreateRibbonPanel("galteNix", "Tools");

            
            //Get dll assembly path
            string thisAssemblyPath = Assembly.GetExecutingAssembly().Location;


            // Open rds button
            #region OpenRDSButton

            Uri icon16Path = new Uri("pack://application:,,,/CsLibrary;component/Resources/galtenix.ico");
            // The shared .ico resource holds several sizes. Frame 0 is used as the 16 px image and
            // frame 1 as the 32 px image for the "Open in galteNix" and "Other" buttons.
            IconBitmapDecoder ibd = new IconBitmapDecoder(icon16Path, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            var icon16 = ibd.Frames[0];
            var icon32 = ibd.Frames[1];

            // Synchronize
            string buttonName = "Synchronize";
            // PushButtonData names the assembly path and the full class name of the command. Revit
            // loads that class from this DLL by reflection when the button is clicked, so renaming
            // a command class without updating this string breaks the button.
            var syncButton = (PushButton)ribbonPanel.AddItem(new PushButtonData("SynchronizeCommand", buttonName, thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.SyncCommand")); 
            syncButton.ToolTip = "Synchronize rooms/spaces/areas in Revit with galteNix";
            syncButton.LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.sync32.png");
            syncButton.Image = GetImageStream("Torvoza.Galtenix.Revit.Images.sync16.png");
            // Revit asks this availability class whether the button may be enabled, so the button
            // is greyed out whenever that class says no.
            syncButton.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability";

            // Track changes button
            PushButtonData trackChangesButtonData = new PushButtonData("Track changes", "Track changes to rooms/spaces/areas",
                    thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.TrackChangesCommand");
            trackChangesButtonData.ToolTip = "When started the user will be prompted to select a galteNix room to link to whenever a new Revit room or space is created or a galteNix function whenever a area is created.";
            startTrackChangesIcon = GetImageStream("Torvoza.Galtenix.Revit.Images.revit_link_room_start_32.png");
            stopTrackChangesIcon = GetImageStream("Torvoza.Galtenix.Revit.Images.revit_link_room_stop_32.png");
            startTrackChangesIconSmall = GetImageStream("Torvoza.Galtenix.Revit.Images.revit_link_room_start_16.png");
            stopTrackChangesIconSmall = GetImageStream("Torvoza.Galtenix.Revit.Images.revit_link_room_stop_16.png");
            startTrackChangesLabel = "Start tracking";
            stopTrackChangesLabel = "Stop tracking";
            // Kept in a field so the button's label and icons can be changed later by the
            // Start/Stop tracking methods and its Enabled state by CheckForceTrackChanges.
            trackChangesButton = ribbonPanel.AddItem(trackChangesButtonData) as PushButton;

            // Puts the newly created button into its "Start tracking" state. It passes false so
            // that startup does not overwrite the stored registry preference, which
            // CheckForceTrackChanges reads after a login.
            StopTrackChanges(false);

            // Open RDS button
            buttonName = "Link to galteNix";
            // A button with the same text as the Synchronize panel entry's neighbours, running
            // LinkExistingRoomCommand. It is added straight to the Room/Spaces/Areas panel.
            PushButtonData openRDSButtonData = new PushButtonData(buttonName, buttonName,
                    thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.LinkExistingRoomCommand");
            openRDSButtonData.Image = GetImageStream("Torvoza.Galtenix.Revit.Images.link-1.png");
            openRDSButtonData.LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.link-5.png");
            openRDSButtonData.ToolTip = "Link the selected room, space or area to a room or function in galteNix";
            openRDSButtonData.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability";
            ribbonPanel.AddItem(openRDSButtonData);

            #endregion

            #region Equipment list button

            // Room Equipment list button
            PushButtonData equitmentListButtonData = new PushButtonData("EquipmentList", "Items in room",
                thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.EquipmentCommand");
            equitmentListButtonData.ToolTip = "Show galteNix Item list for currently selected room or space";
            equitmentListButtonData.Image = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-1.png");
            equitmentListButtonData.LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-5.png");
            equitmentListButtonData.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability";

            // The level/model items command is the second entry of the Items split button created
            // below. On MEP or Architecture products a spaces variant is added as a third entry.
            PushButtonData cubeList2Data = new PushButtonData("Level equipment", "Items in level/model",
                thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.RoomModelEquipmentCommand");
            cubeList2Data.Image = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-1.png");
            cubeList2Data.LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-5.png");
            cubeList2Data.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability";

            // Create a split button
            SplitButtonData splitFFE = new SplitButtonData("FFE", "Item options");
            // A split button shows the last used entry as its main face, and the others are
            // reachable from its drop-down arrow.
            SplitButton splitButton = itemPanel.AddItem(splitFFE) as SplitButton;
            splitButton.AddPushButton(equitmentListButtonData);
            splitButton.AddPushButton(cubeList2Data);

            // Spaces belong to the MEP side of Revit, so this button is added only when IsMEP is
            // true, which covers both the MEP and Architecture product types.
            if (IsMEP)
            {
                PushButtonData cubeListRooms = new PushButtonData("Level equipment spaces", "Items in level/model (spaces)",
                    thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.SpaceModelEquipmentCommand");
                cubeListRooms.Image = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-1.png");
                cubeListRooms.LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-5.png");
                cubeListRooms.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability";
                cubeList2Data = cubeListRooms;

                splitButton.AddPushButton(cubeList2Data);
            }


            PushButtonData syncArticle = new PushButtonData("ArticleSync", "Items <-> Families",
                thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.ArticleSyncCommand");
            syncArticle.ToolTip = "Link between galteNix Items and Revit Families";
            syncArticle.Image = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-pref-1.png");
            syncArticle.LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-pref-5.png");
            syncArticle.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability";
            itemPanel.AddItem(syncArticle);

            #endregion

            #region Open button

            // Open RDS
            var ocButtonData = new PushButtonData("OpenRDS", "Open RDS\nin galteNix",
                thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.OpenRDSCommand");
            ocButtonData.ToolTip = "Open RDS in galteNix application. Make sure galteNix is running and logged in the project.";
            ocButtonData.Image = icon16;
            ocButtonData.LargeImage = icon32;
            ocButtonData.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.CanOpenRDS";
            openRDSButtonData = ocButtonData;

            // Open FFE
            var openFFEButtonData = new PushButtonData("OpenFFE", "Open Item\nin galteNix",
                thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.OpenFFECommand");
            openFFEButtonData.ToolTip = "Open Item in galteNix application. Make sure galteNix is running and logged in the project.";
            openFFEButtonData.Image = icon16;
            openFFEButtonData.LargeImage = icon32;
            openFFEButtonData.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.CanOpenFFE";
            cubeList2Data = openFFEButtonData;

            // Open Occurrence
            var openOccurrenceButtonData = new PushButtonData("OpenOccurrence", "Open Occurrence\nin galteNix",
                thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.OpenOccurrenceCommand");
            openOccurrenceButtonData.ToolTip = "Open Occurrence in galteNix application. Make sure galteNix is running and logged in the project.";
            openOccurrenceButtonData.Image = icon16;
            openOccurrenceButtonData.LargeImage = icon32;
            openOccurrenceButtonData.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.CanOpenOccurrence";
            // The three "Open ... in galteNix" buttons use different availability classes
            // (CanOpenRDS, CanOpenFFE, CanOpenOccurrence), so each is enabled on its own
            // conditions.
            var testSplit = new PulldownButtonData("OpenInGaltenix", "Open in galteNix");

            // Unlike the split button above, a pulldown keeps its own fixed image and tooltip, set
            // just below, and only lists its entries.
            var openInGaltenixPulldown = toolPanel.AddItem(testSplit) as PulldownButton;
            openInGaltenixPulldown.AddPushButton(ocButtonData);
            openInGaltenixPulldown.AddPushButton(openFFEButtonData);
            openInGaltenixPulldown.AddPushButton(openOccurrenceButtonData);
            openInGaltenixPulldown.ToolTip = "Open variouse items in galteNix. You will need to have galteNix client started and logged in to the same project.";
            openInGaltenixPulldown.Image = icon16;
            openInGaltenixPulldown.LargeImage = icon32;
            #endregion

            #region Options button
            PushButtonData optionsButtonData = new PushButtonData("OptionsCommand", "Options",
                thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.OptionsCommand");
            optionsButtonData.Image = GetImageStream("Torvoza.Galtenix.Revit.Images.preferences-1.png");
            optionsButtonData.LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.preferences-5.png");
            optionsButtonData.ToolTip = "Adjust settings - also aviable from the Revit main menu";
            optionsButtonData.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability";
            cubeList2Data = optionsButtonData;
            // Options and Attribute configurations are added as plain buttons on the Tools panel.
            // The options page is also reachable from Revit's own options dialog through the
            // DisplayingOptionsDialog handler below.
            toolPanel.AddItem(cubeList2Data);

            PushButtonData configButtonData = new PushButtonData("AttributeConfigurationSelectionCommand", "Attribute\nconfigurations",
               thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.AttributeConfigurationSelectionCommand");
            configButtonData.ToolTip = "Open settings window where you can configure attributes read/write between galteNix and Revit object. Here you can also define what default configuration to use.";
            configButtonData.Image = GetImageStream("Torvoza.Galtenix.Revit.Images.gear_refresh-1.png");
            configButtonData.LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.gear_refresh-5.png");
            configButtonData.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability";
            cubeList2Data = configButtonData;
            toolPanel.AddItem(cubeList2Data);

            SplitButtonData linkedModelSplit = new SplitButtonData("Linked model elements", "Create elements from linked models");
            // The room entry is always added to this split button. The space entry is added only
            // on MEP or Architecture products.
            SplitButton linkedModelButton = toolPanel.AddItem(linkedModelSplit) as SplitButton;

            PushButtonData createRoomsFromLinkedModelsButtonData = new PushButtonData("CreateRoomsFromLinkedModels", "Linked model rooms",
                thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.CreateRoomsFromLinkedModelsCommand");
            createRoomsFromLinkedModelsButtonData.ToolTip = "Creates a copy of the rooms in the selected linked models in the current model. If the room exists, it is updated.";
            createRoomsFromLinkedModelsButtonData.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability";
            createRoomsFromLinkedModelsButtonData.Image = GetImageStream("Torvoza.Galtenix.Revit.Images.elements_selection-1.png");
            createRoomsFromLinkedModelsButtonData.LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.elements_selection-5.png");
            var createRoomsFromLinkedModelsButton = createRoomsFromLinkedModelsButtonData;
            linkedModelButton.AddPushButton(createRoomsFromLinkedModelsButton);

            // Same rule as the Items split button: spaces only exist in the MEP-related products.
            if (IsMEP)
            {
                PushButtonData createSpacesFromLinkedRoomsButtonData = new PushButtonData("CreateSpacesFromLinkedModels", "Linked model spaces",
                    thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.CreateSpacesFromLinkedModelsCommand");
                createSpacesFromLinkedRoomsButtonData.ToolTip = "Creates a space for all the rooms in the selected linked models in the current model. If the space exists, it is updated.";
                createSpacesFromLinkedRoomsButtonData.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability";
                createSpacesFromLinkedRoomsButtonData.Image = GetImageStream("Torvoza.Galtenix.Revit.Images.elements_selection-1.png");
                createSpacesFromLinkedRoomsButtonData.LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.elements_selection-5.png");
                var createSpacesFromLinkedModelsButton = createSpacesFromLinkedRoomsButtonData;
                linkedModelButton.AddPushButton(createSpacesFromLinkedModelsButton);
            }

            var testSplit2 = new PulldownButtonData("toolsButton", "Other");
            var toolsPulldownButton = toolPanel.AddItem(testSplit2) as PulldownButton;
            // Log in and Log out carry no availability class, so they stay clickable whether or
            // not a project is open.
            toolsPulldownButton.AddPushButton(new PushButtonData("Log in", "Log in",
                thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.LoginCommand") { ToolTip = "Log in to a project or relog in to a different one.", Image = icon16, LargeImage = icon32 });
            toolsPulldownButton.AddPushButton(new PushButtonData("Log out", "Log out",
                thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.LogoutCommand") { ToolTip = "Log out of the galteNix project", Image = icon16, LargeImage = icon32 });
            toolsPulldownButton.AddSeparator();
            const string reloadText = "Import rooms";
            var reloadRoomsFromDatabase = new PushButtonData("ImportRooms", reloadText, thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.ImportRoomsCommand");
            reloadRoomsFromDatabase.ToolTip = "You need to be logged in and have room write access to use this.";
            // Import rooms has its own availability class, in line with its tooltip requiring a
            // login and room write access.
            reloadRoomsFromDatabase.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.CanImportRoomsCommand";
            reloadRoomsFromDatabase.Image = GetImageStream("Torvoza.Galtenix.Revit.Images.arrow-left-1.png");
            reloadRoomsFromDatabase.LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.arrow-left-5.png");
            cubeList2Data = reloadRoomsFromDatabase;
            toolsPulldownButton.AddPushButton(cubeList2Data);
            toolsPulldownButton.AddSeparator();
            // The IFC upload entry sets only a large image and no availability class.
            PushButtonData uploadIFCData = new PushButtonData("UploadIfcModel", "Upload IFC Model", thisAssemblyPath, "Torvoza.Galtenix.Revit.ExternalCommands.UploadIfcCommand");
            uploadIFCData.ToolTip = "Generate an IFC model of this Revit model and upload it to the galteNix model server";
            uploadIFCData.LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.upload-ifc.png");
            cubeList2Data = uploadIFCData;
            toolsPulldownButton.AddPushButton(cubeList2Data);
            toolsPulldownButton.ToolTip = "Other galteNix tools and settings";
            toolsPulldownButton.Image = icon16;
            toolsPulldownButton.LargeImage = icon32;

            
            #endregion
            
            #region Events
            // Updater init
            // Init the updater with identification and description
            roomUpdater = new LinkRoomUpdater(application.ActiveAddInId);

            // Register the init updater
            UpdaterRegistry.RegisterUpdater(this.roomUpdater, true);

            // Trigger on room creation
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(), new RoomFilter(), Element.GetChangeTypeElementAddition());

            // Trigger on room parameter change
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(), new RoomFilter(), Element.GetChangeTypeParameter(new ElementId((int)BuiltInParameter.ROOM_NUMBER)));
            // The updater is registered as optional and fires on element addition and on changes
            // to the built-in room number, name and area parameters. The same four trigger kinds
            // are repeated for the space and area filters, so it receives 12 triggers in all under
            // one updater id.
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(), new RoomFilter(), Element.GetChangeTypeParameter(new ElementId((int)BuiltInParameter.ROOM_NAME)));
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(), new RoomFilter(), Element.GetChangeTypeParameter(new ElementId((int)BuiltInParameter.ROOM_AREA)));

            // Space updater
            // Trigger on space creation
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(), new SpaceFilter(), Element.GetChangeTypeElementAddition());

            // Trigger on space parameter change
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(), new SpaceFilter(), Element.GetChangeTypeParameter(new ElementId((int)BuiltInParameter.ROOM_NUMBER)));
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(), new SpaceFilter(), Element.GetChangeTypeParameter(new ElementId((int)BuiltInParameter.ROOM_NAME)));
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(), new SpaceFilter(), Element.GetChangeTypeParameter(new ElementId((int)BuiltInParameter.ROOM_AREA)));

            // Area updater
            // Trigger on area creation
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(), new AreaFilter(), Element.GetChangeTypeElementAddition());

            // Trigger on area parameter change
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(), new AreaFilter(), Element.GetChangeTypeParameter(new ElementId((int)BuiltInParameter.ROOM_NUMBER)));
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(), new AreaFilter(), Element.GetChangeTypeParameter(new ElementId((int)BuiltInParameter.ROOM_NAME)));
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(), new AreaFilter(), Element.GetChangeTypeParameter(new ElementId((int)BuiltInParameter.ROOM_AREA)));

            // Both queues are created here, and the static Enqueue and Cancel methods lock on
            // them. Any call to those methods before OnStartup runs would find them null.
            oneTimeTasks = new Queue<IdleTask>();
            repeatTasks = new Queue<IdleTask>();
            // Revit raises Idling on its own API thread when it is free. OnIdling uses that moment
            // to run queued work that needs API access, which code on other threads or in modeless
            // windows cannot do directly.
            application.Idling += this.OnIdling;

            // Closing document event - close update thread as well
            application.ControlledApplication.DocumentClosing += (sender, args) =>
            {
                // Publish close event
                if (CloseProject != null && !args.Document.IsFamilyDocument)
                    CloseProject(this, new EventArgs());

                // Cached attribute configurations are tied to the document they were built from,
                // so closing any document drops all of them. The next Get...Configuration call
                // then rebuilds its configuration.
                ClearConfigurations();
            };

            // Open document
            application.ControlledApplication.DocumentOpened += (sender, args) =>
            {
                // Family documents are skipped, so opening a family never prompts a login or
                // clears the cached configurations.
                if (args.Document == null) return;
                if (args.Document.IsFamilyDocument) return;

                // Reads the project-information settings stored in the opened document, including
                // whether a login should be prompted on open.
                RevitExternalProjectInformationAttributeManager manager = new RevitExternalProjectInformationAttributeManager(new RevitIdelingCommandData(args.Document));

                // A prompt is shown only when no galteNix project is active yet. With modeless
                // false, Login shows the window without blocking, and CompleteLogin runs later
                // from the view model's LoginCompleteEvent.
                if (manager.PromptLoginOnDocumentOpen && CSProject.CurrentInstance == null)
                {
                    Login(modeless: false);
                }

                ClearConfigurations();
            };

            // Options dialog
            application.DisplayingOptionsDialog += (sender, args) =>
            {
                // The sender may not be a UIApplication, or there may be no active document. In
                // that case doc stays null and the options view model and its Save are given null.
                UIApplication uiApp = sender as UIApplication;

                Document doc = null;
                if (uiApp != null && uiApp.ActiveUIDocument != null)
                    doc = uiApp.ActiveUIDocument.Document;

                OptionsWindowViewModel vm = new OptionsWindowViewModel(doc);
                OptionsView v = new OptionsView { DataContext = vm };
                // Adds a "galteNix plugin" tab to Revit's options dialog. The lambda keeps this vm
                // and doc, so Save writes to the document that was active when the dialog opened.
                args.AddTab("galteNix plugin", new TabbedDialogExtension(v, () => vm.Save(doc)));
            };

            // Switching views also drops the cached configurations, so each view change forces a
            // rebuild on the next request.
            application.ViewActivated += (sender, args) => ClearConfigurations();

            CloseProject += (sender, args) => ClearConfigurations();

            application.ControlledApplication.FailuresProcessing += FailuresProcessing;

            #endregion


            // Note: all resources needs to be set, can not just define CommonDialogServer... weird..
            DialogServiceBase.CommonDialogService = new DialogService(); 

            // Plugin is set only after startup has finished wiring everything, so commands that
            // read it get a fully initialised instance.
            Plugin = this;
            // Overrides the default tooltip show duration for all WPF elements to Int32.MaxValue
            // milliseconds, so tooltips stay open until the mouse leaves. WPF allows this metadata
            // override only once per type per process.
            ToolTipService.ShowDurationProperty.OverrideMetadata(
            typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));


            return Result.Succeeded;
        }
        #endregion

        #region Tool logic
        /// <summary>
        /// Static access to the active plugin instantiation
        /// </summary>
        public static GaltenixRevitPlugin Plugin { get; private set; }

        /// <summary>
        /// Login the current plugin instance
        /// </summary>
        /// <param name="modeless">If true the login window is shown as a modal dialog and the login is
        /// completed directly. If false the window is shown without blocking, in which case the login is
        /// completed when LoginViewModel has completed its logging in.</param>
        /// <returns>True if the login succeeded</returns>
        public bool Login(bool modeless = true)
        {
            // The view model receives "RevitPlugin", and a new window and view model are created
            // on every call.
            LoginViewModel vm = new LoginViewModel("RevitPlugin");
            LoginWindow window = new LoginWindow();
            // When modeless is true the window is shown modally, blocking until closed, and the
            // result of CompleteLogin is returned. The other branch shows it without blocking and
            // returns false at once.
            if (modeless)
            {
                window.ShowModalDialog(vm);
                return CompleteLogin(vm);
            }
            else
            {
                window.Show(vm, true);
                // The handler is attached after Show, and CompleteLogin's return value is
                // discarded here. The caller only learns of success through the state
                // CompleteLogin sets.
                vm.LoginCompleteEvent += (sender, args) => { CompleteLogin(vm); };
                return false;
            }

        }

        /// <summary>
        /// Repalces the current instance of the Galtenix API process with a wcf proxy
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        public bool CompleteLogin(LoginViewModel viewModel)
        {
            // Assignment from login window
            CSProject project = viewModel.GetSelectedProject();

            // A null project, for example when the window was closed without a choice, leaves all
            // existing login state untouched.
            if (project == null)
                return false;

            // If no room access is avaiable => return
            if (project.CurrentUser.RoomRights == (int)ItemRights.R_NONE)
            {
                // A user with no room rights is rejected before any field changes, so a previous
                // session (if any) stays active.
                MessageBox.Show("You need at least read permission for rooms in order to use the galteNix Revit plugin", "Unable to login",
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }

            // New database connection
            currentUser = project.CurrentUser;
            // Connection is taken from the project and later closed by Logout and OnShutdown. The
            // previous connection is not closed here when logging in again.
            Connection = project.RawConnection;
            // The project is published as the shared current instance. CheckForceTrackChanges and
            // the occurrence configuration builder read it, so it must be set before those calls.
            CSProject.CurrentInstance = project;

            // Restart database update thread
            if (CloseProject != null)
                CloseProject(this, EventArgs.Empty);

            // Must run after CSProject.CurrentInstance is assigned, because it reads a project
            // preference from it.
            CheckForceTrackChanges();
            StartWcfService();

            return true;
        }

        /// <summary>
        /// Log out frmo the current galteNix project. Stops the database update thread
        /// </summary>
        public void Logout()
        {
            // Logout does nothing unless a connection exists, so calling it twice or before any
            // login is harmless.
            if (Connection != null)
            {
                // Disconnect db connection
                Connection.Close();
                Connection = null;
                CSProject.CurrentInstance = null;
                currentUser = null;

                // Passes false so the user's stored tracking preference survives the logout and is
                // applied again at the next login.
                StopTrackChanges(false);

                // Stop database update thread
                if (CloseProject != null)
                    CloseProject(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Force track changes is controlled in the galteNix data base
        /// </summary>
        public void CheckForceTrackChanges()
        {
            // Defaulting to true if it hasn't been set before...
            if (Registry.ReadBooleanDefaultTrue(Registry.Key.TrackChanges) || CSProject.CurrentInstance.GetPreferenceValue("revit-force-track-changes") == "1")
            {
                // Tracking starts when the registry flag is true, which it is when never written,
                // or when the project forces it with the preference "1". StartTrackingChanges also
                // writes true back to the registry.
                StartTrackingChanges();
            }

            // When the project forces tracking with "1", the button is disabled, so the user
            // cannot stop it. Any other value, including a missing preference, leaves the button
            // clickable.
            trackChangesButton.Enabled = CSProject.CurrentInstance.GetPreferenceValue("revit-force-track-changes") != "1";
        }

        /// <summary>
        /// Set stop tracking iconography
        /// </summary>
        public void StopTrackChanges(bool saveSetting = true)
        {
            // The flag is read by FailuresProcessing, so clearing it stops the unplaced-warning
            // suppression at once.
            TrackChangesRunning = false;
            trackChangesButton.ItemText = startTrackChangesLabel;
            trackChangesButton.LargeImage = startTrackChangesIcon;
            trackChangesButton.Image = startTrackChangesIconSmall;
            // Only user-driven stops record false in the registry. Startup and Logout pass false
            // so the stored choice is kept.
            if (saveSetting)
                Registry.WriteBoolean(Registry.Key.TrackChanges, false);
        }

        /// <summary>
        /// Set start tracking iconography
        /// </summary>
        public void StartTrackingChanges()
        {
            trackChangesButton.ItemText = stopTrackChangesLabel;
            trackChangesButton.LargeImage = stopTrackChangesIcon;
            trackChangesButton.Image = stopTrackChangesIconSmall;
            TrackChangesRunning = true;
            // Writes true even when tracking was forced by the project preference, so the registry
            // then keeps tracking on for later logins too.
            Registry.WriteBoolean(Registry.Key.TrackChanges, true);
        }
        #endregion

        #region Schema building

        private void FailuresProcessing(object sender, FailuresProcessingEventArgs e)
        {
            // Warnings are removed only while tracking runs, and only the room, space and area
            // "unplaced" warnings are matched. All other warnings and errors are left to Revit.
            if (TrackChangesRunning)
            {

                FailuresAccessor failuresAccessor = e.GetFailuresAccessor();
                IList<FailureMessageAccessor> warnings = failuresAccessor.GetFailureMessages(FailureSeverity.Warning);
                foreach (FailureMessageAccessor failure in warnings)
                {
                    // The definition id is compared against three built-in failure ids.
                    // DeleteWarning removes the matching message from this transaction's failure
                    // set so Revit does not show it.
                    if (failure.GetFailureDefinitionId() == BuiltInFailures.RoomFailures.RoomUnplaceWarning ||
                        failure.GetFailureDefinitionId() == BuiltInFailures.RoomFailures.SpaceUnplaceWarning ||
                        failure.GetFailureDefinitionId() == BuiltInFailures.RoomFailures.AreaUnplaceWarning)
                        failuresAccessor.DeleteWarning(failure);
                }
            }
        }
        #endregion

        #region Revit 2014 idle thread
        /// <summary>
        /// Whether track changes is on or off. When on all new Revit rooms
        /// and spaces will be prompted for a link to a galteNix room.
        /// </summary>
        public bool TrackChangesRunning { get; private set; }


        /// <summary>
        /// Shared by all code through the static Enqueue/Dequeue methods. Each queue is also the
        /// lock object that guards it.
        /// </summary>
        static Queue<IdleTask> oneTimeTasks;
        static Queue<IdleTask> repeatTasks;

        private void OnIdling(object sender, IdlingEventArgs e)
        {
            // Revit passes the UIApplication as sender. Without it no task can be given an
            // application, so the event is ignored.
            UIApplication uiapp = sender as UIApplication;
            if (uiapp == null)
                return;

            // At most one one-time task and one repeating task run per Idling event, so a backlog
            // drains one entry per idle cycle in each queue.
            ProcessTask(uiapp, oneTimeTasks);
            ProcessTask(uiapp, repeatTasks);
        }

        private static void ProcessTask(UIApplication uiapp, Queue<IdleTask> tasks)
        {
            // The lock is held while the task's action runs, so enqueueing from another thread
            // waits until the current task has finished.
            lock (tasks)
            {
                if (tasks.Count <= 0)
                    return;

                // The task is removed before it runs. A repeating task goes back to the tail only
                // if it completes without throwing.
                IdleTask task = tasks.Dequeue();

                try
                {
                    // With no active document the task is not run. A one-time task is still
                    // consumed and may be reported finished, while a repeating one is re-queued.
                    if (uiapp.ActiveUIDocument != null)
                        task.Action(uiapp);

                    // Re-enqueueing puts the task behind the others, so repeating tasks take
                    // turns, one per idle event.
                    if (task.Type == IdleTask.TaskType.Repeating)
                        tasks.Enqueue(task);
                }
                catch (Exception e)
                {
                    // Exceptions are passed to the shared error handler instead of reaching
                    // Revit's Idling dispatcher. A throwing repeating task is not re-enqueued,
                    // because the Enqueue call above is skipped.
                    CommandErrorHandling.HandleException(e, true);
                }
                finally
                {
                    // The owner is told it is finished only when this was a one-time task and no
                    // other one-time task of the same owner is still waiting. For example, an
                    // owner with three queued tasks is notified after the third runs.
                    if (task.Type == IdleTask.TaskType.OneTime && tasks.Where(t => t.Type == IdleTask.TaskType.OneTime).All(t => t.Owner != task.Owner))
                    {
                        // The owner is stored on the task and cast back to ITaskOwner here to call
                        // SetTaskFinished.
                        var idler = task.Owner as ITaskOwner;
                        idler.SetTaskFinished();
                    }
                }
            }
        }

        /// <summary>
        /// Enqueue a task that will be executed once, and owner must have been called SetTastExecuting for
        /// this method to work.
        /// </summary>
        /// <param name="task"></param>
        /// <param name="owner"></param>
        public static void EnqueueOneTimeTask(Action<UIApplication> task, ITaskOwner owner, string message = "Waiting for Revit...\nMove the mouse or select something if this hangs")
        {
            // Locked on the same queue as ProcessTask, so the owner's executing state is set and
            // the task added before the idle loop can see it.
            lock (oneTimeTasks)
            {
                // The owner is marked as executing with the waiting message before the task is
                // queued. ProcessTask later calls SetTaskFinished on it once its last one-time
                // task has run.
                owner.SetTastExecuting(message);
                oneTimeTasks.Enqueue(new IdleTask(task, owner, IdleTask.TaskType.OneTime));
            }
        }



        /// <summary>
        /// Since only one instance will ever exist for the status console,
        /// cancel all open tasks for that class. Used when try to open the status
        /// console before Revit has had a change to complete its initalization.
        /// </summary>
        /// <param name="owner"></param>
        public static void CancelAllTasks(ITaskOwner owner)
        {
            // Works only on the one-time queue, and repeating tasks are not touched. The owner is
            // not told it finished.
            lock (oneTimeTasks)
            {
                // The snapshot fixes the number of passes to the queue's length at the start. Each
                // pass rotates one entry from the head to the tail, so the kept tasks stay in
                // their original order.
                foreach (var task in oneTimeTasks.ToList())
                {
                    // Every entry is dequeued, and those of other owners go back to the tail.
                    // Entries of the given owner are dropped.
                    var newTaskq = oneTimeTasks.Dequeue();
                    if (newTaskq.Owner != owner)
                        oneTimeTasks.Enqueue(newTaskq);
                }
            }
        }

        /// <summary>
        /// Enqueue a repeating task.
        /// </summary>
        /// <param name="task"></param>
        /// <param name="owner"></param>
        public static void EnqueueTask(Action<UIApplication> task, ITaskOwner owner)
        {
            // Because this event can run in a different thread, we have to lock all methods
            // that can access it.
            lock (repeatTasks)
            {
                // The owner is stored with the task, but ITaskOwner callbacks are used only for
                // one-time tasks.
                repeatTasks.Enqueue(new IdleTask(task, owner, IdleTask.TaskType.Repeating));
            }
        }

        /// <summary>
        /// Dequeue a task.
        /// </summary>
        /// <param name="task"></param>
        public static void DequeueTask(Action<UIApplication> task)
        {
            lock (repeatTasks)
            {
                // Each pass takes the head of the queue. Entries whose delegate differs from task,
                // by delegate equality (same target and method), are put back at the tail, and a
                // matching entry is discarded.
                for (int i = 0; i < repeatTasks.Count; i++)
                {
                    IdleTask td = repeatTasks.Dequeue();
                    if (td.Action != task)
                        repeatTasks.Enqueue(td);
                }
            }
        }

        #endregion

        #region ConfigurationCaching
        /// <summary>
        /// Clear configurations - usually this method is invoked by an event listener
        /// which will trigger on revit document changes.
        /// </summary>
        public void ClearConfigurations()
        {
            // Resets all seven cached configurations to null. Each Get...Configuration method then
            // rebuilds its value lazily on its next call.
            this.roomAttributeConfiguration = null;
            this.standardroomAttributeConfiguration = null;
            this.spaceAttributeConfiguration = null;
            this.spaceStandardroomAttributeConfiguration = null;
            this.areaAttributeConfiguration = null;
            this.articleAttributeConfiguration = null;
            this.occurrenceAttributeConfiguration = null;
        }

        /// <summary>
        /// Gets the current room configuration - if none are set we take the latest used one.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public AttributeConfiguration GetCurrentRoomAttributeConfiguration(IRevitCommandData data)
        {
            // The configuration is built only on a cache miss. The result stays cached until
            // ClearConfigurations or a setter replaces it.
            if (this.roomAttributeConfiguration == null)
            {
                RoomAttributeConfigurationBuilder factory = new RoomAttributeConfigurationBuilder();
                // The attribute manager reads room attributes through the given command data, and
                // the builder validates configurations against it.
                var manager = RevitExternalRoomAttributeManager.Create(data);
                List<AttributeConfiguration> validConfigurations;
                if (!factory.TryGetAllValidConfigurations(manager, out validConfigurations))
                {
                    // The failure path shows a message and returns null without caching anything,
                    // so every later call tries the build again and callers must handle null.
                    MessageBox.Show("No valid room configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }
                // From the valid configurations the builder picks the last used one, or its
                // default, and that becomes the cached value.
                this.roomAttributeConfiguration = factory.GetLastedUsedOrDefaultConfiguration(validConfigurations);
            }

            // Returns the cached value, which may have been set directly by
            // SetCurrentRoomAttributeConfiguration rather than built here.
            return this.roomAttributeConfiguration;
        }

        /// <summary>
        /// Set the room configuration.
        /// </summary>
        /// <param name="configuration"></param>
        public void SetCurrentRoomAttributeConfiguration(AttributeConfiguration configuration)
        {
            // Replaces the cached value without any validation. Passing null makes the next Get
            // call rebuild it.
            this.roomAttributeConfiguration = configuration;
        }

        /// <summary>
        /// Gets the current room configuration - if none are set we take the latest used one.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public AttributeConfiguration GetCurrentStandardRoomAttributeConfiguration(IRevitCommandData data)
        {
            // Same lazy pattern as the room getter, using the standard-room builder with the room
            // attribute manager.
            if (this.standardroomAttributeConfiguration == null)
            {
                StandardRoomAttributeConfigurationBuilder factory = new StandardRoomAttributeConfigurationBuilder();
                var manager = RevitExternalRoomAttributeManager.Create(data);
                List<AttributeConfiguration> validConfigurations;
                if (!factory.TryGetAllValidConfigurations(manager, out validConfigurations))
                {
                    MessageBox.Show("No valid template configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }
                this.standardroomAttributeConfiguration = factory.GetLastedUsedOrDefaultConfiguration(validConfigurations);
            }

            return this.standardroomAttributeConfiguration;
        }

        /// <summary>
        /// Set the room configuration.
        /// </summary>
        /// <param name="configuration"></param>
        public void SetCurrentStandardRoomAttributeConfiguration(AttributeConfiguration configuration)
        {
            this.standardroomAttributeConfiguration = configuration;
        }

        /// <summary>
        /// Gets the current room configuration - if none are set we take the latest used one.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public AttributeConfiguration GetCurrentSpaceAttributeConfiguration(IRevitCommandData data)
        {
            // Same lazy pattern, with the space builder and the space attribute manager.
            if (this.spaceAttributeConfiguration == null)
            {
                SpaceAttributeConfigurationBuilder factory = new SpaceAttributeConfigurationBuilder();
                var manager = RevitExternalSpaceAttributeManager.Create(data);
                List<AttributeConfiguration> validConfigurations;
                if (!factory.TryGetAllValidConfigurations(manager, out validConfigurations))
                {
                    MessageBox.Show("No valid space configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }
                this.spaceAttributeConfiguration = factory.GetLastedUsedOrDefaultConfiguration(validConfigurations);
            }

            return this.spaceAttributeConfiguration;
        }

        /// <summary>
        /// Set space configuration
        /// </summary>
        /// <param name="configuration"></param>
        public void SetCurrentSpaceAttributeConfiguration(AttributeConfiguration configuration)
        {
            this.spaceAttributeConfiguration = configuration;
        }

        /// <summary>
        /// Gets the current space standard room configuration - if none are set we take the latest used one.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public AttributeConfiguration GetCurrentSpaceStandardRoomAttributeConfiguration(IRevitCommandData data)
        {
            // Uses the space attribute manager like the space getter, but a different builder, so
            // the two caches hold separate configurations.
            if (this.spaceStandardroomAttributeConfiguration == null)
            {
                SpaceStandardRoomAttributeConfigurationBuilder factory = new SpaceStandardRoomAttributeConfigurationBuilder();
                var manager = RevitExternalSpaceAttributeManager.Create(data);
                List<AttributeConfiguration> validConfigurations;
                if (!factory.TryGetAllValidConfigurations(manager, out validConfigurations))
                {
                    MessageBox.Show("No valid space standard room configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }
                this.spaceStandardroomAttributeConfiguration = factory.GetLastedUsedOrDefaultConfiguration(validConfigurations);
            }

            return this.spaceStandardroomAttributeConfiguration;
        }

        /// <summary>
        /// Set current space standard room configuration
        /// </summary>
        /// <param name="configuration"></param>
        public void SetCurrentSpaceStandardRoomAttributeConfiguration(AttributeConfiguration configuration)
        {
            this.spaceStandardroomAttributeConfiguration = configuration;
        }

        /// <summary>
        /// Get the current area attribute configuration
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public AttributeConfiguration GetCurrentAreaAttributeConfiguration(IRevitCommandData data)
        {
            // The area getter uses the room-level area builder and the area attribute manager.
            if (this.areaAttributeConfiguration == null)
            {
                AreaRoomLevelAttributeConfigurationBuilder factory = new AreaRoomLevelAttributeConfigurationBuilder();
                var manager = RevitExternalAreaAttributeManager.Create(data);
                List<AttributeConfiguration> validConfigurations;
                if (!factory.TryGetAllValidConfigurations(manager, out validConfigurations))
                {
                    MessageBox.Show("No valid area configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }
                this.areaAttributeConfiguration = factory.GetLastedUsedOrDefaultConfiguration(validConfigurations);
            }

            return this.areaAttributeConfiguration;
        }

        /// <summary>
        /// Set the current area attribute configuration
        /// </summary>
        /// <param name="configuration"></param>
        public void SetCurrentAreaAttributeConfiguration(AttributeConfiguration configuration)
        {
            this.areaAttributeConfiguration = configuration;
        }


        /// <summary>
        /// Get the current articel attribute configuration
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public AttributeConfiguration GetCurrentArticleAttributeConfiguration(IRevitCommandData data)
        {
            if (this.articleAttributeConfiguration == null)
            {
                ArticleAttributeConfigurationBuilder factory = new ArticleAttributeConfigurationBuilder();
                // The article manager is built directly from the command data rather than through
                // a static Create.
                var manager = new RevitExternalArticleAttributeManager(data);
               
                List<AttributeConfiguration> validConfigurations;
                if (!factory.TryGetAllValidConfigurations(manager, out validConfigurations))
                {
                    MessageBox.Show("No valid article configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }
                this.articleAttributeConfiguration = factory.GetLastedUsedOrDefaultConfiguration(validConfigurations);
            }

            return this.articleAttributeConfiguration;
        }

        /// <summary>
        /// Set the current articel attribute configuration
        /// </summary>
        /// <param name="configuration"></param>
        public void SetCurrentArticleAttributeConfiguration(AttributeConfiguration configuration)
        {
            this.articleAttributeConfiguration = configuration;
        }
        /// <summary>
        /// Get the current occurrence attribute configuration
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public AttributeConfiguration GetCurrentOccurrenceAttributeConfiguration(IRevitCommandData data)
        {
            if (this.occurrenceAttributeConfiguration == null)
            {
                // The occurrence builder is given CSProject.CurrentInstance, so this getter relies
                // on a logged-in project when it builds.
                OccurrenceConfigurationBuilder factory = new OccurrenceConfigurationBuilder(CSProject.CurrentInstance);
                var manager = new RevitExternalInstanceAttributeManager(data);

                List<AttributeConfiguration> validConfigurations;
                if (!factory.TryGetAllValidConfigurations(manager, out validConfigurations))
                {
                    MessageBox.Show("No valid room configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }
                this.occurrenceAttributeConfiguration = factory.GetLastedUsedOrDefaultConfiguration(validConfigurations);
            }

            return this.occurrenceAttributeConfiguration;
        }

        /// <summary>
        /// Set the current occurrence attribute configuration
        /// </summary>
        /// <param name="configuration"></param>
        public void SetCurrentOccurrenceAttributeConfiguration(AttributeConfiguration configuration)
        {
            this.occurrenceAttributeConfiguration = configuration;
        }

        #endregion

        /// <summary>
        /// Null until StartWcfService runs after the first successful login. It stays assigned
        /// after a failed Open, so later logins do not try to open it again.
        /// </summary>
        ServiceHost wcfServiceHost = null;

        private void StartWcfService()
        {
            //  Create WCFServiceHost
            if (wcfServiceHost == null)
            {
                // The host serves the single object returned by WcfService.GetInstance instead of
                // creating one per call. The base address is a named-pipe URI on the local
                // machine.
                wcfServiceHost = new ServiceHost(
                    WcfService.GetInstance(),
                    new Uri[] { new Uri("net.pipe://localhost/galteNix/Revit") });

                wcfServiceHost.AddServiceEndpoint(typeof(IDbToModelWcfProxy), new NetNamedPipeBinding(), "SelectingObjects");

                // A freshly constructed host is in the Created state. Open moves it to Opened and
                // starts listening.
                if (wcfServiceHost.State == CommunicationState.Created)
                {
                    // Open the ServiceHost to start listening for messages.
                    try
                    {
                        wcfServiceHost.Open();
                    }
                    catch (AddressAlreadyInUseException)
                    {
                        // We decided to not show this warning since many computers running Revit has two running instances
                        // simultainiously, and there's not much to do about it. The user will se the error of not being
                        // able to select a room in galteNix and conclude that these are running.
                    }
                }
            }
        }

        private void StopWcfService()
        {
            //  Close the ServiceHost.
            if (wcfServiceHost != null && wcfServiceHost.State != CommunicationState.Faulted)
            {
                // Close is skipped for a faulted host, and such a host stays assigned. A host that
                // was closed is nulled so a later login creates a new one.
                wcfServiceHost.Close();
                wcfServiceHost = null;
            }
        }

        private ImageSource GetImageStream(string imageFullPath)
        {
            // The argument is a manifest resource name, that is the default namespace plus folder
            // and file joined by dots. A misspelled name makes this return null, and the button is
            // shown without an image.
            Stream stream = GetType().Assembly.GetManifestResourceStream(imageFullPath);
            if (stream != null)
            {
                // Only the first frame of the PNG is used. The decoder reads from the resource
                // stream, which is not disposed here.
                PngBitmapDecoder decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                return decoder.Frames[0];
            }
            else
                return null;
        }
    }
}
