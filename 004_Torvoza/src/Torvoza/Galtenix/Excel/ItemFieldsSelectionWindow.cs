/*
 * List window for choosing which export attributes to include, with header and description texts.
 * Hide turns the list's checked state into the IsIncluded flag of every ExportAttribute in aItems
 * and counts the included ones in nNoAttribsToInclude, so those values are current only after the
 * window has been hidden. Description builds a localized prompt ending with the mandatory field
 * names, using NameMatchBlock to compare attributes by Name.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Vulcan;
using Vulcan.Windows;
using Vulcan.VO;
using Vulcan.Internal;

using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Excel
{
    public class ItemFieldsSelectionWindow : DBRecordListWindow
    {
        protected string cHeader;
        protected __Array aExcelExporters;
        protected ExcelExportWizard oExcelExportWizard;
        protected int nNoAttribsToInclude;
        

        public virtual string Description
        {
            get
            {
                string __retval;
                string cDesc = "";
                uint i;
                __Array aFilledMandFields = new __Array();
                ExportAttribute fieldAttrib;

                // The text always ends with the mandatory-fields label, even when no names follow
                // it.
                cDesc = Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_FIELDS_TO_INCLUDE_DESC") + "\r\n" +
                        Torvoza.Galtenix.Language.Language.GetLang("LANG_MANDATORY_FIELDS") + ": ";

                for (i = 1; (i <= VulcanRTFuncs.Functions.ALen(this.aExcelExporters)); i += 1)
                {
                    if (i == 1)
                        aFilledMandFields = null;
                    else
                    {
                        __Array aMandFields = null;
                        for (uint j = 1; (j <= VulcanRTFuncs.Functions.ALen(aMandFields)); j += 1)
                        {
                            fieldAttrib = (ExportAttribute)__Usual.ToObject(aMandFields.__GetElement((int)j - 1));
                            if (VulcanRTFuncs.Functions.AScan(aFilledMandFields, new NameMatchBlock(fieldAttrib)) == 0u)
                                VulcanRTFuncs.Functions.AAdd(aFilledMandFields, fieldAttrib);
                        }
                    }
                }

                // Names are joined with ", ", e.g. Name and Price give "Name, Price".
                for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aFilledMandFields); i += 1)
                {
                    fieldAttrib = (ExportAttribute)__Usual.ToObject(aFilledMandFields.__GetElement((int)i - 1));
                    if (i == 1)
                        cDesc += fieldAttrib.Name;
                    else
                        cDesc += ", " + fieldAttrib.Name;
                }

                return __retval = cDesc;
            }
        }

        public virtual __Usual Header
        {
            get
            {
                return this.cHeader;
            }
        }

        [ClipperCallingConvention(new string[] { "n", "p" })]
        public override __Usual Show(params __Usual[] uParameters)
        {
            __Usual n = default(__Usual);
            __Usual p = default(__Usual);
            __Array aTmp = new __Array();

            // Only the first two arguments are used, as n and p; missing ones stay NIL.
            if (uParameters != null && uParameters.Length > 0)
            {
                n = uParameters[0];
                if (uParameters.Length > 1)
                    p = uParameters[1];
            }

            base.Show(n, p);

            // After the base Show returns, the list's Items are replaced by a new empty array.
            this.Items = aTmp;

            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Usual Hide(params __Usual[] uParameters)
        {
            uint i;
            __Usual __retval;
            __Array aCheckedItems;
            ExportAttribute fieldAttrib;

            // Every item is reset first, so an attribute unchecked since the last Hide loses its
            // flag; without this pass, old IsIncluded values would remain.
            for (i = 1; i <= VulcanRTFuncs.Functions.ALen(this.aItems); i += 1)
            {
                fieldAttrib = (ExportAttribute)__Usual.ToObject(this.aItems.__GetElement((int)i - 1));
                fieldAttrib.IsIncluded = false;
            }

            // The count starts again at zero on every Hide, so it matches only the current checks.
            this.nNoAttribsToInclude = 0;

            aCheckedItems = this.ItemsChecked;

            // Example: five items with two checked leave those two IsIncluded, the other three
            // false, and nNoAttribsToInclude at 2.
            for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aCheckedItems); i += 1)
            {
                fieldAttrib = (ExportAttribute)__Usual.ToObject(aCheckedItems.__GetElement((int)i - 1));
                fieldAttrib.IsIncluded = true;
                this.nNoAttribsToInclude += 1;
            }

            __retval = base.Hide();

            return __retval;
        }

        /// <summary>
        /// One-argument codeblock for AScan. It is true when an element's Name instance variable
        /// equals the stored attribute's Name, so a field with the same name counts as found even
        /// when it is a different object.
        /// </summary>
        private sealed class NameMatchBlock : Codeblock
        {
            private ExportAttribute oAttrib;

            internal NameMatchBlock(ExportAttribute oAttrib) : base(1)
            {
                this.oAttrib = oAttrib;
            }

            public override __Usual Eval(params __Usual[] args)
            {
                __Usual item = Codeblock._BlockArg(args, 0);
                return (__Usual)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(item), "Name") == (__Usual)this.oAttrib.Name);
            }
        }
    }
}
