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

        protected System.Collections.Generic.Dictionary<string, Vulcan.__Usual> hProperties = new System.Collections.Generic.Dictionary<string, Vulcan.__Usual>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The value of the space's attribute named as in the IFC configuration (RoomFunctionNumber,
        /// Name …), as the model reader gave it (SetProperty); Name and GlobalId are the space's own.
        /// NIL when it was not read.
        /// </summary>
        public virtual Vulcan.__Usual GetProperty(Vulcan.__Symbol symAttribute)
        {
            string cAttribute = symAttribute.ToString();
            Vulcan.__Usual uValue;
            if (hProperties.TryGetValue(cAttribute, out uValue))
                return uValue;
            if (string.Equals(cAttribute, "Name", System.StringComparison.OrdinalIgnoreCase))
                return cName;
            if (string.Equals(cAttribute, "GlobalId", System.StringComparison.OrdinalIgnoreCase))
                return cGUID;
            return Vulcan.__Usual._NIL;
        }

        /// <summary>Keeps the value of the configured attribute cAttribute as read from the model.</summary>
        public virtual void SetProperty(string cAttribute, Vulcan.__Usual uValue)
        {
            hProperties[cAttribute] = uValue;
        }
    }
}
