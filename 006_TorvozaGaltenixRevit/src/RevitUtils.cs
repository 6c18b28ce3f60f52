using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Torvoza.Galtenix.Revit
{
	using View = Autodesk.Revit.DB.View;
	using Room = Autodesk.Revit.DB.Architecture.Room;
	public static partial class RevitUtils
	{
		/// <summary>
		/// Returns the phase shown in the active view, read from its VIEW_PHASE parameter. Returns
		/// null when there is no active view, when the view has no such parameter, or when the id
		/// does not resolve to a Phase.
		/// </summary>
		public static Phase GetCurrentPhase(Document doc)
		{
			var activeView = doc.ActiveView;
			if (activeView == null)
				return null;
			var pCurrPhase = activeView.get_Parameter(BuiltInParameter.VIEW_PHASE);
			if (pCurrPhase == null)
				return null;
			var phase = doc.GetElement(pCurrPhase.AsElementId()) as Phase;
			return phase;
		}

		/// <summary>
		/// Snapshot of a view's id and name, plus whether it may be exported. CanBeExported is true
		/// only for views that can be printed and are not templates, so a printable floor plan
		/// gives true and any view template gives false.
		/// </summary>
		internal class ViewInfo
		{
			public static ViewInfo Create(View view)
			{
				return new ViewInfo(view.Id, view.Name, view.CanBePrinted, view.IsTemplate);
			}
			public ViewInfo(ElementId viewId, string viewName, bool canBePrinted, bool isTemplate)
			{
				ViewId = viewId;
				ViewName = viewName;
				CanBeExported = canBePrinted && !isTemplate;
			}

			public ElementId ViewId { get; private set; }
			public string ViewName { get; private set; }
			public bool CanBeExported { get; }
		}

		/// <summary>
		/// Lists every view in the document, templates included, as ViewInfo. Filtering for export
		/// is left to CanBeExported.
		/// </summary>
		internal static List<ViewInfo> GetViewInfos(Document doc)
		{
			var views = new FilteredElementCollector(doc).OfClass(typeof(View)).ToElements().OfType<View>();

			return views.Select(view => ViewInfo.Create(view)).ToList();
		}

		/// <summary>
		/// Same as the overload above but keeps only views whose ViewType is in onlyTypes.
		/// onlyTypes is searched once per view, and an empty set gives an empty list.
		/// </summary>
		internal static List<ViewInfo> GetViewInfos(Document doc, IEnumerable<ViewType> onlyTypes)
		{
			var views = new FilteredElementCollector(doc).OfClass(typeof(View)).ToElements().OfType<View>();

			return views.Where(v => onlyTypes.Contains(v.ViewType)).Select(view => ViewInfo.Create(view)).ToList();
		}

		/// <summary>
		/// Creates an isometric 3D view from the first 3D view family type found and sets its
		/// detail level to Fine. Creating the view modifies the document, so it must run inside an
		/// open transaction. Returns null when no 3D view family type exists, or when creation or
		/// parameter setting throws either of the two caught Revit exceptions.
		/// </summary>
		internal static View Generate3DView(Document doc)
		{
			try
			{
				var col = new FilteredElementCollector(doc);
				var viewFamilyType =
					col.OfClass(typeof(ViewFamilyType)).OfType<ViewFamilyType>().FirstOrDefault(x => x.ViewFamily == ViewFamily.ThreeDimensional);

				var threeDview = viewFamilyType != null ? View3D.CreateIsometric(doc, viewFamilyType.Id) : null;
				if (threeDview != null)
				{
					var param = threeDview.get_Parameter(BuiltInParameter.VIEW_DETAIL_LEVEL); // Get the "Detail Level" parameter.
					param.Set((int)ViewDetailLevel.Fine);
					return threeDview;
				}
			}
			catch (Autodesk.Revit.Exceptions.ArgumentException /*e*/) // no events yet
			{
			}
			catch (Autodesk.Revit.Exceptions.InvalidOperationException /*e*/)
			{
			}
			return null;
		}

		/// <summary>
		/// Name and parameter type of a shared parameter to look up or create. The name is the key
		/// for every lookup in the shared parameter file and in the document bindings.
		/// </summary>
		public struct SharedParameterInfo
		{
			public string name;
			public ParameterType type;
		}

		/// <summary>
		/// Searches every group in order and returns the first definition whose name matches
		/// exactly (case-sensitive), or null. If two groups hold the same name, the earlier group
		/// wins.
		/// </summary>
		private static Autodesk.Revit.DB.Definition GetSharedParameterDefinitionFromGroup(IEnumerable<DefinitionGroup> defGroups, string name)
		{
			return defGroups.SelectMany(definitionGroup => definitionGroup.Definitions.Where(def => def.Name == name)).FirstOrDefault();
		}

		/// <summary>
		/// Opens the shared parameter file that the Revit application points at and returns its
		/// groups. It never returns null: every failure becomes a GaltenixException.
		/// </summary>
		private static DefinitionGroups OpenSharedParameterDefinitionGroups(Autodesk.Revit.ApplicationServices.Application app)
		{
			// When no file is configured, a file in the user's application data folder is used,
			// created empty if missing, and set as the application's shared parameter file. This
			// changes the setting for the application, not just for this document.
			if (string.IsNullOrEmpty(app.SharedParametersFilename))
			{
				var appdata = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
				var filename = appdata + "\\RoomScheduleSharedParameters.txt";
				if (!File.Exists(filename))
				{
					File.Create(filename).Close();
				}
				app.SharedParametersFilename = filename;
			}
			DefinitionFile defFile;
			try
			{
				// Any exception while opening is turned into a GaltenixException with guidance for
				// the user, so callers only have to handle that one type.
				defFile = app.OpenSharedParameterFile();
			}
			catch (System.Exception /*e*/)
			{
				throw new GaltenixException(
					string.Format(
						"Failed to create shared parameter. \r\n    This could occur if you don't have access to the shared parameter file or the shared parameter file does not exist. \r\n    Ask your system administrator to create the shared parameters by doing this synchronization, give you write access or switch to another file yourself."));
			}
			// A null file gets its own message, separate from an exception thrown while opening.
			if (defFile == null)
				throw new GaltenixException(
					string.Format(
						"Failed to open shared parameter file. \r\n    Please make sure the shared parameter file exists or create a new. \r\n    (Manage->Shared Parameters from Revit menu)"));
			// A new empty file has no groups, so a "galtenix" group is created to keep later group
			// lookups valid.
			if (defFile.Groups.IsEmpty)
				defFile.Groups.Create("galtenix");
			return defFile.Groups;
		}

		/// <summary>
		/// Definitions are created in the "galtenix" group only after the user confirms. Cancel
		/// throws, so callers stop before anything is bound. The file is reopened for each
		/// definition so the group list stays current.
		/// </summary>
		private static void EnsureSharedParametersIsCreated(IEnumerable<SharedParameterInfo> elements, Document doc)
		{
			try
			{
				// Groups are read once here only to decide which names are missing. A name counts
				// as present if it exists in any group, not just in galtenix.
				var defGroups = OpenSharedParameterDefinitionGroups(doc.Application);

				var newdef = new List<SharedParameterInfo>();
				foreach (var element in elements)
				{
					var name = element.name;
					var def = GetSharedParameterDefinitionFromGroup(defGroups, name);
					if (def != null)
						continue;
					newdef.Add(element);
				}

				// Nothing is shown or written when every name already exists, so repeated calls
				// with the same names stay silent.
				if (newdef.Count > 0)
				{
					var dialog = new TaskDialog("Creating shared paramters")
								 {
									 MainInstruction = "To complete this operation we need to create some new shared parameters.",
									 ExpandedContent = string.Join("\n", newdef.Select(e => e.name).ToArray()),
									 CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel
								 };
					dialog.MainContent += "If you want to control the Global ID on these parameters, abort this operation and create the parameters yourself.\n";
					dialog.MainContent += "Parameters that will be created in the galtenix shared parameters group:";

					// The dialog lists the missing names in its expanded content. Only Cancel
					// aborts, by throwing; any other result goes on to create the definitions.
					var res = dialog.Show();
					if (res == TaskDialogResult.Cancel)
						throw new GaltenixException("Operation was aborted");
					foreach (var info in newdef)
					{
						defGroups = OpenSharedParameterDefinitionGroups(doc.Application);
						// If the galtenix group is absent from the reopened file, it is created
						// again before the definition is added.
						var defGroup = defGroups.FirstOrDefault(g => g.Name == "galtenix") ?? defGroups.Create("galtenix");
						// The third argument makes the new definition visible in the user
						// interface.
						var def = defGroup.Definitions.Create(info.name, info.type, true);
						if (def == null)
							throw new GaltenixException(
								string.Format(
									"Failed to create the shared parameter: \"{0}\" of type \"{1}\". Please create the parameter manually and then add it to the current galteNix configuration.",
									info.name,
									info.type));
					}
				}
			}
			catch (Autodesk.Revit.Exceptions.InvalidOperationException)
			{
				// Revit's InvalidOperationException here gets the same user message as a failure
				// to open the file.
				throw new GaltenixException(
					string.Format(
						"Failed to create shared parameter. This could occur if you don't have access to the shared parameter file or the shared parameter file does not exist. Ask your system administrator to create the shared parameters by doing this synchronization, give you write access or switch to another file yourself."));
			}
		}

		/// <summary>
		/// Only names not already bound as instance parameters to this category are created in the
		/// file and bound. The returned list covers just those names, so a parameter already bound
		/// to the category is not in the result. Example: for names A and B where A is already
		/// bound, only B is created if needed, then bound and returned.
		/// </summary>
		internal static IEnumerable<RevitExternalAttributeDefinition> CreateInstanceSharedParameters(IEnumerable<SharedParameterInfo> elements, Category category, Document doc)
		{
			var existingparameters = GetInstanceParameterDefinitions(new[] { category }, doc);
			var missingElements = elements.Where(p => existingparameters.All(e => e.Name != p.name)).ToArray();

			EnsureSharedParametersIsCreated(missingElements, doc);
			return BindInstanceSharedParameters(missingElements, category, doc);
		}

		/// <summary>
		/// Binds each named shared parameter to the category as an instance parameter and returns
		/// an editable attribute definition for each, in input order. Each definition must already
		/// exist in the shared parameter file, which is reopened for every name. Binding changes
		/// the document, so an open transaction is needed.
		/// </summary>
		internal static IEnumerable<RevitExternalAttributeDefinition> BindInstanceSharedParameters(IEnumerable<SharedParameterInfo> elements, Category category, Document doc)
		{
			var res = new List<RevitExternalAttributeDefinition>();
			foreach (var element in elements)
			{
				var defGroups = OpenSharedParameterDefinitionGroups(doc.Application);

				var name = element.name;

				var definition = GetSharedParameterDefinitionFromGroup(defGroups, name);

				var idMap = doc.ParameterBindings;
				// The cast to ElementBinding accepts both instance and type bindings. An existing
				// type binding for this definition therefore has the category added to it rather
				// than being replaced.
				var existingBinding = idMap[definition] as ElementBinding;

				if (existingBinding == null)
				{
					// create a category set
					var categories = doc.Application.Create.NewCategorySet();
					// add the model category
					categories.Insert(category);
					// create an instance binding for the new categories
					var instanceBinding = doc.Application.Create.NewInstanceBinding(categories);
					// bind the new shared parameter using the instance binding and the new catgories
					doc.ParameterBindings.Insert(definition, instanceBinding);
				}
				else
				{
					// The category is added to the existing binding's set and ReInsert writes the
					// binding back. Nothing changes when the category is already in the set.
					var cset = existingBinding.Categories;
					if (!cset.Contains(category))
					{
						cset.Insert(category);
						doc.ParameterBindings.ReInsert(definition, existingBinding);
					}
				}

				var extdef = new RevitExternalAttributeDefinition(definition) { IsReadOnly = false };
				res.Add(extdef);
			}
			return res;
		}

		/// <summary>
		/// Resolves a Revit parameter definition for configuration elements and, when category is
		/// given, binds each one to that category as a type parameter. First, elements with no
		/// external definition whose name is not already a bound type parameter are created in the
		/// shared parameter file. Each element is then resolved, and one that had no definition
		/// gets a new editable RevitExternalAttributeDefinition.
		/// </summary>
		public static void CreateTypeSharedParameter(AttributeConfiguration config, Category category, RevitExternalArticleAttributeManager manager, Document doc)
		{
			var allExistingParameters = GetTypeParameterDefinitions(null, doc);

			var existing = category != null ? GetTypeParameterDefinitions(new[] { category }, doc) : new List<Definition>();

			// Elements that already carry a definition are left out of creation, even if their
			// name is new.
			var need = config.Elements.Where(e => e.ExternalAttributeDefinition == null && allExistingParameters.All(ex => ex.Name != e.Name)).ToArray();
			var newdef = new List<SharedParameterInfo>();
			foreach (var element in need)
			{
				var type = element.GetRevitParameterType();
				newdef.Add(new SharedParameterInfo { name = element.Name, type = type });
			}

			EnsureSharedParametersIsCreated(newdef, doc);

			foreach (var element in config.Elements)
			{
				if (element.ExternalAttributeDefinition != null)
				{
					var exDef = element.ExternalAttributeDefinition as RevitExternalAttributeDefinition;
					// Built-in parameters and custom attribute definitions are neither looked up
					// nor bound.
					if ((exDef != null && exDef.BuiltInParameter != BuiltInParameter.INVALID) || element.ExternalAttributeDefinition is AbstractCustomAttributeDefinition)
						continue;
				}

				// Lookup order is: type parameters bound to this category, then any bound type
				// parameter, then the shared parameter file.
				var parameterDefinition = existing.FirstOrDefault(d => d.Name == element.Name) ?? allExistingParameters.FirstOrDefault(d => d.Name == element.Name);
				if (parameterDefinition == null)
				{
					var defGroups = OpenSharedParameterDefinitionGroups(doc.Application);
					parameterDefinition = GetSharedParameterDefinitionFromGroup(defGroups, element.Name);
				}

				if (element.ExternalAttributeDefinition == null)
				{
					var extdef = new RevitExternalAttributeDefinition(parameterDefinition) { IsReadOnly = false };
					element.ExternalAttributeDefinition = extdef;
				}

				if (category != null)
				{
					var idMap = doc.ParameterBindings;
					// Only a TypeBinding is reused. A definition bound as an instance parameter
					// gives null here and takes the Insert path.
					var existingBinding = idMap[parameterDefinition] as TypeBinding;

					if (existingBinding == null)
					{
						// create a category set
						var categories = doc.Application.Create.NewCategorySet();
						// add the model category
						if (!categories.Insert(category))
							throw new System.ApplicationException("Failed to inser category binding");
						// create a type binding for the new categories
						var typeBinding = doc.Application.Create.NewTypeBinding(categories);
						// bind the new shared parameter using the type binding and the new catgories
						doc.ParameterBindings.Insert(parameterDefinition, typeBinding);
					}
					else
					{
						// Same extension as for instance bindings: the category joins the existing
						// set and the binding is written back with ReInsert.
						var cset = existingBinding.Categories;
						if (!cset.Contains(category))
						{
							cset.Insert(category);
							doc.ParameterBindings.ReInsert(parameterDefinition, existingBinding);
						}
					}
				}
			}
		}

		/// <summary>
		/// Definitions with an instance binding that covers any of the given categories. An empty
		/// category list gives an empty result.
		/// </summary>
		public static IList<Autodesk.Revit.DB.Definition> GetInstanceParameterDefinitions(IEnumerable<Category> categories, Document doc)
		{
			return GetParameterDefinitions<InstanceBinding>(categories, doc);
		}

		/// <summary>
		/// Definitions with a type binding that covers any of the given categories.
		/// </summary>
		public static IList<Autodesk.Revit.DB.Definition> GetTypeParameterDefinitions(IEnumerable<Category> categories, Document doc)
		{
			return GetParameterDefinitions<TypeBinding>(categories, doc);
		}

		/// <summary>
		/// The definitions bound with a binding of this kind (instance or type) to any of the categories.
		/// </summary>
		static IList<Autodesk.Revit.DB.Definition> GetParameterDefinitions<TBinding>(IEnumerable<Category> categories, Document doc) where TBinding : ElementBinding
		{
			var res = new List<Autodesk.Revit.DB.Definition>();
			// The iterator walks the document's whole binding map. Key is the definition and
			// Current is its binding, so each bound parameter is checked once against the binding
			// kind and the categories.
			var it = doc.ParameterBindings.ForwardIterator();
			while (it.MoveNext())
			{
				var binding = it.Current as TBinding;
				if (binding != null && categories.Any(c => binding.Categories.Contains(c)))
					res.Add(it.Key);
			}
			return res;
		}

		public static void DebugElementInfo(Element element, Document doc)
		{
			foreach (Parameter p in element.Parameters)
			{
				var def = p.Definition as InternalDefinition;
				if (def != null && def.BuiltInParameter == BuiltInParameter.INVALID)
				{
					var isShared = p.IsShared;
				}
			}
		}
		/// <summary>
		/// Writes a value through the attribute definition. Custom definitions set it themselves;
		/// otherwise the element's parameter receives the converted value. Returns false when the
		/// element lacks that parameter, and otherwise whatever the Revit setter reports.
		/// </summary>
		public static bool SetElementValue(Element element, object value, IExternalAttributeDefinition attributeDefinition)
		{
			if (attributeDefinition is IExternalCustomAttributeDefinition)
			{
				var attr = (IExternalCustomAttributeDefinition)attributeDefinition;
				return attr.SetValueTo(element, value);
			}

			// A definition that is neither custom nor a RevitExternalAttributeDefinition fails
			// this cast with InvalidCastException.
			var parameterValueKey = (RevitExternalAttributeDefinition)attributeDefinition;
			Parameter parameter = parameterValueKey.GetParameterFrom(element);

			if (parameter == null)
				return false;

			return SetElementPropertyValue(element, parameter, value);
		}

		/// <summary>
		/// Area, Length and Volume values arrive in galteNix units and are divided by the same
		/// factors that GetElementPropertyValue multiplies by, so a read followed by a write keeps
		/// the value. Read-only parameters throw rather than return false.
		/// </summary>
		private static bool SetElementPropertyValue(Element element, Parameter parameter, object value)
		{
			bool result = false;
			var units = new ProjectUnitConversions();
			if (parameter.IsReadOnly)
				throw new GaltenixException(string.Format("Unable to set value to parameter {0} {1} for item {2}. Attribute is read only.", LabelUtils.GetLabelFor(parameter.Definition.ParameterGroup), parameter.Definition.Name, element.Name));
			try
			{
				switch (parameter.StorageType)
				{
					case StorageType.Double:
						{
							switch (parameter.Definition.ParameterType)
							{
								case ParameterType.Area:
									// Worked example: with an area factor of 2, a galteNix value
									// of 20 is stored as 10. A null value converts to 0, and a
									// non-numeric string throws FormatException.
									value = Convert.ToDecimal(value) / units.RevitToGaltenixAreaFactor;
									result = parameter.Set(Convert.ToDouble(value));
									break;
								case ParameterType.Length:
									value = Convert.ToDecimal(value) / units.RevitToGaltenixLengthFactor;
									result = parameter.Set(Convert.ToDouble(value));
									break;
								case ParameterType.Volume:
									value = Convert.ToDecimal(value) / units.RevitToGaltenixVolumeFactor;
									result = parameter.Set(Convert.ToDouble(value));
									break;
								// Number and Currency values are stored as given, without unit
								// conversion.
								case ParameterType.Number:
								case ParameterType.Currency:
									result = parameter.Set(Convert.ToDouble(value));
									break;
								default:
									// Other double parameters receive a string for SetValueString.
									// Null becomes "0", a decimal is formatted with the invariant
									// culture (2.5m gives "2.5"), and any other value uses the
									// current culture.
									var valueStr = value == null ? "0" : value as string ?? (value is decimal ? ((decimal)value).ToString(CultureInfo.InvariantCulture) : Convert.ToString(value));
									result = parameter.SetValueString(valueStr);
									break;
							}
							break;
						}
					case StorageType.Integer:
						{
							// BOOLEAN MANAGEMENT:

							var valueInteger = 0;// init boolean to FALSE
							// Only bool true or one of the exact, case-sensitive strings TRUE, 1,
							// Y, YES or X writes 1. Null, bool false and "yes" all write 0, while
							// an int 1 writes 1 because its ToString is "1".
							if (parameter.Definition.ParameterType == ParameterType.YesNo) // boolean
							{
								if (value != null)
								{
									if (value is bool && (bool)value) // boolean true
										valueInteger = 1; // TRUE
									else if (new[] { "TRUE", "1", "Y", "YES", "X" }.Contains(value.ToString()))
										valueInteger = 1; // TRUE
								}
								result = parameter.Set(valueInteger); // SetValueString for booleans only allow 0/1 as values, not text as in schedule: True/False
							}
							else if (parameter.Definition.ParameterType == ParameterType.Integer || parameter.Definition.ParameterType == ParameterType.Number)
							{
								// Convert.ToInt32 rounds to nearest with ties to even, so 3.6
								// stores 4 and 2.5 stores 2. Null gives 0.
								valueInteger = Convert.ToInt32(value);
								result = parameter.Set(valueInteger);
							}
							else
							{
								// Setting the value as a string value only works for enums / reference lists where the string indicates the value. For other values an exception is thrown.
								string valueStr = Convert.ToString(value);
								result = parameter.SetValueString(valueStr);
							}
							break;
						}
					case StorageType.String:
						{
							// Null is written as an empty string, so the parameter is cleared
							// rather than left unchanged.
							result = parameter.Set(value == null ? string.Empty : Convert.ToString(value));
							break;
						}
					// ElementId and None parameters are not written, and the method returns false
					// for them.
					case StorageType.None:// unexpected
					case StorageType.ElementId:// element ID is a non-editable value
						break;
				}
				return result;
			}
			catch (ModificationForbiddenException e)
			{
				// Only ModificationForbiddenException is wrapped. Other exceptions from the
				// setters pass to the caller unchanged.
				throw new GaltenixException(
					string.Format("Unable to set value to parameter {0} {1} for item {2}. An error occurred", LabelUtils.GetLabelFor(parameter.Definition.ParameterGroup),
					parameter.Definition.Name, element.Name), e);
			}
		}

		/// <summary>
		/// Returns an empty string when there is no key definition. Otherwise it returns the key
		/// value via Convert.ToString, where null also becomes an empty string.
		/// </summary>
		public static string GetElementKeyValueAsString(Document document, Element revitItem, IExternalAttributeDefinition attributeKeyDefinition)
		{
			if (attributeKeyDefinition == null)
				return "";
			return Convert.ToString(RevitUtils.GetElementKeyValue(document, revitItem, attributeKeyDefinition));
		}

		/// <summary>
		/// Gets the element key value.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="revitItem">The revit item.</param>
		/// <param name="attributeKeyDefinition">The attribute key definition.</param>
		/// <returns></returns>
		public static object GetElementKeyValue(Document document, Element revitItem, IExternalAttributeDefinition attributeKeyDefinition)
		{
			var val = GetElementValue(document, revitItem, attributeKeyDefinition);
			// Values with an "ID: " prefix are cut to the part after it, so "ID: 1234" becomes
			// "1234". Other values pass through unchanged.
			if (val is string && ((string)val).StartsWith("ID: "))
				val = ((string)val).Substring(4);
			return val;
		}

		/// <summary>
		/// Reads an element's value in galteNix form: unit-converted numbers, booleans, element
		/// names or display strings, as chosen in GetElementPropertyValue. Throws for an element
		/// that is no longer valid and returns null when the element lacks the parameter. Custom
		/// definitions read the value themselves.
		/// </summary>
		public static object GetElementValue(Document document, Element revitItem, IExternalAttributeDefinition attributeDefinition)
		{
			if (!revitItem.IsValidObject)
				throw new GaltenixException("Object was made invalid and can not be used any more.");
			if (attributeDefinition is IExternalCustomAttributeDefinition)
			{
				var attr = (IExternalCustomAttributeDefinition)attributeDefinition;

				return attr.GetValueFrom(revitItem);
			}
			var parameterValueKey = (RevitExternalAttributeDefinition)attributeDefinition;
			Parameter parameter = parameterValueKey.GetParameterFrom(revitItem);

			if (parameter == null)
				return null;

			return GetElementPropertyValue(document, parameter);
		}

		/// <summary>
		/// Unlike GetElementValue, returns the raw stored value with no unit conversion or name
		/// lookup: a double in Revit's internal units, an ElementId, an int or a string. Returns
		/// null for a missing parameter or StorageType.None, and does not check that the element is
		/// still valid.
		/// </summary>
		public static object GetElementStoredValue(this Element revitItem, IExternalAttributeDefinition attributeDefinition)
		{
			if (attributeDefinition is IExternalCustomAttributeDefinition)
			{
				var attr = (IExternalCustomAttributeDefinition)attributeDefinition;

				return attr.GetValueFrom(revitItem);
			}
			var parameterValueKey = (RevitExternalAttributeDefinition)attributeDefinition;
			Parameter parameter = parameterValueKey.GetParameterFrom(revitItem);

			if (parameter != null)
			{
				switch (parameter.StorageType)
				{
					case StorageType.Double:
						{
							return parameter.AsDouble();
						}
					case StorageType.ElementId:
						{
							return parameter.AsElementId();
						}
					case StorageType.Integer:
						{
							return parameter.AsInteger();
						}
					case StorageType.String:
						{
							return parameter.AsString();
						}
				}
			}
			return null;
		}

		/// <summary>
		/// A custom definition always counts as present. Otherwise the element must expose the
		/// parameter that the definition resolves to.
		/// </summary>
		public static bool ElementHasParam(Element revitItem, IExternalAttributeDefinition attributeDefinition)
		{
			if (attributeDefinition is IExternalCustomAttributeDefinition)
				return true;
			var parameterValueKey = (RevitExternalAttributeDefinition)attributeDefinition;
			return parameterValueKey.GetParameterFrom(revitItem) != null;
		}

		/// <summary>
		/// Turns a parameter into the value galteNix works with. For the unit-converted types,
		/// SetElementPropertyValue reverses the conversion.
		/// </summary>
		private static object GetElementPropertyValue(Document document, Parameter parameter)
		{
			object val;
			var units = new ProjectUnitConversions();
			switch (parameter.StorageType)
			{
				case StorageType.Double:
					{
						var doubleValue = parameter.AsDouble();
						switch (parameter.Definition.ParameterType)
						{
							case ParameterType.Area:
								// Worked example: a stored area of 10 with an area factor of 2
								// reads as 20m. Area, Length and Volume results are decimal, while
								// Number and Currency stay double.
								val = (decimal)doubleValue * units.RevitToGaltenixAreaFactor;
								break;
							case ParameterType.Length:
								val = (decimal)doubleValue * units.RevitToGaltenixLengthFactor;
								break;
							case ParameterType.Volume:
								val = (decimal)doubleValue * units.RevitToGaltenixVolumeFactor;
								break;
							case ParameterType.Number:
							case ParameterType.Currency:
								val = doubleValue;
								break;
							default:
								{
									// The display string is parsed first in the current culture.
									// If that fails, its first whitespace-separated token is
									// parsed with the invariant culture, so "12.5 m" gives 12.5m.
									// If neither parse works, the string itself is returned.
									var str = parameter.AsValueString();
									val = str;
									decimal tmpDecimal;
									if (!decimal.TryParse(str, out tmpDecimal))
									{
										var parts = str.Split();
										if (parts.Length > 0 && decimal.TryParse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out tmpDecimal))
											val = tmpDecimal;
									}
									else
										val = tmpDecimal;
								}
								break;
						}
					}
					break;
				case StorageType.ElementId:
					{
						// A referenced element is returned by name. An id that does not resolve to
						// an element is returned as its integer text, such as "12345".
						var elementId = parameter.AsElementId();
						var element = document.GetElement(elementId);
						if (element != null)
							val = element.Name;
						else
							val = elementId.IntegerValue.ToString();
					}
					break;
				case StorageType.Integer:
					{
						// YesNo becomes a bool, with any nonzero integer read as true.
						if (parameter.Definition.ParameterType == ParameterType.YesNo)
						{
							if (parameter.AsInteger() == 0)
								val = false;
							else
								val = true;
						}
						else if (parameter.Definition.ParameterType == ParameterType.Integer || parameter.Definition.ParameterType == ParameterType.Number)
						{
							val = parameter.AsInteger();
						}
						else
						{
							// Now we always get a correct representation of the value by getting the value as a string:
							val = parameter.AsValueString();
						}
					}
					break;
				case StorageType.String:
					{
						val = parameter.AsString();
					}
					break;
				// StorageType.None ends up here and yields a fixed text instead of a value.
				default:
					val = "Unexposed parameter";
					break;
			}
			return val;
		}

		/// <summary>
		/// Copies using the same definition on both sides.
		/// </summary>
		public static void CopyPropertyValues(this Element fromElement, Element toElement, IExternalAttributeDefinition attributeDefinition)
		{
			CopyPropertyValues(fromElement, toElement, attributeDefinition, attributeDefinition);
		}
		/// <summary>
		/// Copies one attribute value between two elements, which may live in different documents.
		/// Both definitions must be custom, or both must be Revit parameters; mixing the two
		/// throws.
		/// </summary>
		public static void CopyPropertyValues(this Element fromElement, Element toElement, IExternalAttributeDefinition fromAttributeDefinition, IExternalAttributeDefinition toAttributeDefinition)
		{
			if (fromAttributeDefinition is IExternalCustomAttributeDefinition && toAttributeDefinition is IExternalCustomAttributeDefinition)
			{
				var fromattr = (IExternalCustomAttributeDefinition)fromAttributeDefinition;
				var toattr = (IExternalCustomAttributeDefinition)toAttributeDefinition;

				var value = fromattr.GetValueFrom(fromElement);
				toattr.SetValueTo(toElement, value);
				return;
			}

			if (fromAttributeDefinition is RevitExternalAttributeDefinition && toAttributeDefinition is RevitExternalAttributeDefinition)
			{
				var fromValueKey = (RevitExternalAttributeDefinition)fromAttributeDefinition;
				var toValueKey = (RevitExternalAttributeDefinition)toAttributeDefinition;
				// Revit parameters are copied as raw stored values without unit conversion, so
				// both sides must share a storage type. An ElementId or None storage type throws
				// ApplicationException.
				var fromparameter = fromValueKey.GetParameterFrom(fromElement);
				var toparameter = toValueKey.GetParameterFrom(toElement);
				if (fromparameter == null)
					throw new GaltenixException(string.Format("Unable to get value from property '{0}' on '{1}'", fromValueKey.Label, fromElement.Name));
				if (toparameter == null)
					throw new GaltenixException(string.Format("Unable to get value from property '{0}' on '{1}'", toValueKey.Label, toElement.Name));
				if (fromparameter.StorageType != toparameter.StorageType)
					throw new GaltenixException(string.Format("Can not copy property value '{0}' to property value '{1}' because it has different storage types in the different models, '{2}' / '{3}'. Please correct this problem and try again.", fromValueKey.Label, toValueKey.Label, fromparameter.StorageType, toparameter.StorageType));
				switch (fromparameter.StorageType)
				{
					case StorageType.Double:
						toparameter.Set(fromparameter.AsDouble());
						return;
					case StorageType.Integer:
						toparameter.Set(fromparameter.AsInteger());
						return;
					case StorageType.String:
						toparameter.Set(fromparameter.AsString());
						return;
					default:
						throw new System.ApplicationException("Can not copy property '" + fromValueKey.Label + "' value of type '" + fromparameter.StorageType.ToString() + "'. Unhandled storage type.");
				}
			}

			throw new GaltenixException(string.Format("Copying values between attributes of different types is not supported: FromAttribute: '{0}'  ToAttribute: '{1}'", fromAttributeDefinition.GetType(), toAttributeDefinition.GetType()));
		}

		/// <summary>
		/// Family instances of the given categories inside the room or space, searched in the
		/// room's own document. An empty sequence replaces the null that signals the search could
		/// not run.
		/// </summary>
		public static IEnumerable<FamilyInstance> FamilyInstances(this SpatialElement room, IEnumerable<Category> categories)
		{
			var res = room.FamilyInstancesInRoomGeometry(categories, room.Document, Transform.Identity);
			return res ?? Enumerable.Empty<FamilyInstance>();
		}

		/// <summary>
		/// Same search in another document, such as a linked model. instancesDocumentTransform maps
		/// instance coordinates into the room's document.
		/// </summary>
		public static IEnumerable<FamilyInstance> FamilyInstances(this SpatialElement room, IEnumerable<Category> categories, Document instancesDocument, Transform instancesDocumentTransform)
		{
			var res = room.FamilyInstancesInRoomGeometry(categories, instancesDocument, instancesDocumentTransform);
			return res ?? Enumerable.Empty<FamilyInstance>();
		}

		/// <summary>
		/// Unlike FamilyInstances, this reports the failure case. It returns false when the room
		/// has no bounding box, its outline is empty, or a linked document has no phase with the
		/// room phase's name.
		/// </summary>
		public static bool TryGetFamilyInstances(this SpatialElement room, IEnumerable<Category> categories, out IEnumerable<FamilyInstance> instancesInRoom)
		{
			instancesInRoom = room.FamilyInstancesInRoomGeometry(categories, room.Document, Transform.Identity);
			return instancesInRoom != null;
		}

		public static bool TryGetFamilyInstances(this SpatialElement room, IEnumerable<Category> categories, Document instancesDocument, Transform instancesDocumentTransform, out IEnumerable<FamilyInstance> instancesInRoom)
		{
			instancesInRoom = room.FamilyInstancesInRoomGeometry(categories, instancesDocument, instancesDocumentTransform);
			return instancesInRoom != null;
		}

		/// <summary>
		/// Finds candidates cheaply first, then tests each one precisely. Candidates are family
		/// instances of any given category whose bounding box meets the room's box, once that box
		/// is mapped into the instance document. Each candidate must also exist in the room's
		/// phase, sit in no design option or in the primary one, and pass BelongsToSpatialElement.
		/// </summary>
		static IEnumerable<FamilyInstance> FamilyInstancesInRoomGeometry(this SpatialElement element, IEnumerable<Category> categories, Document instancesDocument, Transform instancesDocumentTransform)
		{
			var bb = element.get_BoundingBox(null);
			// The optional revit-boundary-tolerance preference is parsed with en-US number rules,
			// so "0.1" gives 0.1. A missing or unparsable value leaves the tolerance at 0, which
			// turns off the wall-edge tests.
			var configService = CSProject.CurrentInstance.GetPreferenceValue("revit-boundary-tolerance");
			var boundaryTolerance = 0d;
			if (configService != null)
			{
				double configValue;
				if (double.TryParse(configService, NumberStyles.Any, CultureInfo.CreateSpecificCulture("en-us"), out configValue))
					boundaryTolerance = configValue;
			}

			if (bb == null)
				return null; // room not in view

			var roomTrans2 = instancesDocumentTransform.Inverse;
			var roomTrans = instancesDocumentTransform;
			// Only the min and max corners are transformed. A rotating or mirroring transform can
			// swap coordinates, leaving min above max on some axis.
			var outMin = roomTrans2.OfPoint(bb.Min);
			var outMax = roomTrans2.OfPoint(bb.Max);
			var outline = new Outline(outMin, outMax);
			if (outline.IsEmpty)
			{
				// Rebuilding from per-axis minima and maxima repairs a swapped box: corners
				// (5,0,0) and (2,3,1) become (2,0,0) and (5,3,1).
				outline = new Outline(new XYZ(Math.Min(outMin.X, outMax.X), Math.Min(outMin.Y, outMax.Y), Math.Min(outMin.Z, outMax.Z)), new XYZ(Math.Max(outMin.X, outMax.X), Math.Max(outMin.Y, outMax.Y), Math.Max(outMin.Z, outMax.Z)));
				if (outline.IsEmpty)
					return null; // room not in view
			}

			var bbox = new BoundingBoxIntersectsFilter(outline);
			// The category filters are combined with OR, and that result is combined with the
			// bounding-box test using AND.
			var cats = categories.Select(category => new ElementCategoryFilter(category.Id)).Cast<ElementFilter>().ToList();
			var catFilter = new LogicalOrFilter(cats);
			var filter = new LogicalAndFilter(catFilter, bbox);

			var collector = new FilteredElementCollector(instancesDocument).WherePasses(filter);

			var itemsNearby = collector.ToElements().OfType<FamilyInstance>().ToList();
			var acceptedItems = new List<FamilyInstance>();
			var roomPhaseId = element.get_Parameter(BuiltInParameter.ROOM_PHASE).AsElementId();
			if (!Equals(instancesDocument, element.Document)) // This is to support link families, phase names can differ.
			{
				// For a linked document the room's phase is matched by name. If the linked
				// document has no phase with that name, the whole search returns null.
				var fromPhase = element.Document.Phases.Cast<Phase>().First(p => p.Id == roomPhaseId);
				var toPhase = instancesDocument.Phases.Cast<Phase>().FirstOrDefault(p => p.Name == fromPhase.Name);
				if (toPhase == null)
					return null; // room not in view
				roomPhaseId = toPhase.Id;
			}
			foreach (var item in itemsNearby)
			{
				var status = item.GetPhaseStatus(roomPhaseId);
				// Instances count when their status in the room's phase is New, Existing,
				// Demolished or Temporary; any other status drops them.
				if (status == ElementOnPhaseStatus.New || status == ElementOnPhaseStatus.Existing || status == ElementOnPhaseStatus.Demolished || status == ElementOnPhaseStatus.Temporary)
				{
					if (item.DesignOption == null || item.DesignOption.IsPrimary)
					{
						if (BelongsToSpatialElement(element, roomTrans, boundaryTolerance, item))
						{
							acceptedItems.Add(item);
						}
					}
				}
			}
			return acceptedItems;
		}

		/// <summary>
		/// Decides membership from strongest to weakest evidence and returns at the first positive
		/// test. Candidate points are the location point (only for unhosted, point-placed
		/// instances) and the bounding-box centre. Each point is mapped into the room document with
		/// toRoomDoc and tested directly, then with the epsilon offsets.
		/// </summary>
		private static bool BelongsToSpatialElement(SpatialElement element, Transform toRoomDoc, double epsilon, FamilyInstance instance)
		{
			XYZ pointOfInterest = null;
			if (instance.Location is LocationPoint && instance.Host == null)
				pointOfInterest = ((LocationPoint)instance.Location).Point;

			XYZ middleOfBB = null;
			var bb = instance.get_BoundingBox(null);
			if (bb != null)
				middleOfBB = (bb.Max.Add(bb.Min)).Divide(2);

			if (element is Room)
			{
				var room = (Room)element;
				if (instance.Document == room.Document)
				{
					// An item that reports its own room belongs to that room only.
					try
					{
						// For a room in the same document, ToRoom, FromRoom and Room are checked
						// in that order. The first one that is set decides the result either way,
						// so a door between two rooms belongs only to its ToRoom. An
						// InvalidOperationException from these properties falls through to the
						// geometric tests.
						if (instance.ToRoom != null) return instance.ToRoom.Id == room.Id;
						if (instance.FromRoom != null) return instance.FromRoom.Id == room.Id;
						if (instance.Room != null) return instance.Room.Id == room.Id;
					}
					catch (Autodesk.Revit.Exceptions.InvalidOperationException)
					{
					}
				}

				if (pointOfInterest != null && room.IsPointInRoom(toRoomDoc.OfPoint(pointOfInterest)))
					return true;
				if (epsilon > 0 && pointOfInterest != null && TestForItemOnWallEdge(toRoomDoc.OfPoint(pointOfInterest), room, epsilon))
					return true;
				if (middleOfBB != null && room.IsPointInRoom(toRoomDoc.OfPoint(middleOfBB)))
					return true;
				if (epsilon > 0 && middleOfBB != null && TestForItemOnWallEdge(toRoomDoc.OfPoint(middleOfBB), room, epsilon))
					return true;
			}
			else if (element is Autodesk.Revit.DB.Mechanical.Space)
			{
				// For a space, a matching Space property returns true, but a different space does
				// not stop the geometric tests as it does in the room branch. The property is
				// checked whatever document the instance is in.
				var space = (Autodesk.Revit.DB.Mechanical.Space)element;

				try
				{
					if (instance.Space != null && instance.Space.Id == space.Id)
						return true;
				}
				catch (Autodesk.Revit.Exceptions.InvalidOperationException)
				{
				}

				if (pointOfInterest != null && space.IsPointInSpace(toRoomDoc.OfPoint(pointOfInterest)))
					return true;
				if (epsilon > 0 && pointOfInterest != null && TestForItemOnWallEdge(toRoomDoc.OfPoint(pointOfInterest), space, epsilon))
					return true;
				if (middleOfBB != null && space.IsPointInSpace(toRoomDoc.OfPoint(middleOfBB)))
					return true;
				if (epsilon > 0 && middleOfBB != null && TestForItemOnWallEdge(toRoomDoc.OfPoint(middleOfBB), space, epsilon))
					return true;
			}

			// Other spatial element kinds, such as areas, never match.
			return false;
		}

		/// <summary>
		/// Finds a room for an instance in its own document. It tries the Room property, then the
		/// room in each of the document's phases in order, then a room containing the location
		/// point. Exceptions from the room properties are swallowed so the next source is tried. An
		/// instance without a point location gets null once the properties give nothing.
		/// </summary>
		public static Room DetermineRoom(this FamilyInstance instance, IRevitCommandData data)
		{
			// Use elements built in property to determine a room (Doors & Windows and Fixtures have such a property)
			try
			{
				if (instance.Room != null)
					return instance.Room;
			}
			catch
			{
			}

			foreach (Phase phase in instance.Document.Phases)
			{
				try
				{
					Room room = instance.get_Room(phase);
					if (room != null)
						return room;
				}
				catch
				{
				}
			}

			// We do not support roomsource LinkInstance, here we would need to iterate link documents as well.
			var loc = instance.Location as LocationPoint;
			if (loc == null)
				return null;
			// Every room in the document is searched, not just those in the active view.
			var rooms = RevitUtils.GetRevitElements<Room>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data, null);
			// First search for a room that directly contains the element
			foreach (var room in rooms)
			{
				if (room == null)
					continue;
				if (room.DesignOption != null && !room.DesignOption.IsPrimary)
					continue;
				if (room.IsPointInRoom(loc.Point))
					return room;
			}
			// then for a room might contain the element (a location on a wall)
			foreach (var room in rooms)
			{
				if (room == null)
					continue;
				// This second pass differs from the first only in also accepting rooms in
				// non-primary design options.
				if (room.IsPointInRoom(loc.Point))
					return room;
			}
			return null;
		}

		/// <summary>
		/// Tests eight points around the given one in the XY plane, offset by epsilon along each
		/// axis and diagonal, with Z unchanged. For point (10,5,0) and epsilon 0.1 it tests
		/// (10,5.1,0), (10.1,4.9,0), (9.9,5,0) and the rest, and any hit counts. This lets an
		/// instance lying just outside a room boundary still count.
		/// </summary>
		private static bool TestForItemOnWallEdge(XYZ point, Room room, double epsilon)
		{
			var diffs = new List<Tuple<double, double>>() { new Tuple<double, double>(0, epsilon), new Tuple<double, double>(0, -epsilon), new Tuple<double, double>(epsilon, epsilon), new Tuple<double, double>(epsilon, -epsilon), new Tuple<double, double>(-epsilon, epsilon), new Tuple<double, double>(-epsilon, -epsilon), new Tuple<double, double>(epsilon, 0), new Tuple<double, double>(-epsilon, 0) };
			return diffs.Select(x => new XYZ(point.X + x.Item1, point.Y + x.Item2, point.Z)).Any(room.IsPointInRoom);
		}

		/// <summary>
		/// Same eight-point test, run against a space.
		/// </summary>
		private static bool TestForItemOnWallEdge(XYZ point, Autodesk.Revit.DB.Mechanical.Space room, double epsilon)
		{
			var diffs = new List<Tuple<double, double>>() { new Tuple<double, double>(0, epsilon), new Tuple<double, double>(0, -epsilon), new Tuple<double, double>(epsilon, epsilon), new Tuple<double, double>(epsilon, -epsilon), new Tuple<double, double>(-epsilon, epsilon), new Tuple<double, double>(-epsilon, -epsilon), new Tuple<double, double>(epsilon, 0), new Tuple<double, double>(-epsilon, 0) };
			return diffs.Select(x => new XYZ(point.X + x.Item1, point.Y + x.Item2, point.Z)).Any(room.IsPointInSpace);
		}

		/// <summary>
		/// Element types (not instances) in any of the given categories.
		/// </summary>
		public static IEnumerable<ElementType> GetElementTypes(Document doc, IEnumerable<Category> categories)
		{
			var catFilter = new LogicalOrFilter(new List<ElementFilter>(categories.Select(category => new ElementCategoryFilter(category.Id))));
			var collector = new FilteredElementCollector(doc).WhereElementIsElementType().WherePasses(catFilter);
			return collector.ToElements().Cast<ElementType>();
		}

		/// <summary>
		/// Returns a new Transaction that is not yet started, for a writable project document;
		/// callers still call Start. Family, linked and read-only documents throw a
		/// GaltenixException instead, and the wrong-document message wins when both apply. A Revit
		/// ArgumentException during the checks counts as a wrong document, and an
		/// InvalidOperationException counts as read-only.
		/// </summary>
		public static Transaction InitializeTransaction(Document doc, string transactionName = null)
		{
			var isReadOnlyError = false;
			var isWrongDocumentError = false;

			try
			{
				isReadOnlyError = doc.IsReadOnly;
				isWrongDocumentError = doc.IsFamilyDocument || doc.IsLinked;

				if (!isWrongDocumentError && !isReadOnlyError)
				{
					return string.IsNullOrWhiteSpace(transactionName) ? new Transaction(doc) : new Transaction(doc, transactionName);
				}
			}
			catch (Autodesk.Revit.Exceptions.ArgumentException /*e*/)
			{
				isWrongDocumentError = true;
			}
			catch (Autodesk.Revit.Exceptions.InvalidOperationException /*e*/)
			{
				isReadOnlyError = true;
			}

			if (isWrongDocumentError)
			{
				string messageError = string.Format("The operation{0} cannot be executed in the current document. Please switch focus to the main project document.", !string.IsNullOrWhiteSpace(transactionName) ? string.Format(" \"{0}\"", transactionName) : string.Empty);
				throw new GaltenixException(messageError);
			}
			else
			{
				// Is Read-Only
				string messageError = string.Format("The operation{0} cannot be executed at this moment. The model is temporary in a read-only state. Please try to repeat the operation later.", !string.IsNullOrWhiteSpace(transactionName) ? string.Format(" \"{0}\"", transactionName) : string.Empty);
				throw new GaltenixException(messageError);
			}
		}

		/// <summary>
		/// Commits only when the document is writable. Otherwise, or if the check throws, a
		/// GaltenixException is raised instead of a status.
		/// </summary>
		public static TransactionStatus CommitWithChecks(this Transaction transaction, Document doc)
		{
			try
			{
				if (!doc.IsReadOnly)
				{
					return transaction.Commit();
				}
			}
			catch (Autodesk.Revit.Exceptions.InvalidOperationException /*e*/)
			{
				// Falls back to throwning an exception about document is read-only if the property check above fails.
			}
			throw new GaltenixException("Unable to finalize the operation in the Revit model. The model is temporary in a read-only state.\n\nPlease try to repeat the operation later.");
		}

		/// <summary>
		/// Returns true only when the id resolves to a valid element and Delete does not throw an
		/// ArgumentException. A missing element gives false. A read-only, family or linked document
		/// throws before any lookup.
		/// </summary>
		public static bool DeleteIfExists(this Document doc, ElementId id)
		{
			if (doc.IsReadOnly || doc.IsFamilyDocument || doc.IsLinked)
				throw new GaltenixException("The operation cannot be executed in the current document. Please switch focus to the project document and make sure that it is not in a read-only state.");
			var tmpel = doc.GetElement(id);
			if (tmpel != null && tmpel.IsValidObject)
			{
				try
				{
					doc.Delete(id);
					return true;
				}
				catch (Autodesk.Revit.Exceptions.ArgumentException /*e*/) // in case doc is readonly or family doc
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Maps the selected ids to elements lazily, so the lookup happens only when the sequence
		/// is enumerated.
		/// </summary>
		public static IEnumerable<object> GetSelectedObjects(UIDocument uidoc)
		{
			var collection = uidoc.Selection.GetElementIds();
			return collection.Select(id => uidoc.Document.GetElement(id));
		}

		/// <summary>
		/// Replaces the whole current selection with the given elements.
		/// </summary>
		public static void SetSelectedElements(UIDocument uidoc, ICollection<Element> elements)
		{

			uidoc.Selection.SetElementIds(elements.Select(elem => elem.Id).ToList());
		}

		/// <summary>
		/// Finds a parameter by name; returns null when the element has none.
		/// </summary>
		public static Parameter GetParameter(Element element, string stingId)
		{
			return element.LookupParameter(stingId);
		}

		/// <summary>
		/// Collects rooms, spaces or areas according to the filter type; any other T gives null.
		/// AllInSchedule takes every element of the kind, AllPlaced only those with a location,
		/// AllInCurrentLevel those visible in the active view on its level, and AllSelected the
		/// selected ones of that kind. Null is also returned for AllSelected without a selection
		/// and for AllInCurrentLevel when the active view has no level.
		/// </summary>
		internal static IList<T> GetRevitElements<T>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType selectionType, IRevitCommandData data, Autodesk.Revit.UI.Selection.Selection selection = null) where T : SpatialElement
		{
			IList<T> instancesInRooms = null;
			ElementFilter filter;
			if (typeof(T) == typeof(Room))
				filter = new RoomFilter();
			else if (typeof(T) == typeof(Autodesk.Revit.DB.Mechanical.Space))
				filter = new Autodesk.Revit.DB.Mechanical.SpaceFilter();
			else if (typeof(T) == typeof(Area))
				filter = new AreaFilter();
			else
				return null;

			switch (selectionType)
			{
				case SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule:
					instancesInRooms = new FilteredElementCollector(data.Document).WherePasses(filter).ToElements().Cast<T>().ToList();
					break;
				case SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllPlaced:
					instancesInRooms = new FilteredElementCollector(data.Document).WherePasses(filter).ToElements().Where(e => null != e.Location).Cast<T>().ToList();
					break;
				case SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInCurrentLevel:
					{
						var view = data.Document.ActiveView;
						var collector = new FilteredElementCollector(data.Document, view.Id);
						if (view.GenLevel != null)
						{
							var level = view.GenLevel;
							var levelFilter = new ElementLevelFilter(level.Id);
							var compFilter = new LogicalAndFilter(levelFilter, filter);
							instancesInRooms = collector.WherePasses(compFilter).ToElements().Cast<T>().ToList();
						}
					}
					break;
				case SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllSelected:
					if (selection == null)
						return null;
					instancesInRooms = selection.GetElementIds().Select(id => data.Document.GetElement(id)).OfType<T>().ToList();
					break;
				default:
					// Any other filter value throws ApplicationException.
					throw new System.ApplicationException("SelectedRevitRoomFilter has invalid index value: " + selectionType);
			}
			return instancesInRooms;
		}
	}
}
