/*
 * A level item for comparing database and model data. It reports a localized type text, and its
 * Items property builds a new empty array on each read.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows.Forms;
using VulcanRTFuncs;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.DUOSViewer
{
    public partial class IfcCompareLevelItem : IfcInfoLevelItem
    {
        public virtual __Array Items
        {
            get
            {
                return new __Array();
            }
        }

        public override string TypeText
        {
            get
            {
                string cReturn;
                cReturn = Language.Language.GetLang("LANG_IFC_COMPARE_DB_AND_MODEL");
                return cReturn;
            }
        }

    }
}
