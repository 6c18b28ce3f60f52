/*
 * Bridges ArchiCAD's native add-on to galteNix through COM, opening WPF dialogs that configure,
 * link and synchronize ArchiCAD zones and objects with galteNix rooms and items. ArchiCAD must
 * first hand over native function pointers via RegisterCallbacks, because nearly every dialog
 * reads model data through getCommonZoneParamsCallbackPtr or callbackHandler. Each dialog method
 * runs its body inside a dispatcher that returns success plus an error message, checks that
 * CSProject.CurrentInstance is set, loads the last-used or default attribute configuration, and
 * passes it to a view model. A named-pipe WCF host receives requests from galteNix, and a queue of
 * idle commands is drained one item per ExecuteIdleCommand call through callbacks registered with
 * RegisterIdleCallbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ServiceModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Threading;

using Torvoza.MVVM;
using Torvoza.Wpf;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.View;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Views;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.View;

namespace Torvoza.Galtenix.ArchiCAD
{
	/// <summary>
	/// Handles calls to galteNix methods from ArchiCAD visual programming interface.
	/// </summary>
	[ComVisible(true)]
	public class GaltenixHandler : IGaltenixHandler, IConfigProvider
	{
		/// <summary>
		/// Native pointer given to every AcExternalRoomAttributeManager created here; it stays
		/// IntPtr.Zero until RegisterCallbacks runs.
		/// </summary>
		IntPtr getCommonZoneParamsCallbackPtr;
		/// <summary>
		/// Wraps the remaining native callbacks and serves both as a parameter reader and, through
		/// a cast, as the model item provider; it is null until RegisterCallbacks runs, so dialog
		/// methods called earlier fail inside their dispatcher.
		/// </summary>
		ACCallbackHandler callbackHandler;
		/// <summary>
		/// Created lazily by StartWcfService and set back to null by StopWcfService, so the next
		/// start builds a fresh host.
		/// </summary>
		ServiceHost wcfServiceHost;

		/// <summary>
		/// Maps each idle command to its native function pointer; Dictionary.Add throws on a
		/// duplicate key, so each command can be registered only once per handler instance.
		/// </summary>
		readonly Dictionary<IdleCommand, IntPtr> callbackReferences = new Dictionary<IdleCommand, IntPtr>();
		/// <summary>
		/// FIFO of pending idle commands: the command id, the pointer passed to its callback, and
		/// an action that receives that same pointer after the callback returns.
		/// </summary>
		readonly Queue<Tuple<IdleCommand, IntPtr, Action<IntPtr>>> commandQueue = new Queue<Tuple<IdleCommand, IntPtr, Action<IntPtr>>>();

		/// <summary>
		/// Used only after galteNix reports that it opened an RDS window, to bring galteNix's main
		/// window to the front.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SwitchToThisWindow")]
		public static extern void SwitchToThisWindow(IntPtr wndHdl, bool altTab);

		/// <summary>
		/// Runs once, on whichever thread first touches the type; the culture settings apply to
		/// that thread only, so formatting uses invariant rules (for example "1.5", never "1,5")
		/// there regardless of the OS locale.
		/// </summary>
		static GaltenixHandler()
		{
			DialogServiceBase.CommonDialogService = new DialogService();
			
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
		}

		#region RegisterCallback methods
		
		///<inheritdoc />
		public void RegisterCallbacks(IntPtr commonZoneParamsCallbackPtr,
									  IntPtr getObjectParametersCallbackPtr,
									  IntPtr getParamsCallbackPtr,
									  IntPtr setSingleParameterCallbackPtr,
									  IntPtr setParamsCallbackPtr,
									  IntPtr getZonesCallbackPtr,
									  IntPtr getObjectsInRoomCallbackPtr,
									  IntPtr getSelectedZoneLinkInfoPtr,
									  IntPtr getObjectsCallbackPtr,
									  IntPtr selectObjectsCallbackPtr)
		{
			// Kept outside callbackHandler because room attribute managers are built directly from
			// this pointer.
			getCommonZoneParamsCallbackPtr = commonZoneParamsCallbackPtr;

			// The constructor's argument order differs from this method's parameter order (the
			// zone link info pointer comes before the objects-in-room pointer), so match arguments
			// by name when editing.
			callbackHandler = new ACCallbackHandler(getObjectParametersCallbackPtr,
													getParamsCallbackPtr,
													setSingleParameterCallbackPtr,
													setParamsCallbackPtr,
													getZonesCallbackPtr,
													getSelectedZoneLinkInfoPtr,
													getObjectsInRoomCallbackPtr,
													getObjectsCallbackPtr,
			                                        selectObjectsCallbackPtr);
		}
		
		#endregion

		#region IGaltenixHandler methods

		///<inheritdoc />
		public bool OpenAttributeConfiguration(out string errMsg)
		{
			// If the user cancels or fails the login dialog, the body returns without opening
			// anything, and the dispatcher's result is returned unchanged.
			return DotNetDispatcher.ExecuteSafely(() =>
			{
			    if (!EnsureLoggedIn()) return;

				// The manager exposes zone parameters; AllConfigurations builds every stored room
				// configuration against those parameters for the editor.
				var manager = new AcExternalRoomAttributeManager(getCommonZoneParamsCallbackPtr);
				var builder = new RoomAttributeConfigurationBuilder(CSProject.CurrentInstance);

				var viewModel = new AttributeConfigurationEditViewModel(builder.AllConfigurations(manager),
				                                                        string.Empty,
				                                                        builder,
				                                                        manager,
				                                                        CSProject.CurrentInstance.RoomBuilder,
				                                                        "Room <-> Zone configuration",
				                                                        false,
				                                                        "ArchiCAD", true);
				var window = new AttributeConfigurationEditWindow();
				window.ShowDialog(viewModel, true);
			}, out errMsg);
		}

		///<inheritdoc />
		public bool OpenObjectConfiguration(string objGuid, out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() =>
			{
				if (!EnsureLoggedIn()) return;

				// The all-zero GUID string is turned into an empty string before it reaches the
				// native callback, so "no specific object" is always sent as empty; the same
				// mapping recurs in the other object-based methods.
				var manager = new AcExternalArticleAttributeManager(callbackHandler.GetObjectParameters(objGuid == Guid.Empty.ToString() ? string.Empty : objGuid)
				                                                                                   .Select(p => new ACExternalAttributeDefinition(p)));
				var builder = new ObjectAttributeConfigurationBuilder(CSProject.CurrentInstance);

				var viewModel = new AttributeConfigurationEditViewModel(builder.AllConfigurations(manager),
				                                                        string.Empty,
				                                                        builder,
				                                                        manager,
				                                                        CSProject.CurrentInstance.ArticleBuilder,
				                                                        "Item <-> Object configuration",
				                                                        false,
				                                                        "ArchiCAD",
				                                                        false);
				var window = new AttributeConfigurationEditWindow();
				window.ShowDialog(viewModel, true);
			}, out errMsg);
		}

		///<inheritdoc />
		public bool OpenOccurrenceConfiguration(string objGuid, out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() =>
			{
				if (!EnsureLoggedIn()) return;

				// Same parameter source as the object configuration, but wrapped in an instance
				// manager so the editor works on occurrence attributes.
				var manager = new AcExternalInstanceAttributeManager(callbackHandler.GetObjectParameters(objGuid == Guid.Empty.ToString() ? string.Empty : objGuid)
				                                                                                   .Select(p => new ACExternalAttributeDefinition(p)));
				var builder = new OccurrenceConfigurationBuilder(CSProject.CurrentInstance);

				var viewModel = new AttributeConfigurationEditViewModel(builder.AllConfigurations(manager),
				                                                        string.Empty,
				                                                        builder,
				                                                        manager,
				                                                        CSProject.CurrentInstance.RoomArticleOccurrenceBuilder,
				                                                        "Item Occurrence <-> Object configuration",
				                                                        false,
				                                                        "ArchiCAD", true);
				var window = new AttributeConfigurationEditWindow();
				window.ShowDialog(viewModel, true);
			}, out errMsg);
		}

		///<inheritdoc />
		public bool OpenLoginDialog(out bool isConnected, out string errMsg)
		{
			// Always shows the login dialog, even when a user is already logged in; isConnected
			// receives Login's result.
			return DotNetDispatcher<bool>.ExecuteSafely(Login, out isConnected, out errMsg);
		}

		///<inheritdoc />
		public bool EnsureLoggedIn(out bool isConnected, out string errMsg)
		{
			// Unlike OpenLoginDialog, the dialog opens only when no project is current.
			return DotNetDispatcher<bool>.ExecuteSafely(EnsureLoggedIn, out isConnected, out errMsg);
		}

		///<inheritdoc />
		public bool OpenLinkObjectsDialog(string objGuid, out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() =>
			{
				// Throws rather than prompting for login, unlike the configuration dialogs.
				if (CSProject.CurrentInstance == null)
				{
					throw new AddOnException("Please login to galteNix in order to be able to link selected object(s).");
				}
			
				// The ternary is written the other way round from the other methods but gives the
				// same mapping.
				AttributeConfiguration config = GetCurrentObjectConfiguration(objGuid != Guid.Empty.ToString() ? objGuid : string.Empty,
				                                                              out AcExternalArticleAttributeManager attributeManager);
				ConfigurationValidator.ThrowIfConfigNotValid(config);

				// Fetches only the selected objects, asking each about the configured key
				// parameter so IsKeyParamDefined can be checked; ToList materializes the result
				// because it is counted and enumerated several times below.
				var selectedObjects = ((IModelMethodsProvider<ACObjectItem>) callbackHandler).GetModelItems(GetObjectsOption.Selected, config.KeyAttributeDefinition.ExternalAttributeDefinition).ToList();

				if (selectedObjects.Count == 0)
				{
					throw new AddOnException("There are no objects selected.");
				}

				// All-or-nothing: a single non-editable object aborts the whole link operation.
				if (selectedObjects.Any(o => o.IsEditable == false))
				{
					throw new AddOnException(selectedObjects.Count == 1 ? "Selected object can not be linked/unlinked. Make sure that it is not reserved or protected from writing."
					                                                    : "Selected objects can not be linked/unlinked. Make sure that none of them are reserved or protected from writing.");
				}
				
				// Message pluralization, traced: one object gives "Selected object can not be
				// linked. The key parameter "X" is missing."; three objects give "Selected objects
				// ... is missing in some of them."
				if (selectedObjects.Any(o => o.IsKeyParamDefined == false))
				{
					throw new AddOnException($"Selected object{(selectedObjects.Count == 1 ? string.Empty : "s")} can not be linked. The key parameter \"{config.KeyAttributeDefinition.ExternalAttributeDefinition.Label}\" is missing{(selectedObjects.Count == 1 ? string.Empty : " in some of them")}.");
				}
				
				var dlg = new LinkArchiCADItemsWindow();

				// Once the checks above pass, every object has its key parameter defined.
				var viewModel = new LinkObjectsViewModel(selectedObjects.Where(o => o.IsKeyParamDefined),
				                                         false,
				                                         attributeManager,
				                                         callbackHandler);

				dlg.ShowModalDialog(viewModel);
			}, out errMsg);
		}

		///<inheritdoc />
		public bool OpenLinkRoomDialog(string guid, bool newRoom, out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() =>
			{
				if (CSProject.CurrentInstance == null)
				{
					throw new ApplicationException("Please login to galteNix in order to be able to link selected zone.");
				}

				AttributeConfiguration config = GetCurrentRoomConfiguration(out AcExternalRoomAttributeManager attributeManager);
				ConfigurationValidator.ThrowIfConfigNotValid(config);

				AcZoneItem zone;

				// A null, empty or all-zero GUID means "use the zone currently selected in
				// ArchiCAD"; any other value targets that specific zone.
				if (string.IsNullOrEmpty(guid) || guid == Guid.Empty.ToString())
				{
					AcZoneItem[] zones = callbackHandler.GetZones(GetZoneOption.Selected, config.ExternalAttributeKeyDefinition);

					// Exactly one selected zone is required: zero gives the "no zone" message, two
					// or more give the one-to-many message.
					if (zones.Count() != 1)
					{
						throw new AddOnException(!zones.Any() ? "There is no zone selected." : "There is more than one zone selected. Linking \"one-to-many\" is not allowed for zones.");
					}

					zone = zones.First();

					if (zone.IsEditable == false)
					{
						throw new AddOnException("Selected zone can not be linked/unlinked. Make sure that it is reserved and you can modify it.");
					}

					if (zone.IsKeyParamDefined == false)
					{
						throw new AddOnException(string.Format("Selected zone can not be linked/unlinked. The key parameter \"{0}\" is missing.",
						                                       config.ExternalAttributeKeyDefinition.Label));
					}
				}
				else
				{
					// An explicit GUID skips the editability and key-parameter checks; link info
					// is read by the key parameter's StringId.
					zone = new AcZoneItem(callbackHandler, callbackHandler.GetElementLinkInfo(guid, config.ExternalAttributeKeyDefinition.StringId));
				}

				var dlg = new LinkArchiCADItemsWindow();

				var viewModel = new LinkZoneViewModel(zone,
				                                      newRoom,
				                                      attributeManager,
				                                      callbackHandler);

				dlg.ShowModalDialog(viewModel);
			}, out errMsg);
		}

		///<inheritdoc />
		public bool OpenSyncZonesDialog(out string syncResult, out string errMsg)
		{
			// The string returned by the body becomes syncResult.
			return DotNetDispatcher<string>.ExecuteSafely(() =>
			{
				if (!EnsureLoggedIn())
				{
					throw new AddOnException("Please, login to galteNix if you want to perform synchronization.");
				}

				AttributeConfiguration config = GetCurrentRoomConfiguration(out AcExternalRoomAttributeManager attributeManager);
				ConfigurationValidator.ThrowIfConfigNotValid(config);

				var window = new SyncWindow();
				var viewModel = new SyncZonesViewModel(config, attributeManager, callbackHandler);
				
				window.ShowModalDialog(viewModel);
				
				// A null view-model result becomes an empty string, so the caller never receives
				// null from a finished dialog.
				return viewModel.Result ?? string.Empty;
			}, out syncResult, out errMsg);
		}

		///<inheritdoc />
		public bool OpenSyncObjectsDialog(string objGuid, out string syncResult, out string errMsg)
		{
			return DotNetDispatcher<string>.ExecuteSafely(() =>
			{
				if (!EnsureLoggedIn())
				{
					throw new AddOnException("Please, login to galteNix if you want to perform synchronization.");
				}

				// Any EquipmentRights value ordered above AccessRights.Read in the enum is
				// rejected before any configuration is loaded.
				if (CSProject.CurrentInstance.CurrentUser.EquipmentRights > AccessRights.Read)
				{
					throw new GaltenixException("You don't have a necessary permission to use this feature.");
				}

				AttributeConfiguration config = GetCurrentObjectConfiguration(objGuid == Guid.Empty.ToString() ? string.Empty : objGuid,
				                                                              out AcExternalArticleAttributeManager attributeManager);
				ConfigurationValidator.ThrowIfConfigNotValid(config);

				var window = new SyncWindow();
				var viewModel = new SyncObjectsViewModel(config, attributeManager, callbackHandler);
				
				window.ShowModalDialog(viewModel);

				return viewModel.Result ?? string.Empty;
			}, out syncResult, out errMsg);
		}

		///<inheritdoc />
		public bool OpenSyncInstancesDialog(string objGuid, out string syncResult, out string errMsg)
		{
			return DotNetDispatcher<string>.ExecuteSafely(() =>
			{
				if (!EnsureLoggedIn())
				{
					throw new AddOnException("Please, login to galteNix if you want to perform synchronization.");
				}

				if (CSProject.CurrentInstance.CurrentUser.EquipmentRights > AccessRights.Read)
				{
					throw new GaltenixException("You don't have enough permissions to use this feature.");
				}

				// Object parameters are fetched once and shared by the article and instance
				// managers, so the native callback is called once instead of twice.
				var roomAttributeManager  = new AcExternalRoomAttributeManager(getCommonZoneParamsCallbackPtr);
				var objectParameters = callbackHandler.GetObjectParameters(objGuid == Guid.Empty.ToString() ? string.Empty : objGuid)
				                                      .Select(p => new ACExternalAttributeDefinition(p)).ToList();
				var objectAttributeManager = new AcExternalArticleAttributeManager(objectParameters);
				var instanceAttributeManager = new AcExternalInstanceAttributeManager(objectParameters);
				
				var window = new SyncOccurrencesWindow();
				var viewModel = new SyncOccurrencesViewModel(roomAttributeManager, objectAttributeManager, instanceAttributeManager, callbackHandler);
				
				window.ShowModalDialog(viewModel);

				// The occurrence sync dialog gives no summary, so syncResult is always empty on
				// success.
				return string.Empty;
			}, out syncResult, out errMsg);
		}

		///<inheritdoc />
		public bool OpenModelEquipmentDialog(string objGuid, out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() =>
			{
				if (!EnsureLoggedIn())
				{
					throw new AddOnException("Login to galteNix is required");
				}

				if (CSProject.CurrentInstance.CurrentUser.EquipmentRights > AccessRights.Read)
				{
					throw new GaltenixException("You don't have a necessary permission to use this feature.");
				}

				// Room and object configurations are validated, while the instance configuration
				// below is passed on unchecked.
				AttributeConfiguration roomConfig = GetCurrentRoomConfiguration(out var roomAttributeManager);
				ConfigurationValidator.ThrowIfConfigNotValid(roomConfig);

				AttributeConfiguration objConfig = GetCurrentObjectConfiguration(objGuid == Guid.Empty.ToString() ? string.Empty : objGuid,
				                                                                 out var objectAttributeManager);
				ConfigurationValidator.ThrowIfConfigNotValid(objConfig);

				// Starts as null so GetCurrentInstanceConfiguration creates the manager through
				// its ref parameter.
				AcExternalInstanceAttributeManager instanceAttributeManager = null;
				AttributeConfiguration instanceConfig = GetCurrentInstanceConfiguration(objGuid == Guid.Empty.ToString() ? string.Empty : objGuid,
				                                                                        ref instanceAttributeManager);

				var editedEquipment = new ModelEquipmentListViewModel(roomAttributeManager, roomConfig,
				                                                      objectAttributeManager, objConfig,
				                                                      instanceAttributeManager, instanceConfig,
				                                                      callbackHandler);
				
				var window = new ModelEquipmentListView();
				
				window.ShowModalDialog(editedEquipment);
			}, out errMsg);
		}

		///<inheritdoc />
		public bool ShowLinkedZonesDialog(out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() =>
			{
				if (!EnsureLoggedIn())
				{
					throw new AddOnException("Please, connect to galteNix database to see linked zones.");
				}

				AttributeConfiguration config = GetCurrentRoomConfiguration(out AcExternalRoomAttributeManager attributeManager);
				ConfigurationValidator.ThrowIfConfigNotValid(config);

				// Reads every zone in the project, not just the selection, so the dialog can show
				// link status across the whole model.
				var zones = callbackHandler.GetZones(GetZoneOption.AllInProject, config.ExternalAttributeKeyDefinition);
				
				var manager = new ACSyncManager<AcZoneItem, Room>(config);
				
				var viewModel = new SyncFilterResultViewModelBase<AcZoneItem, Room>(manager, zones, CSProject.CurrentInstance.RoomBuilder,
				                                                                    new List<string> { "room_func_no", "arcitect_no", "full_name" },
				                                                                    new List<string> { "ROOM_NUMBER", "ROOM_NAME" },
				                                                                    attributeManager, "RoomToAcZone", null, false);
				
				var window = new SyncFilterResultWindow();
				
				window.ShowModalDialog(viewModel);
			}, out errMsg);
		}
		
		///<inheritdoc />
		public bool ShowLinkedObjectsDialog(string objGuid, out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() =>
			{
				if (!EnsureLoggedIn())
				{
					throw new AddOnException("Please, connect to galteNix database to see linked zones.");
				}

				if (CSProject.CurrentInstance.CurrentUser.EquipmentRights > AccessRights.Read)
				{
					throw new GaltenixException("You don't have a necessary permission to use this feature.");
				}

				AttributeConfiguration config = GetCurrentObjectConfiguration(objGuid == Guid.Empty.ToString() ? string.Empty : objGuid,
				                                                              out AcExternalArticleAttributeManager attributeManager);
				ConfigurationValidator.ThrowIfConfigNotValid(config);

				// All objects in the project are loaded, keyed by the configuration's external key
				// definition.
				var objects = ((IModelMethodsProvider<ACObjectItem>) callbackHandler).GetModelItems(GetObjectsOption.AllInProject, config.ExternalAttributeKeyDefinition);
				
				var manager = new ACSyncManager<ACObjectItem, Article>(config);
				
				var viewModel = new SyncFilterResultViewModelBase<ACObjectItem, Article>(manager, objects, CSProject.CurrentInstance.ArticleBuilder,
				                                                                         new List<string> { "article_id", "name", "article_func_no" },
				                                                                         new List<string> { "__LIBPART_NAME__", "__OBJECT_INFO__" },
				                                                                         attributeManager, "EquipmentToAcObject", null, true);
				var window = new SyncFilterResultWindow();
				
				window.ShowModalDialog(viewModel);
			}, out errMsg);
		}
		
		///<inheritdoc />
		public bool TryGetLinkedRoomInfo(string zoneGuid, out bool isLinked, out LinkedRoomInfo roomInfo, out string errMsg)
		{
			// The dispatcher fills isLinked and roomInfo from the returned ResultContainer; a
			// container built with only false leaves the info unset.
			return DotNetDispatcher<bool, LinkedRoomInfo>.ExecuteSafely(() =>
			{
				if (CSProject.CurrentInstance == null)
				{
					throw new AddOnException("Please login to galteNix to see if selected zone is linked.");
				}

				// Validated by hand instead of through ConfigurationValidator, so a missing key
				// attribute gets a message that names this check.
				AttributeConfiguration config = GetCurrentRoomConfiguration();

				if (config.KeyAttributeDefinition == null ||
				    config.KeyAttributeDefinition.GaltenixAttributeDefinition == null ||
				    config.KeyAttributeDefinition.ExternalAttributeDefinition == null)
				{
					throw new AddOnException("There is no valid key attribute in current Zone <-> Room configuration.");
				}

				string keyParamName = config.KeyAttributeDefinition.ExternalAttributeDefinition.StringId;
				
				// The key parameter is looked up by its StringId, as OpenLinkRoomDialog does.
				AcElementInfo elementInfo = callbackHandler.GetElementLinkInfo(zoneGuid, keyParamName);

				// A zone without the key parameter is an error, whereas a present but empty key
				// value just means "not linked".
				if (elementInfo.IsKeyParamDefined == false)
				{
					throw new AddOnException("A key parameter is not defined in the selected zone.");
				}

				// An empty key value returns not-linked without any database lookup.
				if (string.IsNullOrEmpty(elementInfo.KeyParamValue))
				{
					return new DotNetDispatcher<bool, LinkedRoomInfo>.ResultContainer(false);
				}

				var syncManager = new ACSyncManager<AcZoneItem, Room>(config);
				Room room = syncManager.GetLinkedItem(new AcZoneItem(callbackHandler, elementInfo),
				                                      CSProject.CurrentInstance.RoomBuilder);

				// Only a room found through the key value counts as linked; its id, name, number
				// and geographical number are returned.
				return room != null ? new DotNetDispatcher<bool, LinkedRoomInfo>.ResultContainer(true, new LinkedRoomInfo(room.Id, room.Name, room.Number, room.GeographicalRoomNo))
				                    : new DotNetDispatcher<bool, LinkedRoomInfo>.ResultContainer(false);
			}, out isLinked, out roomInfo, out errMsg);
		}

		///<inheritdoc />
		public bool TryGetLinkedArticleInfo(string[] objGuids, int objCount, string defaultObjGuid, out bool isLinked, out LinkedObjectInfo articleInfo, out string errMsg)
		{
			return DotNetDispatcher<bool, LinkedObjectInfo>.ExecuteSafely(() =>
			{
				// objCount is used for this guard and for message wording, while the loop below
				// walks objGuids itself.
				if (objCount < 1)
				{
					throw new ApplicationException("There should be at least one object selected when trying to get link information from galteNix.");
				}

				if (CSProject.CurrentInstance == null)
				{
					throw new AddOnException("Please login to galteNix to see if selected objects are linked.");
				}

				// defaultObjGuid is passed through as-is; GetCurrentObjectConfiguration maps the
				// all-zero GUID itself.
				AttributeConfiguration config = GetCurrentObjectConfiguration(defaultObjGuid,
					                                                          out AcExternalArticleAttributeManager attributeManager);

				if (config.KeyAttributeDefinition == null ||
				    config.KeyAttributeDefinition.GaltenixAttributeDefinition == null ||
				    config.KeyAttributeDefinition.ExternalAttributeDefinition == null)
				{
					throw new AddOnException("There is no valid key attribute in current Object <-> Item configuration.");
				}

				string keyParamName = config.KeyAttributeDefinition.ExternalAttributeDefinition.StringId;
				// Holds the first element found with a non-null key value; until then its
				// KeyParamValue reads as null.
				AcElementInfo aggregatedObject = default(AcElementInfo);

				foreach (string guid in objGuids)
				{
					AcElementInfo elementInfo = callbackHandler.GetElementLinkInfo(guid, keyParamName);

					if (elementInfo.IsKeyParamDefined == false)
					{
						throw new AddOnException($"The key parameter \"{config.KeyAttributeDefinition.ExternalAttributeDefinition.Label}\" is missing in " +
						                         $"{(objCount == 1 ? "selected object" : "selected objects (at least one of them)")}.");
					}

					// Trace: key values "X", "X", "Y" store the first element, accept the second
					// and throw at the third; if the first is null, the next non-null value
					// becomes the reference.
					if (aggregatedObject.KeyParamValue != null)
					{
						if (elementInfo.KeyParamValue != aggregatedObject.KeyParamValue)
						{
							throw new AddOnException("Selected objects have different values in the key parameter.");
						}
					}
					else
					{
						aggregatedObject = elementInfo;
					}
				}

				// Unlike the zone lookup, a whitespace-only key value also counts as not linked.
				if (string.IsNullOrWhiteSpace(aggregatedObject.KeyParamValue))
				{
					return new DotNetDispatcher<bool, LinkedObjectInfo>.ResultContainer(false);
				}

				var syncManager = new ACSyncManager<ACObjectItem, Article>(config);
				// The article is looked up through the shared key value of the aggregated element,
				// so every selected object maps to the same item.
				Article article = syncManager.GetLinkedItem(new ACObjectItem(callbackHandler, aggregatedObject),
				                                            CSProject.CurrentInstance.ArticleBuilder);

				return article != null ? new DotNetDispatcher<bool, LinkedObjectInfo>.ResultContainer(true, new LinkedObjectInfo(article.Id, article.Name, article.Number))
				                       : new DotNetDispatcher<bool, LinkedObjectInfo>.ResultContainer(false);
			}, out isLinked, out articleInfo, out errMsg);
		}

		/// <inheritdoc />
		public bool TryGetObjectConfigName(out string configName)
		{
			// Any exception, including a missing login or unregistered callbacks, is swallowed and
			// reported as false with an empty name.
			try
			{
				configName = GetCurrentObjectConfiguration(string.Empty, out var _).Name;
				return true;
			}
			catch (Exception)
			{
				configName = string.Empty;
				return false;
			}
		}

		/// <inheritdoc />
		public bool TryGetRoomConfigName(out string configName)
		{
			try
			{
				// Same error handling as TryGetObjectConfigName, with the room configuration.
				AttributeConfiguration config = GetCurrentRoomConfiguration();
				configName = config.Name;
				return true;
			}
			catch (Exception)
			{
				configName = string.Empty;
				return false;
			}
		}

		/// <inheritdoc />
		public bool TryOpenRDSForSelectedZone(int roomId, out string errMsg)
		{
			return DotNetDispatcher.ExecuteSafely(() =>
			{
				// Checks run in order: a current project, room read rights, then that the room
				// exists, before galteNix is contacted over the pipe.
				if (CSProject.CurrentInstance == null)
				{
					throw new ApplicationException("Connection to a database should be etablished before trying to see RDS in galteNix from ArchiCAD.");
				}

				if (CSProject.CurrentInstance.CurrentUser.RoomRights > AccessRights.Read)
				{
					throw new GaltenixException("You don't have a necessary permission to see room information.");
				}

				// Looks rooms up by id equal to roomId, loading the attributes of the current room
				// configuration; anything other than exactly one match is treated as unlinked.
				var spatialItems = CSProject.CurrentInstance.RoomBuilder.GetItemsByCondition("id", "=", roomId, GetCurrentRoomConfiguration().AllGaltenixAttributes);

				if (spatialItems.Count != 1)
				{
					throw new ApplicationException("Selected zone is not linked. Make sure that selected zone is linked before trying to open RDS.");
				}

				// Client channel to the pipe endpoint hosted by the running galteNix application,
				// separate from the host this class opens in StartWcfService.
				var channelFactory = new ChannelFactory<Galtenix.WCF.IModelToDbWcfProxy>(new NetNamedPipeBinding(), new EndpointAddress("net.pipe://localhost/galteNix/BaseClient/RoomWindowManager"));
				
				var channel = channelFactory.CreateChannel();

				bool isOpened;
				string utcErrorDescription;
				int galteNixProcessId;

				try
				{
					// galteNix answers with success, its process id and an error text; the factory
					// is closed only after a call that returns normally.
					isOpened = channel.TryOpenRDSByRoomId(roomId, out galteNixProcessId, out utcErrorDescription);
					channelFactory.Close();
				}
				catch (EndpointNotFoundException)
				{
					throw new AddOnException("galteNix application is not open");
				}
				catch (TimeoutException)
				{
					throw new AddOnException("galteNix is not responding. Try to restart it.");
				}
				catch (FaultException)
				{
					throw new AddOnException("galteNix is not responding. Try to restart it.");
				}
				catch (CommunicationException)
				{
					throw new AddOnException("galteNix is not responding. Try to restart it.");
				}

				if (isOpened)
				{
					// Uses the process id reported by galteNix to find its main window and bring
					// it to the front.
					SwitchToThisWindow(Process.GetProcessById(galteNixProcessId).MainWindowHandle, true);
				}
				else
				{
					// galteNix's own error description is rethrown so the dispatcher can report
					// it.
					throw new GaltenixException(utcErrorDescription);
				}
			}, out errMsg);
		}
		
		#endregion

		#region WCF methods

		/// <inheritdoc />
		public void StartWcfService()
		{
			// The host is built once; the service instance receives this handler, and the endpoint
			// address is relative to the host's base pipe address.
			if (wcfServiceHost == null)
			{
				//Do not create the service instance in a new thread or use asynchronous methods!!!
				//An long-running idle executon may happen.
				wcfServiceHost = new ServiceHost(WcfService.GetInstance(this), new Uri("net.pipe://localhost/galteNix/ArchiCAD"));
				wcfServiceHost.AddServiceEndpoint(typeof(Galtenix.WCF.IDbToModelWcfProxy), new NetNamedPipeBinding(), "SelectingObjects");
			}

			// Pending idle commands are dropped on every start, even when the host already exists.
			commandQueue.Clear();
			
			// Only a host still in the Created state is opened; if another listener already owns
			// the address, the exception is ignored and the host stays unopened.
			if (wcfServiceHost.State == CommunicationState.Created)
			{
				try
				{
					wcfServiceHost.Open();
				}
				catch (AddressAlreadyInUseException)
				{
				}
			}
		}

		/// <inheritdoc />
		public void StopWcfService()
		{
			// A faulted host is neither closed nor cleared, so a later StartWcfService reuses it
			// and, since it is not in the Created state, does not open it.
			if (wcfServiceHost != null && wcfServiceHost.State != CommunicationState.Faulted)
			{
				wcfServiceHost.Close();
				wcfServiceHost = null;
			}
		}

		/// <inheritdoc />
		public void RegisterIdleCallbacks(IntPtr selectZoneCallbackPtr)
		{
			// Must run before any SelectZone command is executed; otherwise ExecuteIdleCommand
			// reports an uninitialized callback.
			callbackReferences.Add(IdleCommand.SelectZone, selectZoneCallbackPtr);
		}

		/// <inheritdoc />
		public void EnqueueIdleCommand(IdleCommand commandId, IntPtr param, Action<IntPtr> cleaningAction)
		{
			// Commands are not deduplicated; each enqueued entry runs once, in order.
			commandQueue.Enqueue(new Tuple<IdleCommand, IntPtr, Action<IntPtr>>(commandId, param, cleaningAction));
		}

		/// <inheritdoc />
		public bool ExecuteIdleCommand(out bool toBeExecuted, out string errMsg)
		{
			// Runs at most one queued command per call; toBeExecuted lets the caller tell "queue
			// empty" from "command failed".
			if (commandQueue.Count > 0)
			{
				toBeExecuted = true;
				bool isSuccessful = DotNetDispatcher.ExecuteSafely(() =>
				{
					// Dequeued inside the dispatcher, so the command is removed even if its
					// callback is missing or fails.
					Tuple<IdleCommand, IntPtr, Action<IntPtr>> cmdInfo = commandQueue.Dequeue();
					if (!callbackReferences.ContainsKey(cmdInfo.Item1))
					{
						throw new ApplicationException(string.Format("Callback function \"{0}\" has not been initialized before calling.",
						                                             Enum.GetName(typeof(IdleCommand), cmdInfo.Item1)));
					}

					AddOnDispatcher<bool>.InvokeCallbackSafely(errDesc =>
					{
						// Turns the stored native pointer into a managed delegate and calls it
						// with the queued parameter and the error buffer supplied by the
						// dispatcher.
						var del = (GenericCallbackDelegate) Marshal.GetDelegateForFunctionPointer(callbackReferences[cmdInfo.Item1], typeof(GenericCallbackDelegate));
						bool successfull = del(cmdInfo.Item2, errDesc);

						// The cleaning action runs after the callback regardless of its result,
						// but not if the delegate throws.
						cmdInfo.Item3(cmdInfo.Item2);

						return new AddOnDispatcher<bool>.ResultContainer(successfull, successfull);
					});

				}, out errMsg);
				// Trace: with three queued commands, a failing first command drops the other two
				// and returns false.
				if (!isSuccessful) commandQueue.Clear();
				return isSuccessful;
			}

			// An empty queue returns false with an empty message; toBeExecuted is false, so the
			// caller does not treat this as an error.
			toBeExecuted = false;
			errMsg = string.Empty;
			return false;
		}

		#endregion

		#region API methods

		/// <inheritdoc />
		public AttributeConfiguration GetCurrentRoomConfiguration()
		{
			// Same lookup as the private overload, discarding the attribute manager.
			var manager = new AcExternalRoomAttributeManager(getCommonZoneParamsCallbackPtr);
			var builder = new RoomAttributeConfigurationBuilder(CSProject.CurrentInstance);

			// Builds every room configuration against the current zone parameters, then picks the
			// last-used one or the default.
			return builder.GetLastedUsedOrDefaultConfiguration(builder.AllConfigurations(manager));
		}
		
		#endregion

		#region Helper methods

		/// <summary>
		/// Displays a modal window to the user for logging in to galteNix and creating a new <see cref="CSProject"/> instance.
		/// </summary>
		static bool Login()
		{
			// Shows the modal login dialog; the string passed identifies this add-on to the view
			// model.
			var loginViewModel = new LoginViewModel("ArchiCADAddOn");
			var loginWindow = new LoginWindow();
			loginWindow.ShowModalDialog(loginViewModel);

			CSProject newProject = loginViewModel.GetSelectedProject();
			// A cancelled dialog yields no project, so the current instance is left unchanged.
			if (newProject == null)
			{
				return false;
			}

			// A user with no room rights is rejected even after a successful login, and the
			// previous project stays current.
			if (newProject.User.RoomRights == AccessRights.No)
			{
				MessageBox.Show("You need at least read permission for rooms in order to use the galteNix ArchiCAD addon", "Unable to login",
				                MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return false;
			}

			// The only place in this class that sets the current project.
			CSProject.CurrentInstance = newProject;
			return true;
		}

		/// <summary>
		/// Gets a room &lt;-&gt; zone configuration used for the last synchronization in ArchiCAD.
		/// </summary>
		AttributeConfiguration GetCurrentRoomConfiguration(out AcExternalRoomAttributeManager attributeManager)
		{
			// A new manager is created on every call; nothing is cached in fields.
			attributeManager = new AcExternalRoomAttributeManager(getCommonZoneParamsCallbackPtr);
			var builder = new RoomAttributeConfigurationBuilder(CSProject.CurrentInstance);

			return builder.GetLastedUsedOrDefaultConfiguration(builder.AllConfigurations(attributeManager));
		}

		/// <summary>
		/// Gets a object &lt;-&gt; item configuration used for the last synchronization in ArchiCAD.
		/// </summary>
		AttributeConfiguration GetCurrentObjectConfiguration(string objGuid, out AcExternalArticleAttributeManager attributeManager)
		{
			// Parameters are read through callbackHandler, so this fails if RegisterCallbacks has
			// not been called.
			attributeManager = new AcExternalArticleAttributeManager(callbackHandler.GetObjectParameters(objGuid == Guid.Empty.ToString() ? string.Empty : objGuid)
			                                                                                   .Select(p => new ACExternalAttributeDefinition(p)));
			var builder = new ObjectAttributeConfigurationBuilder(CSProject.CurrentInstance);

			return builder.GetLastedUsedOrDefaultConfiguration(builder.AllConfigurations(attributeManager));
		}

		/// <summary>
		/// Resets a <paramref name="attributeManager"/> if it is specified. Otherwise creates the manager and gets
		/// a instance &lt;-&gt; occurrence configuration used for the last synchronization in ArchiCAD.
		/// </summary>
		AttributeConfiguration GetCurrentInstanceConfiguration(string objGuid, ref AcExternalInstanceAttributeManager attributeManager)
		{
			// An existing manager passed by the caller is reused; a new one is built only when it
			// is null.
			if (attributeManager == null)
			{
				attributeManager = new AcExternalInstanceAttributeManager(callbackHandler.GetObjectParameters(objGuid == Guid.Empty.ToString() ? string.Empty : objGuid)
				                                                                                      .Select(p => new ACExternalAttributeDefinition(p)));
			}

			var builder = new OccurrenceConfigurationBuilder(CSProject.CurrentInstance);

			return builder.GetLastedUsedOrDefaultConfiguration(builder.AllConfigurations(attributeManager));
		}
		
		/// <summary>
		/// Checks if there is a logged in user. Opens a login dialog if there is no <c>CSProject.CurrentInstance</c> instance.
		/// </summary>
		/// <returns>
		/// <c>True</c>, if there is a currently logged in user. <c>False</c> if there is no current user and the login dialog could not be finished succesfully.
		/// </returns>
		bool EnsureLoggedIn()
		{
			// Short-circuits: Login runs only when no project is current.
			return CSProject.CurrentInstance != null || Login();
		}

		#endregion
	}
}
