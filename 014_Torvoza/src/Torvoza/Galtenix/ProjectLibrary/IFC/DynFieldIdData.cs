/*
 * Holds six strings that together identify a dynamic field: a property set name and property name,
 * plus flag, group, group element and field numbers kept as text. All six are set at construction
 * and read or replaced through plain virtual properties that do no checking, so null or empty
 * values are stored exactly as given.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
    /// <summary>
    /// LayoutKind.Auto lets the runtime choose the field order, so the declaration order of the six
    /// fields below does not fix any memory layout.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class DynFieldIdData
    {
        #region struct members
        string cPropertySetName;
        string cPropertyName;
        string cFlagNo;
        string cGroupNo;
        string cGroupElementNo;
        string cFieldNo;
        #endregion

        #region properties
        public virtual string PropertySetName
        {
            get
            {
                return cPropertySetName;
            }
            set
            {
                cPropertySetName = value;
            }
        }

        public virtual string FlagNo
        {
            get
            {
                return cFlagNo;
            }
            set
            {
                cFlagNo = value;
            }
        }
        public virtual string PropertyName
        {
            get
            {
                return cPropertyName;
            }
            set
            {
                cPropertyName = value;
            }
        }

        #endregion

        #region constructor
        /// <summary>
        /// Assigns through the virtual setters rather than the fields, so a subclass override of
        /// any setter runs here, before the subclass constructor body has run.
        /// </summary>
        public DynFieldIdData( string cPropertySetName, string cPropertyName, string cFlagNo, string cGroupNo, string cGroupElementNo, string cFieldNo )
        {
            this.PropertySetName = cPropertySetName;
            this.PropertyName = cPropertyName;
            this.FlagNo = cFlagNo;
            this.GroupNo = cGroupNo;
            this.GroupElementNo = cGroupElementNo;
            this.FieldNo = cFieldNo;
        }
        #endregion

        #region properties
        /// <summary>
        /// Like the properties above, each of these reads or writes only its own backing field.
        /// </summary>
        public virtual string GroupNo
        {
            get
            {
                return cGroupNo;
            }
            set
            {
                cGroupNo = value;
            }
        }
        public virtual string GroupElementNo
        {
            get
            {
                return cGroupElementNo;
            }
            set
            {
                cGroupElementNo = value;
            }
        }
        public virtual string FieldNo
        {
            get
            {
                return cFieldNo;
            }
            set
            {
                cFieldNo = value;
            }
        }
        #endregion
    }
}
