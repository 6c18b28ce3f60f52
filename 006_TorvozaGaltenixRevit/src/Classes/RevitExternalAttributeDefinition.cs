/*
 * Describes one Revit parameter as an external attribute, built from a parameter Definition, a
 * built-in parameter or a plain string id. The built-in form stores the enum value and prefixes
 * StringId with "BuiltInParameter.". The other two forms store INVALID, so GetParameterFrom looks
 * the parameter up by StringId through RevitUtils. Labels and group labels come from Revit's
 * LabelUtils.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class RevitExternalAttributeDefinition : ExternalAttributeDefinitionCommon
    {
        private readonly BuiltInParameter builtInParameter;

        /// <summary>
        /// StringId and label are both the definition name, and IsReadOnly is left as the base
        /// class sets it.
        /// </summary>
        public RevitExternalAttributeDefinition(Definition definition)
        {
            StringId = definition.Name;
            Label = definition.Name;
            GroupLabel = LabelUtils.GetLabelFor(definition.ParameterGroup);
            builtInParameter = BuiltInParameter.INVALID;
        }

        public RevitExternalAttributeDefinition(BuiltInParameter builtInParameter, BuiltInParameterGroup parameterGroup, bool isReadOnly = false)
        {
            // Enum ToString yields the member name, so ROOM_NUMBER gives
            // "BuiltInParameter.ROOM_NUMBER".
            StringId = "BuiltInParameter." + builtInParameter;
            Label = LabelUtils.GetLabelFor(builtInParameter);
            GroupLabel = LabelUtils.GetLabelFor(parameterGroup);
            this.builtInParameter = builtInParameter;

            IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// Id and label are the given string; builtInParameter is INVALID so lookups go by name.
        /// </summary>
        public RevitExternalAttributeDefinition(string stringId, BuiltInParameterGroup parameterGroup, bool isReadOnly)
        {
            StringId = stringId;
            Label = stringId;
            GroupLabel = LabelUtils.GetLabelFor(parameterGroup);
            builtInParameter = BuiltInParameter.INVALID;

            IsReadOnly = isReadOnly;
        }

        public BuiltInParameter BuiltInParameter
        {
            get { return builtInParameter; }
        }

        public override string LabelToolTipHint
        {
            get { return Label; }
        }

        /// <summary>
        /// An element that is no longer valid raises InvalidObjectException, which is turned into
        /// null; any other exception propagates to the caller.
        /// </summary>
        public Parameter GetParameterFrom(Element element)
        {
            try
            {
                Parameter parameter;
                if (builtInParameter != BuiltInParameter.INVALID)
                {
                    parameter = element.get_Parameter(builtInParameter);
                }
                else
                {
                    parameter = RevitUtils.GetParameter(element, StringId);
                }
                return parameter;
            }
            catch (InvalidObjectException)
            {
                return null;
            }
        }
    }
}
