/*
 * Describes the Revit attributes that area elements offer for syncing. Instances are made only
 * through Create, which reads the Areas category from the document once.
 * GetAllExternalAttributeDefinitions then joins a fixed set of built-in parameters and the model
 * name attribute with every instance parameter defined for that category.
 */
using System.Collections.Generic;

using static EnumerableExtensions;

using Torvoza.Galtenix.Addins.Classes;

using Autodesk.Revit.DB;


namespace Torvoza.Galtenix.Revit.Classes
{
    internal class RevitExternalAreaAttributeManager : IExternalAttributeManager
    {
        private readonly IRevitCommandData revitData;
        private readonly Category category;


        private RevitExternalAreaAttributeManager(IRevitCommandData data)
        {
            this.revitData = data;
            // The category is fetched once at construction and reused by every later call on this
            // manager.
            this.category = data.Document.Settings.Categories[BuiltInCategory.OST_Areas];
        }

        internal static RevitExternalAreaAttributeManager Create(IRevitCommandData data)
        {
            return new RevitExternalAreaAttributeManager(data);
        }

        public Category Category
        {
            get
            {
                return category;
            }
        }
        
        #region IExternalAttributeManager

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // The fixed entries come first, so callers see built-in parameters before project
            // parameters. Entries flagged isReadOnly, such as the area, are marked read-only.
            List<IExternalAttributeDefinition> res = new List<IExternalAttributeDefinition>
                                                         {
                                                             new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, BuiltInParameterGroup.PG_IDENTITY_DATA),
                                                             new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_AREA, (BuiltInParameterGroup)(-5000101), isReadOnly:true),
                                                             new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NAME, BuiltInParameterGroup.PG_IDENTITY_DATA),
                                                             new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NUMBER, BuiltInParameterGroup.PG_IDENTITY_DATA),
                                                             new RevitExternalAttributeDefinition((BuiltInParameter)(-1006917), (BuiltInParameterGroup)(-5000101), isReadOnly:true),
                                                             new RevitExternalAttributeDefinition((BuiltInParameter)(-1006928), (BuiltInParameterGroup)(-5000101), isReadOnly:true),
                                                             new ModelNameAttribute()
                                                         };


            Document doc = this.revitData.Document;
            // GetInstanceParameterDefinitions takes a category list, so the single Areas category
            // is wrapped in a list of one.
            IList<Category> categoryList = new List<Category>();
            categoryList.Add(this.category);

            var definitions = RevitUtils.GetInstanceParameterDefinitions(categoryList, doc);
            foreach (Definition def in definitions)
            {
                // Each parameter definition found on the Areas category becomes one more entry
                // after the fixed ones.
                RevitExternalAttributeDefinition extToAdd = new RevitExternalAttributeDefinition(def);
                res.Add(extToAdd);
            }

            return res;
        }

        public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
        {
            
        }


        public bool SupportsAttributeCreation { get { return true; } }


      

        #endregion //IExternalAttributeManager

    }
}
