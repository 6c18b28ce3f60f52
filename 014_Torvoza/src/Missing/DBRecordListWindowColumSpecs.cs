using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

// DBRecordListWindowCommon (DBRecordListWindows.cs): columns given as the VO list arrays
// aListViewColum* (LifeTimeCostListWindow).

namespace Torvoza.Galtenix.Classes
{
    public abstract partial class DBRecordListWindowCommon
    {
        /// <summary>
        /// Columns given as parallel arrays (set before BuildListView): a field is the name of a
        /// variable of the record (e.g. "Year"), {1, #Method, uParam} (a method of the record
        /// called with uParam) or {2, #Object, "Var"} (a variable of an object the record gives,
        /// e.g. {2, #ITEM, "Name"}); names are the headings, types the formats ("N", "Price", …;
        /// default "C"), widths in characters (default 10).
        /// </summary>
        protected __Array aListViewColumFields;
        protected __Array aListViewColumNames;
        protected __Array aListViewColumType;
        protected __Array aListViewColumWidth;

        /// <summary>Makes the columns of the list from the aListViewColum* arrays (replacing the present ones).</summary>
        protected virtual void _ColumnsFromListViewColumSpecs()
        {
            aColumns = new __Array();
            for (int i = 0; i < (int)Functions.ALen(aListViewColumFields); i++)
            {
                __Usual uField = aListViewColumFields.__GetElement(i);
                string cName = aListViewColumNames != null && i < (int)Functions.ALen(aListViewColumNames) ? Functions.AsString(aListViewColumNames.__GetElement(i)) : "";
                __Usual uType = aListViewColumType != null && i < (int)Functions.ALen(aListViewColumType) ? aListViewColumType.__GetElement(i) : __Usual._NIL;
                __Usual uWidth = aListViewColumWidth != null && i < (int)Functions.ALen(aListViewColumWidth) ? aListViewColumWidth.__GetElement(i) : __Usual._NIL;
                string cType = uType.IsNil ? "C" : Functions.AsString(uType);
                int nWidth = uWidth.IsNumeric ? (int)uWidth : 10;
                __Array aField = __Usual.ToObject(uField) as __Array;
                if (aField != null && (int)aField.__GetElement(0) == 2)
                    AddAccessColumn(cName, new __Symbol(Functions.AsString(aField.__GetElement(1))), new __Symbol(Functions.AsString(aField.__GetElement(2))), nWidth, cType, 1);
                else if (aField != null)
                    AddMethodColumn(cName, new __Symbol(Functions.AsString(aField.__GetElement(1))), Functions.ALen(aField) > 2 ? aField.__GetElement(2) : __Usual._NIL, nWidth, cType, 1);
                else
                    AddSimpleColumn(cName, new __Symbol(Functions.AsString(uField)), nWidth, cType, 1);
            }
        }
    }
}
