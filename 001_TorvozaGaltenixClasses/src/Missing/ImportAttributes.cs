using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Imports one spreadsheet column into one attribute of the item: the cell is checked and
    /// converted by its type (ValidateData: "C" text, "N"/"P" number, "I"/"IP" whole number,
    /// "D" date, "S"/"SO" one of aOptions, "L" yes/no) and assigned to the item's symAssign. A cell
    /// that does not pass is logged by ValidateData and the row goes on.
    /// </summary>
    public class SimpleImportAttribute : ImportAttribute
    {
        protected __Symbol symAssign;
        protected string cType;
        protected __Array aOptions;

        public SimpleImportAttribute(string cName, __Symbol symAssign, string cType, Project oProject) : this(cName, symAssign, cType, oProject, null)
        {
        }

        public SimpleImportAttribute(string cName, __Symbol symAssign, string cType, Project oProject, __Array aOptions) : base(cName, oProject)
        {
            this.symAssign = symAssign;
            this.cType = cType;
            this.aOptions = aOptions;
        }

        /// <summary>The item attribute the column is assigned to.</summary>
        public virtual __Symbol AssignSymbol
        {
            get
            {
                return symAssign;
            }
        }

        public virtual string Type
        {
            get
            {
                return cType;
            }
        }

        public override string AttributeStringId
        {
            get
            {
                return symAssign.ToString();
            }
        }

        /// <summary>Assigns the checked value when it differs from the item's value.</summary>
        protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null, string cUPrefix = null)
        {
            __Usual uNew = uValue;
            if (!this.ValidateData(ref uNew, cType, aOptions))
            {
                return true;
            }
            __Usual uOld = VulcanRTFuncs.Functions.IVarGet(oItem, symAssign);
            if (uOld != uNew)
            {
                VulcanRTFuncs.Functions.IVarPut(oItem, symAssign, uNew);
                if (oLogger != null)
                {
                    oLogger.CurrentRowAffected = true;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Imports a room's zone of one zone type (cName): the cell must be one of aZoneOptions (the
    /// zones of that type) or empty.
    /// </summary>
    public abstract class AbstractRoomZoneImportAttribute : ImportAttribute
    {
        protected __Array aZoneOptions;

        public AbstractRoomZoneImportAttribute(string cName, Project oProject, __Array aZoneOptions) : base(cName, oProject)
        {
            this.aZoneOptions = aZoneOptions ?? new __Array();
        }
    }

    /// <summary>Imports a room template's (standard room's) zone of one zone type.</summary>
    public class StandardRoomZoneImportAttribute : AbstractRoomZoneImportAttribute
    {
        public StandardRoomZoneImportAttribute(string cName, Project oProject, __Array aZoneOptions) : base(cName, oProject, aZoneOptions)
        {
        }

        protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null, string cUPrefix = null)
        {
            string cNew = global::Library.Functions.FromExcelToString(uValue);
            // An empty cell is always allowed, even when it is not among the zone options.
            if (VulcanRTFuncs.Functions.AScan(aZoneOptions, cNew) == 0 && !VulcanRTFuncs.Functions.Empty(cNew))
            {
                oLogger.LogErrCol(this, global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_IS_NOT_VALID_OPTION"),
                    new __Array(new __Usual[] { "'" + cNew + "'", this._OptionsAsString(aZoneOptions) })));
                return true;
            }
            AbstractRoom oRoom = (AbstractRoom)oItem;
            if (global::Library.Functions.StrEquals(oRoom.GetZone(cName), cNew))
            {
                return true;
            }
            bool lOk = oRoom.SetZone(cName, cNew);
            if (lOk)
            {
                oLogger.CurrentRowAffected = true;
            }
            return lOk;
        }
    }
}
