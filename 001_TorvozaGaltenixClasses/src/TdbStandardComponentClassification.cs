/*
 * Links one classification code to one standard component by adding the standard component's ID to
 * the classification record. Load reads that ID from the same row as the classification fields.
 * LoadFromClassificationRecord copies the classification fields from another record, and the
 * write-only StandardComponentId sets the owner before saving. Save only inserts or deletes the
 * link.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Vulcan;

using System.Security.Permissions;
using Vulcan.VO;
using System.ServiceModel;
using Torvoza.Galtenix.Language;
using System.Windows.Forms;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TdbStandardComponentClassification : TdbComponentClassificationRecord
    {

        /// <summary>
        /// This stays 0 until Load or the setter assigns it. Save uses it together with the code as
        /// the link's key, so it must be set before a new link is saved.
        /// </summary>
        protected int nStandardComponentId = 0;

        public TdbStandardComponentClassification(int nId, Project oProject): base(nId, oProject)
        {
        }

        public override bool Load(SQLQuery oQuery)
        {
            bool __retval;
            // The standard component ID is read only when the base load succeeded, that is, when
            // the query was not empty.
            bool lRet = base.Load(oQuery);
            if (lRet)
            {
                nStandardComponentId = (int)oQuery.FieldGetByName("standard_component");
            }
            __retval = lRet;
            return __retval;
        }

        public virtual void LoadFromClassificationRecord(TdbComponentClassificationRecord oRec)
        {
            // Only the four classification fields are copied; the standard component ID and the
            // record flags stay unchanged, so StandardComponentId has to be set separately.
            cClassification = oRec.Classification;
            cClassificationName = oRec.ClassificationName;
            cExample = oRec.Example;
            cSynonyms = oRec.Synonyms;
        }

        public override bool Save()
        {
            bool __retval;
            SQLQuery oQuery;
            if (this.lNew)
            {
                // The new link is stored as the pair of standard component ID and classification
                // code.
                oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO tdb_standard_component_classification (standard_component, classification) VALUES (?,?)", new __Array(nStandardComponentId, this.cClassification), new __Array(false, false));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    __retval = false;
                    return __retval;
                }
                this.lNew = false;
                oQuery.Close();
            }
            else
            {
                if (this.lDeleted)
                {
                    // The link is identified by that same pair, so the delete removes just this
                    // one pairing.
                    oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM tdb_standard_component_classification WHERE standard_component=? AND classification=?", new __Array(nStandardComponentId, this.cClassification), new __Array(false, false));
                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        __retval = false;
                        return __retval;
                    }
                    oQuery.Close();
                }
                else
                {
                    // There is no update path: a changed link only logs an error, clears its flag
                    // and still returns true.
                    if (this.lHasChanged)
                    {
                        global::Library.Functions.DebugOutput("ERROR: standard component classification should never change!");
                        this.lHasChanged = false;
                    }
                }
            }
            __retval = true;
            return __retval;
        }

        public virtual int StandardComponentId
        {
            set
            {
                nStandardComponentId = value;
            }
        }
    }
}
