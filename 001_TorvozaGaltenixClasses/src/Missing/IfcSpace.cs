namespace Torvoza.Galtenix.Classes
{
    /// <summary>An IFC space of the project's model; a room keeps the space it is linked to.</summary>
    public class IfcSpace
    {
        protected int nID;
        protected int nContainerId;
        protected string cGUID = "";
        protected Project oProject;
        protected Room oRoom;

        /// <summary>The space nId (its instance id in the model) of oProject's model, under the container nContainerId (0: none known).</summary>
        public IfcSpace(int nId, int nContainerId, Project oProject)
        {
            this.nID = nId;
            this.nContainerId = nContainerId;
            this.oProject = oProject;
        }

        public virtual int ID
        {
            get { return nID; }
        }

        /// <summary>The space's GlobalId in the model.</summary>
        public virtual string GUID
        {
            get { return cGUID; }
            set { cGUID = value ?? ""; }
        }

        /// <summary>The room of the database the space is linked to (null: none).</summary>
        public virtual Room Room
        {
            get { return oRoom; }
            set { oRoom = value; }
        }
    }
}
