namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// An object of the project's IFC model (space, element, element type): its instance id in the
    /// model, GlobalId and name. It is not a row of the database: Save gives what the object holds
    /// to the database item it is linked to (see the subclasses), Load reads nothing. A level item:
    /// the model's spatial structure (project, site, building, storey) hangs in the room tree.
    /// </summary>
    public abstract class IfcRoot : LevelItem
    {
        protected string cGUID = "";

        /// <summary>The instance nId of oProject's model.</summary>
        public IfcRoot(int nId, Project oProject) : base(nId, "", oProject)
        {
        }

        /// <summary>The object's GlobalId in the model.</summary>
        public virtual string GUID
        {
            get { return cGUID; }
            set { cGUID = value ?? ""; }
        }

        public override bool Save()
        {
            return true;
        }

        public override bool Load(SQLQuery oQuery)
        {
            return false;
        }
    }
}
