/*
 * Supplies the attribute definitions for the Project Information category of the document in the
 * command data. It also reads and writes the model name and a login-prompt flag on that document's
 * ProjectInformation element. The definition list is built on the first request from eleven
 * built-in identity parameters, followed by every instance parameter the document binds to the
 * category, and is then cached in a field. Model-name access creates a fresh ModelNameAttribute
 * each time, so it shares no state with the cached list. The prompt flag lives in a Yes/No shared
 * parameter that the setter requests on the category before writing.
 */
#region

using System.Collections.Generic;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;

#endregion

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalProjectInformationAttributeManager : IExternalAttributeManager
    {
        readonly IRevitCommandData revitData;
        /// <summary>
        /// Name of the shared Yes/No parameter on ProjectInformation that holds the
        /// PromptLoginOnDocumentOpen flag; both the getter and the setter look the parameter up by
        /// this name.
        /// </summary>
        const string PromptLogin = "galtenix_login_on_open";

        List<IExternalAttributeDefinition> attributes;
        readonly Category category;

        public RevitExternalProjectInformationAttributeManager(IRevitCommandData data)
        {
            revitData = data;
            // Resolved once at construction; it scopes both the custom parameter lookup and the
            // shared parameter creation below.
            category = data.Document.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation);
        }

        public Category Category => category;

        public bool SupportsAttributeCreation => true;

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // Later calls return this same list, so parameters bound to the category after the
            // first call are not picked up by this instance.
            if (attributes != null) return attributes;

            attributes = new List<IExternalAttributeDefinition>
            {
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_NAME,
                    BuiltInParameterGroup.PG_IDENTITY_DATA),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_NUMBER,
                    BuiltInParameterGroup.PG_IDENTITY_DATA),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_ORGANIZATION_NAME,
                    BuiltInParameterGroup.PG_IDENTITY_DATA),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_ORGANIZATION_DESCRIPTION,
                    BuiltInParameterGroup.PG_IDENTITY_DATA),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_STATUS,
                    BuiltInParameterGroup.PG_IDENTITY_DATA),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_ADDRESS,
                    BuiltInParameterGroup.PG_IDENTITY_DATA),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_ISSUE_DATE,
                    BuiltInParameterGroup.PG_IDENTITY_DATA),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_BUILDING_NAME,
                    BuiltInParameterGroup.PG_IDENTITY_DATA),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_AUTHOR,
                    BuiltInParameterGroup.PG_IDENTITY_DATA),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_LOCATION,
                    BuiltInParameterGroup.PG_IDENTITY_DATA),
                new RevitExternalAttributeDefinition(BuiltInParameter.CLIENT_NAME,
                    BuiltInParameterGroup.PG_IDENTITY_DATA)
            };

            var doc = revitData.Document;

            // Custom instance parameters bound to Project Information are appended after the
            // eleven built-ins, so the built-ins always come first in the returned order.
            IList<Definition> customParameterDefinitions =
                RevitUtils.GetInstanceParameterDefinitions(new List<Category> {this.category}, doc);

            foreach (var definition in customParameterDefinitions)
            {
                var attribute = new RevitExternalAttributeDefinition(definition);
                attributes.Add(attribute);
            }

            return attributes;
        }

        public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
        {
        }

        public string GetModelName()
        {
            var modelNameAttribute = new ModelNameAttribute();
            var paramValue = modelNameAttribute.GetValueFrom(revitData.Document.ProjectInformation);

            return DBUtil.ToString(paramValue);
        }

        public void SetModelName(string name)
        {
            var modelNameAttribute = new ModelNameAttribute();

            modelNameAttribute.SetValueTo(revitData.Document.ProjectInformation, name);
        }

        public IList<string> GetLinkedModelNames(IRevitCommandData data)
        {
            var result = new List<string>();
            var instanceAttribute = new ModelNameAttribute();

            // Uses the command data passed in, not the stored one. Linked documents whose
            // ProjectInformation yields a null model name are skipped rather than added as empty
            // entries.
            var linkedDocumentInstances = LinkedModelsManager.GetAllLinkedDocumentInstances(data);
            foreach (var linkedModelData in linkedDocumentInstances)
            {
                var value = instanceAttribute.GetValueFrom(linkedModelData.Document.ProjectInformation);

                if (value != null)
                {
                    result.Add(value.ToString());
                }
            }

            return result;
        }

        public bool PromptLoginOnDocumentOpen
        {
            get
            {
                // With no ProjectInformation element, or no parameter of this name, the flag reads
                // as false; only a stored integer of exactly 1 reads as true.
                var parameter = revitData.Document.ProjectInformation != null
                    ? RevitUtils.GetParameter(revitData.Document.ProjectInformation, PromptLogin)
                    : null;

                return parameter != null && parameter.AsInteger() == 1;
            }
            set
            {
                var boolParamInfo = new RevitUtils.SharedParameterInfo
                {
                    name = PromptLogin, type = ParameterType.YesNo
                };

                // The order matters: the shared parameter is requested for the Project Information
                // category first, and only then looked up and set.
                RevitUtils.CreateInstanceSharedParameters(new[] {boolParamInfo}, this.category, revitData.Document);

                var parameter = RevitUtils.GetParameter(revitData.Document.ProjectInformation, PromptLogin);

                // True is stored as 1 and false as 0, which matches the getter's test for 1.
                parameter.Set(value ? 1 : 0);
            }
        }
    }
}
