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
            // Not given by the reader (e.g. #ACTUALSQM): read from the model by the space's GlobalId, once.
            uValue = _ReadPropertyFromModel(cAttribute);
            hProperties[cAttribute] = uValue;
            return uValue;
        }

        /// <summary>
        /// The attribute cAttribute as the project's IFC configuration names it for IfcSpace, read from
        /// the model by the space's GlobalId: a number when the configuration types it as one (areas),
        /// else the text; NIL without a model, such an entry or a value.
        /// </summary>
        protected virtual Vulcan.__Usual _ReadPropertyFromModel(string cAttribute)
        {
            Torvoza.Galtenix.Library.EDMIConnection oConnection = oProject == null ? null : oProject.EDM;
            if (oConnection == null || oConnection.Configuration == null || oConnection.Query == null || string.IsNullOrEmpty(cGUID))
                return Vulcan.__Usual._NIL;
            Torvoza.Galtenix.Library.IfcConfigurationAttribute oAttribute = oConnection.Configuration.GetAttribute("IfcSpace", cAttribute);
            if (oAttribute == null)
                return Vulcan.__Usual._NIL;
            edmiNET.edmiCOM.QueryResult oQ = oConnection.Query.SelectInstances("IfcSpace", oAttribute.GetEdmiSelect(""), "GlobalId = '" + cGUID.Replace("'", "''") + "'", 0, 0);
            if (!oConnection.Success() || oQ.NumberOfRows == 0)
                return Vulcan.__Usual._NIL;
            string cValue = oQ.CellTextByName(0, oAttribute.SelectAs);
            if (cValue == null)
                return Vulcan.__Usual._NIL;
            return _IsNumericType(oAttribute.DataType) ? new Vulcan.__Usual(new Vulcan.__VOFloat((double)VulcanRTFuncs.Functions.Val(cValue))) : (Vulcan.__Usual)cValue;
        }

        private static bool _IsNumericType(string cDataType)
        {
            string c = (cDataType ?? "").Trim().ToUpperInvariant();
            return c == "N" || c == "F" || c.StartsWith("NUM") || c.StartsWith("FLOAT") || c.StartsWith("DOUBLE") || c.StartsWith("DEC") || c.StartsWith("REAL");
        }

        /// <summary>Keeps the value of the configured attribute cAttribute as read from the model.</summary>
        public virtual void SetProperty(string cAttribute, Vulcan.__Usual uValue)
        {
            hProperties[cAttribute] = uValue;
        }

        /// <summary>The room function number the space carries in the model (its configured RoomFunctionNumber attribute); "" when none.</summary>
        public virtual string RoomFunctionNumber
        {
            get
            {
                Vulcan.__Usual uValue = GetProperty(new Vulcan.__Symbol("RoomFunctionNumber"));
                return uValue.IsNil ? "" : VulcanRTFuncs.Functions.AsString(uValue);
            }
        }
    }
}
