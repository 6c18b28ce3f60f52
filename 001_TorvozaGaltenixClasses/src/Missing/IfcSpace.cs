namespace Torvoza.Galtenix.Classes
{
    /// <summary>An IFC space of the project's model; a room keeps the space it is linked to.</summary>
    public class IfcSpace : IfcRoot
    {
        protected int nContainerId;
        protected Room oRoom;

        /// <summary>The space nId (its instance id in the model) of oProject's model, under the container nContainerId (0: none known).</summary>
        public IfcSpace(int nId, int nContainerId, Project oProject) : base(nId, oProject)
        {
            this.nContainerId = nContainerId;
        }

        /// <summary>The room of the database the space is linked to (null: none).</summary>
        public virtual Room Room
        {
            get { return oRoom; }
            set { oRoom = value; }
        }

        /// <summary>
        /// Gives the linked room what the space holds before the room is saved: a new room
        /// (lExistingRoom false) or a room without a name takes the space's name.
        /// </summary>
        public virtual void _Save(bool lExistingRoom)
        {
            if (oRoom != null && !string.IsNullOrEmpty(cName) && (!lExistingRoom || string.IsNullOrEmpty(oRoom.Name)))
            {
                oRoom.Name = cName;
            }
        }

        /// <summary>Gives the linked (existing) room what the space holds, as read back from the model.</summary>
        public override bool Save()
        {
            _Save(true);
            return true;
        }
    }
}
