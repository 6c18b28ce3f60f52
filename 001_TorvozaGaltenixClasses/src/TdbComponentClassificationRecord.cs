/*
 * Holds one component classification row (code, name, examples and synonyms), filled by Load from
 * the current row of a query that the caller positions. Properties read these fields back, and
 * Label joins the code and name into one display text. Only the code has a public setter, so the
 * other fields change only through Load or a subclass.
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
    public class TdbComponentClassificationRecord : DBRecord
    {

        public virtual string Classification
        {
            get
            {
                string __retval = cClassification;
                return __retval;
            }
            set
            {
                cClassification = value;
            }
        }

        public virtual string ClassificationName
        {
            get
            {
                string __retval = cClassificationName;
                return __retval;
            }
        }

        public virtual string Example
        {
            get
            {
                string __retval = cExample;
                return __retval;
            }
        }

        /// <summary>
        /// The fields start as empty strings, so the properties return "" rather than null before
        /// Load runs.
        /// </summary>
        protected string cClassification = "";

        protected string cClassificationName = "";

        protected string cExample = "";

        protected string cSynonyms = "";

        public TdbComponentClassificationRecord(int nId, Project oProject): base(nId, oProject)
        {
        }

        public virtual string Synonyms
        {
            get
            {
                string __retval = cSynonyms;
                return __retval;
            }
        }

        public virtual string Label
        {
            get
            {
                // Example: code "A1" and name "Wall" give "A1 - Wall"; before Load the result is "
                // - ".
                string __retval = this.cClassification + " - " + this.cClassificationName;
                return __retval;
            }
        }

        public override bool Load(SQLQuery oQuery)
        {
            bool __retval;
            // An empty query is rejected before any field is read, which leaves all fields
            // unchanged and returns false.
            if (VulcanRTFuncs.Functions.Empty(oQuery))
            {
                global::Library.Functions.DebugOutput("ERROR: empty query");
                __retval = false;
            }
            else
            {
                // The columns come from the query's current row, and the caller is responsible for
                // positioning and advancing the cursor. The code column is cast directly, while
                // the other three pass through FromDBToString.
                cClassification = (string)oQuery.FieldGetByName("classification");
                cClassificationName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
                cExample = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("examples"));
                cSynonyms = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("synonyms"));
                __retval = true;
            }
            return __retval;
        }

        public override bool Save()
        {
            bool __retval = false;
            return __retval;
        }

        public virtual string NameSuggestion
        {
            get
            {
                // Returns the classification name, the same value as ClassificationName.
                string __retval = this.cClassificationName;
                return __retval;
            }
        }
    }
}
