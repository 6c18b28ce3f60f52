/*
 * Stores a model name in a text shared parameter on the document's project information and turns
 * it into a filter for the link-room view model. Reads and writes accept either the ProjectInfo
 * itself or any element, in which case that element's document's project information is used.
 * Writing creates the shared parameter first, so a document that has never held a name can still
 * take one. The static checks find the attribute in an attribute configuration:
 * CheckMustSetModelName reports whether a name is still missing, and CheckForModelRestriction
 * builds the filter, throwing when a configured name is empty.
 */
using Autodesk.Revit.DB;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.ViewModel;

using System;
using System.Linq;
using System.Windows;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class ModelNameAttribute
        :AbstractCustomAttributeDefinition
    {
        /// <summary>
        /// Serves both as the attribute id and as the name of the shared parameter looked up on
        /// project information.
        /// </summary>
        public const string MODEL_NAME_PARAM = "model_name_galtenix";
        private const string ModelNameParamLabel = "Model Name (galteNix)";

        public ModelNameAttribute ()
            :base(MODEL_NAME_PARAM, ModelNameParamLabel, "Model information", true)
        {

        }

        public override object GetValueFrom(object fromObject)
        {
            ProjectInfo pi;

            // A ProjectInfo is used directly, and any other element leads to its document's
            // project information. Anything that is not an element, or has no document, yields
            // null.
            if (fromObject is ProjectInfo)
            {
                pi = (ProjectInfo)fromObject;
            }
            else
            {
                Element e = fromObject as Element;
                if (e == null || e.Document == null)
                {
                    return null;
                }

                pi = e.Document.ProjectInformation;
            }

            // Returns null when the parameter does not exist, for example before
            // CreateSharedParameter has run on this document.
            Parameter param = RevitUtils.GetParameter(pi, MODEL_NAME_PARAM);
            if (param != null)
            {
                return param.AsString();
            }

            return null;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            ProjectInfo pi;

            if (toObject is ProjectInfo)
            {
                pi = (ProjectInfo)toObject;
            }
            else
            {
                Element e = toObject as Element;
                if (e == null || e.Document == null)
                {
                    return false;
                }

                pi = e.Document.ProjectInformation;
            }

            // Makes sure the shared parameter exists before the lookup. Without this, the lookup
            // below finds nothing on a document that has never had a model name, and the method
            // returns false.
            CreateSharedParameter(pi.Document);

            Parameter param = RevitUtils.GetParameter(pi, MODEL_NAME_PARAM);
            if (param == null)
            {
                return false;
            }

            // The value is stored in its string form, so the integer 7 is saved as "7".
            param.Set(value.ToString());

            return true;
            
        }

        /// <summary>
        /// Builds a single text parameter definition and binds it as an instance parameter to the
        /// Project Information category of the given document.
        /// </summary>
        public static void CreateSharedParameter(Document doc)
        {
            var m = new RevitUtils.SharedParameterInfo
            {
                name = MODEL_NAME_PARAM,
                type = ParameterType.Text
            };

            Category cat = doc.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation);
            RevitUtils.CreateInstanceSharedParameters(new RevitUtils.SharedParameterInfo[] { m }, cat, doc);
        }


        /// <summary>
        /// Returns false when the configuration has no model name element, and true when that
        /// element has no resolved external definition. Otherwise it returns true only if the
        /// stored name is null or empty.
        /// </summary>
        public static bool CheckMustSetModelName(IRevitCommandData data, AttributeConfiguration config)
        {
            var att = config.Elements.FirstOrDefault(e => e.ExternalAttributeId == ModelNameAttribute.MODEL_NAME_PARAM);
            if (att == null)
            {
                return false;
            }

            if (att.ExternalAttributeDefinition == null)
            {
                return true;
            }

            // The cast assumes that any definition attached to this id is a ModelNameAttribute; a
            // different type throws InvalidCastException.
            var val = ((ModelNameAttribute)att.ExternalAttributeDefinition).GetValueFrom(data.Document.ProjectInformation) as string;
            return String.IsNullOrEmpty(val);
        }

        public static LinkRoomViewModelBase.ModelFilterInfo CheckForModelRestriction(IRevitCommandData data, AttributeConfiguration config)
        {
            // A null configuration gets an empty filter info rather than an exception.
            if (config == null)
            {
                return new LinkRoomViewModelBase.ModelFilterInfo();
            }

            // Check if configuration is "new style"
            var att = config.Elements.FirstOrDefault(e => e.ExternalAttributeDefinition is ModelNameAttribute);

            // Check if configuration is "old style" ...
            if (att == null)
            {
                // Falls back to matching by external id. When that finds an element, the shared
                // parameter is created in the document and the element is looked up again.
                att = config.Elements.FirstOrDefault(e => e.ExternalAttributeId == ModelNameAttribute.MODEL_NAME_PARAM);
                if (att != null)
                {
                    ModelNameAttribute.CreateSharedParameter(data.Document);
                    att = config.Elements.FirstOrDefault(e => e.ExternalAttributeId == ModelNameAttribute.MODEL_NAME_PARAM);
                }
            }
            
            if (att != null)
            {
                var modelField = att.ExternalAttributeDefinition as ModelNameAttribute;
                // An element whose definition is not a ModelNameAttribute cannot be read here, so
                // the method throws.
                if (modelField == null)
                {
                    throw new GaltenixException("The model parameter count not be found");
                }
                var modelName = modelField.GetValueFrom(data.Document.ProjectInformation) as string;
                // A configured but empty model name raises ModelNameNotSetException, whose message
                // tells the user to set the name in the options dialog.
                if (String.IsNullOrEmpty(modelName))
                {
                    throw new ModelNameNotSetException();
                }

                // The filter matches Galtenix items whose attribute equals the model name or is
                // null. For example, model name "A" with label "Model" gives the text "Model
                // filter: Model = A or blank/empty value".
                LinkRoomViewModelBase.ModelFilterInfo info = new LinkRoomViewModelBase.ModelFilterInfo
                {
                    ModelFilter = new DbFilter(new DbFilterAttribute(att.GaltenixAttributeDefinition, modelName))
                        .Or(new DbFilterAttribute(att.GaltenixAttributeDefinition, null)),
                    ExtraFilterVisibility = Visibility.Visible,
                    ExtraFilterText = "Model filter: {0} = {1} or blank/empty value"
                        .FormatWith(att.GaltenixAttributeLabel, modelName),
                    DbAttributeDefinition = att.GaltenixAttributeDefinition
                };
                return info;
            }

            return new LinkRoomViewModelBase.ModelFilterInfo();
        }


        public class ModelNameNotSetException
            : GaltenixException
        {
            public ModelNameNotSetException()
                : base("The current configuration requires a model name to be set. Please use options dialog to do this first")
            { }
        }
    }
}
