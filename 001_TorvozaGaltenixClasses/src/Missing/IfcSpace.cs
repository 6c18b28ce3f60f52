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

        /// <summary>
        /// The value of the space's attribute symName as the project's IFC configuration names it
        /// for IfcSpace (e.g. #ACTUALSQM, #ROOMFUNCTIONNUMBER), read from the model by the space's
        /// GlobalId (once; kept). NIL when there is no model, no such configuration entry or no value.
        /// </summary>
        public virtual Vulcan.__Usual GetProperty(Vulcan.__Symbol symName)
        {
            string cName = symName.ToString();
            if (hProperties == null)
                hProperties = new System.Collections.Hashtable(System.StringComparer.OrdinalIgnoreCase);
            if (hProperties.ContainsKey(cName))
                return (Vulcan.__Usual)hProperties[cName];
            Vulcan.__Usual uValue = Vulcan.__Usual._NIL;
            Torvoza.Galtenix.Library.EDMIConnection oConnection = oProject == null ? null : oProject.EDM;
            if (oConnection != null && oConnection.Configuration != null && oConnection.Query != null && !string.IsNullOrEmpty(cGUID))
            {
                Torvoza.Galtenix.Library.IfcConfigurationAttribute oAttribute = oConnection.Configuration.GetAttribute("IfcSpace", cName);
                if (oAttribute != null)
                {
                    edmiNET.edmiCOM.QueryResult oQ = oConnection.Query.SelectInstances("IfcSpace", oAttribute.GetEdmiSelect(""), "GlobalId = '" + cGUID.Replace("'", "''") + "'", 0, 0);
                    if (oConnection.Success() && oQ.NumberOfRows > 0)
                    {
                        string cValue = oQ.CellTextByName(0, oAttribute.SelectAs);
                        // A number when the configuration types the attribute as one (areas), else the text.
                        if (cValue != null)
                            uValue = _IsNumericType(oAttribute.DataType) ? new Vulcan.__Usual(new Vulcan.__VOFloat((double)VulcanRTFuncs.Functions.Val(cValue))) : (Vulcan.__Usual)cValue;
                    }
                }
            }
            hProperties[cName] = uValue;
            return uValue;
        }

        protected System.Collections.Hashtable hProperties;

        private static bool _IsNumericType(string cDataType)
        {
            string c = (cDataType ?? "").Trim().ToUpperInvariant();
            return c == "N" || c == "F" || c.StartsWith("NUM") || c.StartsWith("FLOAT") || c.StartsWith("DOUBLE") || c.StartsWith("DEC") || c.StartsWith("REAL");
        }
    }
}
