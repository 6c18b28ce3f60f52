/*
 * Supplies the attribute definitions that can be mapped for family types within a chosen set of
 * Revit categories, and keeps track of which categories are current. The category set comes from a
 * comma-separated list of names on the current project, and falls back to a fixed list of built-in
 * categories when that list is empty or matches nothing. SetCurrentCategories writes the list
 * back. GetAllExternalAttributeDefinitions combines custom identity definitions, a fixed run of
 * built-in parameters and the type parameters found for the current categories.
 * GetDefinitionFromExternalAttributeDefinition finds a definition again among those type
 * parameters by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalArticleAttributeManager : IExternalAttributeManager
    {
        private readonly IRevitCommandData data;
        public bool SupportsAttributeCreation
        {
            get { return true; }
        }
        public static IList<Category> GetDefaultCategories(IRevitCommandData data)
        {
            return GetDefaultCategories(data.Document);
        }

        /// <summary>
        /// Resolves the stored names against the document's categories and silently skips names the
        /// document does not have. If the string is null or empty, or no name matches, the built-in
        /// default list is returned instead of an empty one.
        /// </summary>
        public static IList<Category> GetDefaultCategories(Document doc)
        {
            var categories = new List<Category>();
            Categories allCategories = doc.Settings.Categories;
            var familyCategoriesString = CSProject.CurrentInstance.CurrentFamilySymbolCategories;
            if (!string.IsNullOrEmpty(familyCategoriesString))
            {
                // Split does not trim, so each entry must match a category name exactly as
                // written, including any spaces.
                var arrCategories = familyCategoriesString.Split(',');
                if (arrCategories.Any())
                {
                    foreach (var c in arrCategories)
                    {
                        if (allCategories.Contains(c))
                        {
                            categories.Add(allCategories[c]);
                        }
                    }
                    if (categories.Any())
                    {
                        return categories;
                    }
                }
            }
            return GetSystemDefaultCategories(doc);
        }

        public static IList<Category> GetSystemDefaultCategories(Document doc)
        {
            var categories = new List<Category>();
            Categories allCategories = doc.Settings.Categories;
            // The fixed fallback consists of these five built-in categories, in this order.
            categories.Add(allCategories.get_Item(BuiltInCategory.OST_FurnitureSystems));
            categories.Add(allCategories.get_Item(BuiltInCategory.OST_Casework));
            categories.Add(allCategories.get_Item(BuiltInCategory.OST_Furniture));
            categories.Add(allCategories.get_Item(BuiltInCategory.OST_SpecialityEquipment));
            categories.Add(allCategories.get_Item(BuiltInCategory.OST_PlumbingFixtures));
            return categories;
        }

        /// <summary>
        /// Joins the category names with commas and no spaces, so GetDefaultCategories can split
        /// them back into exact names. Example: Furniture and Casework become "Furniture,Casework".
        /// With saveToDb the string is stored as an application preference and the registry entry
        /// is cleared; otherwise the string is kept only in the registry.
        /// </summary>
        public static void SetCurrentCategories(IEnumerable<Category> categories, bool saveToDb)
        {
            var currentCategoriesString =
                string.Join(",",
                            categories.Select(c => c.Name).ToArray());
            CSProject.CurrentInstance.CurrentFamilySymbolCategories = currentCategoriesString;
            if (saveToDb)
            {
                CSProject.CurrentInstance.CsAppData.SetPreferenceValue("revitplugin-family-categories",
                                                                       currentCategoriesString);
                Registry.WriteString(Registry.Key.ArticleCategories, string.Empty);
            }
            else
            {
                Registry.WriteString(Registry.Key.ArticleCategories, currentCategoriesString);
            }
        }

        /// <summary>
        /// Lists the choosable categories: model categories that accept bound parameters and are
        /// not tag categories, sorted by name.
        /// </summary>
        public static IList<Category> GetAllCategories(IRevitCommandData data)
        {
            var allCategories = data.Document.Settings.Categories;

            return
                allCategories.Cast<Category>().Where(
                    c => c.CategoryType == CategoryType.Model && c.AllowsBoundParameters && !c.IsTagCategory).OrderBy(
                        c => c.Name).ToList();
        }

        /// <summary>
        /// Sets the scope for the type-parameter lookups below, and it is read again on each
        /// lookup, so replacing it changes later results.
        /// </summary>
        public IList<Category> Categories { get; set; }

        /// <summary>
        /// Resolves the categories once, at construction, from the project's current setting.
        /// </summary>
        public RevitExternalArticleAttributeManager(IRevitCommandData data)
            : this(data, GetDefaultCategories(data))
        {
            
        }

        public RevitExternalArticleAttributeManager(IRevitCommandData data, IList<Category> categories)
        {
            this.data = data;
            Categories = categories;
        }

        /// <summary>
        /// Builds the list in a fixed order: five custom identity definitions, then seventeen
        /// built-in parameters, then one definition per type parameter of the current categories.
        /// </summary>
        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            var definitionsList = new List<IExternalAttributeDefinition>();

            definitionsList.Add(new FamilySymbolNameAttributeDefinition(data.Document));
            definitionsList.Add(new FamilySymbolFamilyNameAttributeDefinition(data.Document));
            definitionsList.Add(new FamilySymbolCategoryNameAttributeDefinition(data.Document));
            definitionsList.Add(new FamilySymbolAndTypeNameAttributeDefinition(data.Document));
            definitionsList.Add(new FamilySymbolAndTypeNameAttributeDefinition2(data.Document));
            // Each built-in entry gives its parameter and group as raw enum values; the third
            // argument sets IsReadOnly, and the group supplies the GroupLabel.
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1002502), (BuiltInParameterGroup)(-5000100), true));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1002503), (BuiltInParameterGroup)(-5000100), true));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001205), (BuiltInParameterGroup)(-5000100), false));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1002501), (BuiltInParameterGroup)(-5000100), true));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1002500), (BuiltInParameterGroup)(-5000100), true));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1010103), (BuiltInParameterGroup)(-5000100), false));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1010109), (BuiltInParameterGroup)(-5000100), false));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1010105), (BuiltInParameterGroup)(-5000100), false));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1010104), (BuiltInParameterGroup)(-5000100), false));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1010108), (BuiltInParameterGroup)(-5000100), false));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001203), (BuiltInParameterGroup)(-5000100), false));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140422), (BuiltInParameterGroup)(-5000100), false));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001405), (BuiltInParameterGroup)(-5000100), false));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001300), (BuiltInParameterGroup)(-5000101), true));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001301), (BuiltInParameterGroup)(-5000101), true));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001302), (BuiltInParameterGroup)(-5000101), true));
            definitionsList.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001206), (BuiltInParameterGroup)(-5000100), false));

            // Type parameters are identified by their definition name, which is what
            // GetDefinitionFromExternalAttributeDefinition later matches on.
            var definitions = GetDefinitions();
            foreach (var typeDefinition in definitions)
            {
                var re = new RevitExternalAttributeDefinition(typeDefinition);
                definitionsList.Add(re);
            }
            return definitionsList;
        }

        /// <summary>
        /// Does nothing, so a configuration element whose external attribute is not found is left
        /// unchanged.
        /// </summary>
        public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
        {
        }

        /// <summary>
        /// Queried anew on every call, so the result always reflects the current Categories and
        /// document.
        /// </summary>
        private IEnumerable<Definition> GetDefinitions()
        {
            return RevitUtils.GetTypeParameterDefinitions(Categories, data.Document);
        }


        /// <summary>
        /// Compares StringId with the names of the current type parameters and returns the first
        /// match. Built-in entries, whose StringId starts with "BuiltInParameter.", find nothing
        /// here unless a type parameter has that exact name. A null argument or no match gives
        /// null.
        /// </summary>
        public Autodesk.Revit.DB.Definition GetDefinitionFromExternalAttributeDefinition(
            IExternalAttributeDefinition externalAttributeDefinition)
        {
            if (externalAttributeDefinition == null)
            {
                return null;
            }

            var definition = GetDefinitions();
            foreach (var d in definition)
            {
                if (d.Name == externalAttributeDefinition.StringId)
                {
                    return d;
                }
            }
            return null;
        }
    }
}
