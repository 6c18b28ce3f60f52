/*
 * Lists the Revit attributes available on MEP spaces for mapping to Galtenix. Instances come only
 * from Create, which keeps the command data and looks up the spaces category once. That category
 * is exposed as a property and is also used to query the document's instance parameters.
 * GetAllExternalAttributeDefinitions returns a fixed catalogue: built-in space parameters, two
 * name-based definitions and one computed definition, then the custom occupiable, people count and
 * model name attributes. It then appends every instance parameter definition bound to the spaces
 * category in the current document.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using Torvoza.Galtenix.Addins.Classes;

using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.Classes
{
    class RevitExternalSpaceAttributeManager :
        IExternalAttributeManager
    {
        /// <summary>
        /// Kept for its Document, which GetAllExternalAttributeDefinitions queries on each call.
        /// </summary>
        private readonly IRevitCommandData commandData;
        /// <summary>
        /// Looked up once at construction from the MEP spaces built-in category.
        /// </summary>
        private readonly Category category;


        private RevitExternalSpaceAttributeManager(IRevitCommandData data)
        {
            this.commandData = data;
            this.category = data.Document.Settings.Categories.get_Item(BuiltInCategory.OST_MEPSpaces);

        }

        /// <summary>
        /// This is the only way to build an instance, because the constructor is private.
        /// </summary>
        internal static RevitExternalSpaceAttributeManager Create(IRevitCommandData data)
        {
            return new RevitExternalSpaceAttributeManager(data);
        }

        public Category Category
        {
            get { return this.category; }
        }

        public bool SupportsAttributeCreation
        {
            get { return true; }
        }

        /// <summary>
        /// Builds a new list on each call. The fixed entries come first, followed by the document
        /// parameters in the order RevitUtils returns them.
        /// </summary>
        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            List<IExternalAttributeDefinition> list = new List<IExternalAttributeDefinition>();
            // Each entry pairs a built-in parameter, given by its raw enum value, with a parameter
            // group and a boolean flag, and passes all three to RevitExternalAttributeDefinition
            // unchanged.
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1010106), (BuiltInParameterGroup)(-5000100), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006902), (BuiltInParameterGroup)(-5000101), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006920), (BuiltInParameterGroup)(-5000101), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006928), (BuiltInParameterGroup)(-5000101), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006925), (BuiltInParameterGroup)(-5000119), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006924), (BuiltInParameterGroup)(-5000119), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006922), (BuiltInParameterGroup)(-5000119), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006917), (BuiltInParameterGroup)(-5000101), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006901), (BuiltInParameterGroup)(-5000100), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006900), (BuiltInParameterGroup)(-5000100), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006921), (BuiltInParameterGroup)(-5000101), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1012113), (BuiltInParameterGroup)(-5000114), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114328), (BuiltInParameterGroup)(-5000100), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114327), (BuiltInParameterGroup)(-5000100), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114180), (BuiltInParameterGroup)(-5000127), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114194), (BuiltInParameterGroup)(-5000127), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114195), (BuiltInParameterGroup)(-5000127), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114176), (BuiltInParameterGroup)(-5000127), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114178), (BuiltInParameterGroup)(-5000127), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114177), (BuiltInParameterGroup)(-5000127), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114252), (BuiltInParameterGroup)(-5000127), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114196), (BuiltInParameterGroup)(-5000127), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140035), (BuiltInParameterGroup)(-5000124), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140031), (BuiltInParameterGroup)(-5000124), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140033), (BuiltInParameterGroup)(-5000124), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140030), (BuiltInParameterGroup)(-5000124), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140032), (BuiltInParameterGroup)(-5000124), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140029), (BuiltInParameterGroup)(-5000124), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114222), (BuiltInParameterGroup)(-5000125), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114221), (BuiltInParameterGroup)(-5000125), false));
            // These two entries are identified by parameter name instead of a built-in id.
            list.Add(new RevitExternalAttributeDefinition("Actual Lighting Load", (BuiltInParameterGroup)(-5000125), true));
            list.Add(new RevitExternalAttributeDefinition("Actual Other Load", (BuiltInParameterGroup)(-5000125), true));
            // Computed entry whose value comes from the lambda reading ActualPowerLoad. The lambda
            // casts to Space, so any other object throws InvalidCastException. The third argument
            // is passed as null.
            list.Add(new CustomAttributeDefinition("Actual Power Load", "Actual Power Load", (string)null, LabelUtils.GetLabelFor((BuiltInParameterGroup)(-5000125)), o => ((Space)o).ActualPowerLoad));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114171), (BuiltInParameterGroup)(-5000129), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114253), (BuiltInParameterGroup)(-5000129), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114384), (BuiltInParameterGroup)(-5000129), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114283), (BuiltInParameterGroup)(-5000129), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114256), (BuiltInParameterGroup)(-5000129), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114330), (BuiltInParameterGroup)(-5000129), false));
            // A custom definition with its own read and write logic takes the place of a plain
            // parameter mapping here.
            list.Add(new MEPSpaceIsOccupiableAttribute());
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114284), (BuiltInParameterGroup)(-5000129), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114172), (BuiltInParameterGroup)(-5000129), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114254), (BuiltInParameterGroup)(-5000129), false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114251), (BuiltInParameterGroup)(-5000129), true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114255), (BuiltInParameterGroup)(-5000129), true));
            // The people count and model name attributes are the last of the fixed entries.
            list.Add(new MEPSpaceNumberOfPeopleAttribute());
            list.Add(new ModelNameAttribute());
            // RevitUtils takes a list of categories, so the single spaces category is wrapped in
            // one.
            List<Category> cats = new List<Category>();
            cats.Add(category);

            // Every instance parameter definition bound to spaces in the document is appended
            // without any duplicate check against the fixed entries.
            foreach (Definition d in RevitUtils.GetInstanceParameterDefinitions(cats, commandData.Document))
            {
                RevitExternalAttributeDefinition exDef = new RevitExternalAttributeDefinition(d);
                list.Add(exDef);
            }



            return list;
        }

        /// <summary>
        /// Takes no action, so this manager leaves unchanged any configured element whose external
        /// attribute is missing.
        /// </summary>
        public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
        {
        }
    }
}
