namespace Torvoza.Galtenix.Classes
{
    /// <summary>An object of the project's IFC model as the client shows it (space, zone …).</summary>
    public class IfcObject : global::Library.Interface.il_IfcObject
    {
        protected int nID;
        protected string cGUID = "";
        protected Project oProject;

        /// <summary>The object nId (its instance id in the model) of oProject's model, under the container nContainerId (0: none known).</summary>
        public IfcObject(int nId, int nContainerId, Project oProject)
        {
            this.nID = nId;
            this.nContainerId = nContainerId;
            this.oProject = oProject;
        }

        protected int nContainerId;

        public virtual int ID
        {
            get { return nID; }
        }

        /// <summary>The object's GlobalId in the model.</summary>
        public virtual string GUID
        {
            get { return cGUID; }
            set { cGUID = value ?? ""; }
        }
    }

    /// <summary>An IFC space of the model; a room keeps the space it is linked to.</summary>
    public class IfcSpace : IfcObject
    {
        protected Room oRoom;

        public IfcSpace(int nId, int nContainerId, Project oProject) : base(nId, nContainerId, oProject)
        {
        }

        /// <summary>The room of the database the space is linked to (null: none).</summary>
        public virtual Room Room
        {
            get { return oRoom; }
            set { oRoom = value; }
        }
    }
}
