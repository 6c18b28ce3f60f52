/*
 * Builds one row of search controls per ROWS slot, with the attribute and joiner combos filled up
 * front. ListBoxSelect refills a row's operators and value choices whenever its attribute changes.
 * OKButton reads each row back through _RowAttribute and _RowValue and gathers joins, conditions
 * and parameters into one SearchViewWindowResult. The combo values, the picked dynamic fields and
 * the visibility of the value controls together form the state these methods share.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The search builder dialog of a module (article, room, TIDA, report and export searches):
    /// BuildSearchFields (of the kind) puts the search attributes in aSearchFields; the dialog shows
    /// rows of attribute / operator / value, each row after the first joined with AND or OR. OK
    /// builds SearchBuilderResult from the filled rows (each attribute's where condition, joins
    /// and parameters) and ends with Result 1; Cancel ends with 0. (oOwner, oProject)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class AbstractSearchViewWindow : DialogWindow
    {
        /// <summary>
        /// Sizes every per-row control array and the dialog height: with 6 rows the client area is
        /// 60 + 30 * 6 = 240 high.
        /// </summary>
        protected const int ROWS = 6;

        protected Project oProject;
        protected __Array aSearchFields = new __Array();
        protected SearchViewWindowResult oSearchBuilderResult;
        /// <summary>
        /// Slot 0 stays null because the first row has no joiner; OKButton then falls back to
        /// "AND".
        /// </summary>
        protected ComboBox[] aConnectors = new ComboBox[ROWS];
        protected ComboBox[] aAttributes = new ComboBox[ROWS];
        protected ComboBox[] aOperators = new ComboBox[ROWS];
        protected SingleLineEdit[] aValues = new SingleLineEdit[ROWS];
        protected ComboBox[] aValueOptions = new ComboBox[ROWS];
        /// <summary>The field picked for a row whose attribute is a dynamic field (its GetSearchAttribute).</summary>
        protected DynamicFieldSearchAttribute[] aPickedFields = new DynamicFieldSearchAttribute[ROWS];

        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public AbstractSearchViewWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
        {
            // The owner goes to the base class as its only argument; the project comes from the
            // second argument and is null when that is missing or not a Project.
            oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
            Caption = Lang.GetLang("LANG_SEARCH");
            Form.ClientSize = new System.Drawing.Size(620, 60 + 30 * ROWS);
            // Must run before the name list below is built, since that list is read from
            // aSearchFields.
            BuildSearchFields();
            __Array aNames = new __Array();
            for (int i = 1; i <= Functions.ALen(aSearchFields); i++)
            {
                AbstractSearchAttribute oAttribute = (AbstractSearchAttribute)__Usual.ToObject(aSearchFields.__GetElement(i - 1));
                // Each entry is {shown text, position from 1}, so an attribute combo's value is
                // the 1-based index that _RowAttribute uses to look the attribute up in
                // aSearchFields.
                Functions.AAdd(aNames, new __Array(new __Usual[] { oAttribute is SearchSeparatorAttribute ? "----------" : oAttribute.Name, i }));
            }
            // Shows the localized word but yields "AND" or "OR" as the value; SelectItem(1)
            // preselects AND.
            __Array aJoins = new __Array(new __Usual[] { new __Array(new __Usual[] { Lang.GetLang("LANG_AND"), "AND" }), new __Array(new __Usual[] { Lang.GetLang("LANG_OR"), "OR" }) });
            for (int n = 0; n < ROWS; n++)
            {
                // Row 0 gets y 190 and row 5 gets y 40 (with 6 rows), while the buttons sit at y
                // 8.
                int nY = 40 + 30 * (ROWS - 1 - n);
                if (n > 0)
                {
                    aConnectors[n] = new ComboBox(new __Usual[] { this, 200 + n, new Point(new __Usual[] { 8, nY }), new Dimension(new __Usual[] { 60, 24 }) });
                    aConnectors[n].FillUsing(aJoins);
                    aConnectors[n].SelectItem(1);
                }
                aAttributes[n] = new ComboBox(new __Usual[] { this, 300 + n, new Point(new __Usual[] { 72, nY }), new Dimension(new __Usual[] { 220, 24 }) });
                aAttributes[n].FillUsing(aNames);
                aOperators[n] = new ComboBox(new __Usual[] { this, 400 + n, new Point(new __Usual[] { 296, nY }), new Dimension(new __Usual[] { 120, 24 }) });
                aValues[n] = new SingleLineEdit(new __Usual[] { this, 500 + n, new Point(new __Usual[] { 420, nY }), new Dimension(new __Usual[] { 192, 24 }) });
                // Shares the value edit's place; ListBoxSelect shows only one of the two at a
                // time.
                aValueOptions[n] = new ComboBox(new __Usual[] { this, 600 + n, new Point(new __Usual[] { 420, nY }), new Dimension(new __Usual[] { 192, 24 }) });
                aValueOptions[n].Hide();
            }
            PushButton oOK = new PushButton(new __Usual[] { this, 1, new Point(new __Usual[] { 444, 8 }), new Dimension(new __Usual[] { 80, 24 }), Lang.GetLang("LANG_OK") });
            // The HyperLabel's symbol names the method that the button click runs, which here is
            // OKButton.
            oOK.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("OKButton"), Lang.GetLang("LANG_OK") });
            PushButton oCancel = new PushButton(new __Usual[] { this, 2, new Point(new __Usual[] { 532, 8 }), new Dimension(new __Usual[] { 80, 24 }), Lang.GetLang("LANG_CANCEL") });
            oCancel.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CancelButton"), Lang.GetLang("LANG_CANCEL") });
        }

        /// <summary>Puts the kind's search attributes (AbstractSearchAttribute, SearchSeparatorAttribute between groups) in aSearchFields.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void BuildSearchFields(params __Usual[] a)
        {
        }

        /// <summary>The search built by OK (null before, or after Cancel).</summary>
        public virtual SearchViewWindowResult SearchBuilderResult
        {
            get { return oSearchBuilderResult; }
        }

        /// <summary>The attribute chosen in row n (for a dynamic field: the field picked); null for none or a separator.</summary>
        protected virtual AbstractSearchAttribute _RowAttribute(int n)
        {
            // A field picked through the dynamic field dialog takes precedence over the combo's
            // own selection.
            if (aPickedFields[n] != null)
                return aPickedFields[n];
            __Usual uIndex = aAttributes[n].Value;
            if (uIndex.IsNil)
                return null;
            AbstractSearchAttribute oAttribute = __Usual.ToObject(aSearchFields.__GetElement((int)uIndex - 1)) as AbstractSearchAttribute;
            return oAttribute is SearchSeparatorAttribute ? null : oAttribute;
        }

        /// <summary>A new attribute in a row offers its operators and, when it has them, its values to choose from.</summary>
        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ListBoxSelect(params __Usual[] a)
        {
            // Selections in the operator, joiner and value-option combos arrive here as well, but
            // they match no attribute combo, so the loop leaves them untouched.
            Control oControl = a != null && a.Length > 0 ? __Usual.ToObject(Functions.IVarGet(__Usual.ToObject(a[0]), "Control")) as Control : null;
            for (int n = 0; n < ROWS; n++)
            {
                if (oControl != aAttributes[n])
                    continue;
                // Cleared first so that _RowAttribute reads the newly selected combo entry and not
                // the field picked earlier.
                aPickedFields[n] = null;
                AbstractSearchAttribute oAttribute = _RowAttribute(n);
                // a dynamic field attribute without its field asks which field (its picker dialog); none picked empties the row
                if (oAttribute is DynamicFieldSearchAttribute && ((DynamicFieldSearchAttribute)oAttribute).FieldCache == null)
                {
                    // If the picker returns null, oAttribute becomes null, the operators stay
                    // empty and OKButton skips the row.
                    aPickedFields[n] = ((DynamicFieldSearchAttribute)oAttribute).GetSearchAttribute(this);
                    oAttribute = aPickedFields[n];
                }
                // Both lists are emptied before refilling so that no choices from the previous
                // attribute remain.
                aOperators[n].DeleteAll();
                aValueOptions[n].DeleteAll();
                if (oAttribute != null)
                {
                    aOperators[n].FillUsing(oAttribute.OperatorOptions);
                    aOperators[n].SelectItem(1);
                    if (oAttribute.ValueOptions != null && Functions.ALen(oAttribute.ValueOptions) > 0)
                        aValueOptions[n].FillUsing(oAttribute.ValueOptions);
                }
                // _RowValue and OKButton make the same ItemCount test, so the visible control is
                // always the one that is read.
                bool lOptions = aValueOptions[n].ItemCount > 0;
                if (lOptions) { aValues[n].Hide(); aValueOptions[n].Show(); }
                else { aValueOptions[n].Hide(); aValues[n].Show(); }
            }
            return __Usual._NIL;
        }

        /// <summary>The value of row n as its attribute compares it (number, integer, date, chosen option or text).</summary>
        protected virtual __Usual _RowValue(int n, AbstractSearchAttribute oAttribute)
        {
            // The chosen option's value is returned as it is, with no conversion by field type.
            if (aValueOptions[n].ItemCount > 0)
                return aValueOptions[n].Value;
            string cText = aValues[n].TextValue;
            switch (oAttribute.ValueFieldType)
            {
                case ValueFieldType.Numeric:
                    return Functions.Val(cText);
                case ValueFieldType.Integer:
                    // The value is truncated toward zero, so "3.7" gives 3.
                    return (int)(double)Functions.Val(cText);
                case ValueFieldType.DateTime:
                    System.DateTime dDate;
                    // The text is parsed in the current culture and turned into a VO date through
                    // yyyyMMdd; text that does not parse gives NIL.
                    return System.DateTime.TryParse(cText, out dDate) ? (__Usual)Functions.SToD(dDate.ToString("yyyyMMdd")) : __Usual._NIL;
                default:
                    return cText;
            }
        }

        /// <summary>Builds the search of the filled rows and ends the dialog with 1.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual OKButton(params __Usual[] a)
        {
            SearchViewWindowResult oResult = new SearchViewWindowResult(0, oProject);
            for (int n = 0; n < ROWS; n++)
            {
                AbstractSearchAttribute oAttribute = _RowAttribute(n);
                // Rows with no attribute or no operator are ignored, and the joiner set on such a
                // row is dropped with them.
                if (oAttribute == null || aOperators[n].Value.IsNil)
                    continue;
                string cOperator = Functions.AsString(aOperators[n].Value);
                __Usual uValue = _RowValue(n, oAttribute);
                __Array aJoinParams = new __Array();
                string cJoin = oAttribute.GetFromJoinClause(aJoinParams);
                // When two rows use attributes with the same join, the join is added only once,
                // together with the first row's parameters.
                if (!Functions.Empty(cJoin) && !oResult.ContainsFromPart(cJoin))
                    oResult.AddFromPart(cJoin, aJoinParams);
                // A fresh array keeps the left join's parameters apart from the inner join's.
                aJoinParams = new __Array();
                cJoin = oAttribute.GetFromLeftJoinClause(aJoinParams);
                if (!Functions.Empty(cJoin) && !oResult.ContainsLeftFromPart(cJoin))
                    oResult.AddLeftFromPart(cJoin, aJoinParams);
                __Array aParams = new __Array();
                string cCondition = oAttribute.GetWhereCondition(aParams, cOperator, uValue);
                // The first row, and any row whose joiner has no value, is joined with "AND".
                string cConnector = n > 0 && aConnectors[n] != null && !aConnectors[n].Value.IsNil ? Functions.AsString(aConnectors[n].Value) : "AND";
                // The text as the user saw it is stored next to the attribute name and the
                // operator caption, while uValue goes into the condition itself.
                string cValueText = aValueOptions[n].ItemCount > 0 ? aValueOptions[n].CurrentItem : aValues[n].TextValue;
                oResult.AddWhereCondition(cConnector, cCondition, aParams, oAttribute.Name, aOperators[n].CurrentItem, cValueText);
            }
            // The result is stored before the dialog ends so that the caller can read
            // SearchBuilderResult afterwards.
            oSearchBuilderResult = oResult;
            EndDialog(1);
            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual __Usual CancelButton(params __Usual[] a)
        {
            // Clearing the result here means a search built by an earlier OK is not returned after
            // a Cancel.
            oSearchBuilderResult = null;
            EndDialog(0);
            return __Usual._NIL;
        }
    }
}
