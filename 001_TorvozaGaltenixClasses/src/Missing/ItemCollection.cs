using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A collection of records of one table: the table's name and the map from item attributes
    /// to its columns ({symbol, column, required} per attribute).
    /// </summary>
    public abstract class ItemCollection
    {
        protected Project oProject;
        protected string cTableName = "";
        protected __Array aAssignAttributeMap = new __Array();

        public ItemCollection(Project oProject)
        {
            this.oProject = oProject;
        }
    }
}
