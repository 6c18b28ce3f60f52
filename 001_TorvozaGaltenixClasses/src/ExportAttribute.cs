/*
 * Describes one column that can be exported or listed: its SQL select expression with an optional
 * alias, a label, a format and type, and its inclusion and position state in a list view. Although
 * it derives from DBRecord, Load and Save do nothing and return false, so instances live only in
 * memory and are filled through the constructor and setters. The constructor turns a numeric
 * include option into a ListViewColumnIncludeOption and sets IsIncluded from it. Reset later
 * restores both inclusion and position from IncludeOption and DefaultPosition.
 */
using System;
using Torvoza.Wpf.Controls;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
    public class ExportAttribute : DBRecord, IAttributeDefinition
    {
        /// <summary>Type 3: a column computed in the final select (not in the item table).</summary>
        public enum eAttributeType { CUSTOMDATA = 3 }

        #region Exposed Members
        #region Internal Attributes
        protected int nType = 0;
        /// <summary>
        /// Both positions start at 0; CurrentPosition is the working value, and Reset copies
        /// DefaultPosition back into it.
        /// </summary>
        int nCurrentPosition = 0;
        int nDefaultPosition = 0;
        ListViewColumnIncludeOption oIncludeOption;
        bool lIsIncluded = false;

        #region External Attributes
        protected String cAttributeSelect = "";
        protected String cLabel = "";
        protected String cSelectAs = "";
        protected String cFormatType = "";
        String cGroupName = "";
        String cHelpText = "";

        #endregion
        #endregion

        #region Constructor
        public ExportAttribute(String cAttributeSelect, String cSelectAs, String cLabel,
                                     Int32 nIncludeOption, Int32 nType, String cFormatType) : base(0, null)
        {
            this.cAttributeSelect = cAttributeSelect;
            this.cSelectAs = cSelectAs;
            this.cLabel = cLabel;
            this.nType = nType;
            this.cFormatType = cFormatType;
            SetIncludeOption(nIncludeOption);
            // Default and Included columns start shown, while NotIncluded and NotListed columns
            // start hidden.
            IsIncluded = (oIncludeOption == ListViewColumnIncludeOption.Default) || (oIncludeOption == ListViewColumnIncludeOption.Included);
        }
        #endregion

        #region Class Methods
        public String AttributeSelect
        {
            get
            {
                String cAux = cAttributeSelect;
                return cAux;
            }
        }
        public int DefaultPosition
        {
            get
            {
                return nDefaultPosition;
            }
            set
            {
                nDefaultPosition = value;
            }
        }
        public String FormatType
        {
            get
            {
                return cFormatType;
            }
        }

        public sealed override String Name
        {
            get { return cLabel; }
        }  
        public String Label
        {
            get { return cLabel; }
            set { cLabel = value; }
        }

        public override Boolean Load(SQLQuery oQuery)
        {
            Boolean lLoad = false;
            return lLoad;
        }
        public String HelpText
        {
            get { return cHelpText; }
            set { cHelpText = value; }
        }
        public String SelectAs
        {
            get
            {
                // Example: the select "t.name" with the alias "cust" gives "t.name AS cust", and
                // with an empty alias just "t.name".
                String cAux = cAttributeSelect + (Functions.Empty(cSelectAs) ? "" : " AS " + cSelectAs);
                return cAux;
            }
        }

        void SetIncludeOption(Int32 nIncludeOption)
        {
            // 1 maps to Default, 2 to NotIncluded and 3 to Included; every other number, 0
            // included, makes the column NotListed.
            switch (nIncludeOption)
            {
                case 1:
                    oIncludeOption = ListViewColumnIncludeOption.Default;
                    break;
                case 2:
                    oIncludeOption = ListViewColumnIncludeOption.NotIncluded;
                    break;
                case 3:
                    oIncludeOption = ListViewColumnIncludeOption.Included;
                    break;
                default:
                    oIncludeOption = ListViewColumnIncludeOption.NotListed;
                    break;
            }
        }
        public String SelectName
        {
            get
            {
                // The name the column has in the result set: the alias when one is set, otherwise
                // the raw expression, e.g. "cust" for "t.name AS cust".
                String cAux = Functions.Empty(cSelectAs) ? cAttributeSelect :cSelectAs ;
                return cAux;
            }
        }
        public Int32 Type
        {
            get
            {
                return nType;
            }
        }
        #endregion

        public override Boolean Save()
        {
            Boolean lSave = false;
            return lSave;
        }

        #region Exposed Methods
        public Int32 CurrentPosition
        {
            get { return nCurrentPosition; }
            set { nCurrentPosition = value; }
        }

        public ListViewColumnIncludeOption IncludeOption
        {
            get { return oIncludeOption; }
            // Setting IncludeOption does not change IsIncluded; the new option takes effect only
            // on the next Reset.
            set { oIncludeOption = value; }
        }

        public String GroupName
        {
            get { return cGroupName; }
            set { cGroupName = value; }
        }

        public Boolean IsIncluded
        {
            get { return lIsIncluded; }
            set { lIsIncluded = value; }
        }

        public void Reset()
        {
            // Reapplies the constructor's rule to the current IncludeOption, discarding any
            // IsIncluded or CurrentPosition changes made since then.
            if (IncludeOption == ListViewColumnIncludeOption.Included || IncludeOption == ListViewColumnIncludeOption.Default)
                IsIncluded = true;
            else
                IsIncluded = false;
            nCurrentPosition = nDefaultPosition;
        }
        #endregion
        #endregion
    }
}
