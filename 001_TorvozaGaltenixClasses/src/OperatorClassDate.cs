/*
 * Sets up date searches with four operators, each a pair of a localised label and its comparison
 * text (>=, <=, = or IS NULL), and marks the value field as DateTime, keeping the empty default
 * coalesce value.
 */
using System;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    public class OperatorClassDate : OperatorClass
    {
        //Standard Methods
        public OperatorClassDate(params __Usual[] uParams) : base()
        {
            aOperators = new __Array(new __Usual[] {
                (__Usual)new __Array(new __Usual[] { (__Usual)Language.Language.GetLang("LANG_SEARCH_AFTER"), (__Usual)">=" }),
                (__Usual)new __Array(new __Usual[] { (__Usual)Language.Language.GetLang("LANG_SEARCH_BEFORE"), (__Usual)"<=" }),
                (__Usual)new __Array(new __Usual[] { (__Usual)Language.Language.GetLang("LANG_SEARCH_EQUALS"), (__Usual)"=" }),
                (__Usual)new __Array(new __Usual[] { (__Usual)Language.Language.GetLang("LANG_SEARCH_IS_NULL"), (__Usual)"IS NULL" })
            });

            nValueFieldType = ValueFieldType.DateTime;
        }
    }
}
