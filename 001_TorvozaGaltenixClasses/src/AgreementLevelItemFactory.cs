/*
 * Builds the level items for a project's agreement level. Query lists the agreements of all
 * tenders that belong to the project, and Create turns one row of that query into an Agreement.
 * CreateChild makes a new Order or AdditionOrder under an existing parent and saves it at once.
 * Create returns null for an empty query, and CreateChild returns null when saving the new child
 * fails.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class AgreementLevelItemFactory : LevelItemFactory
    {

        public override LevelItem Create(SQLQuery oQuery, Project oProject)
        {
            LevelItem Return = default(LevelItem);
            
            // An empty query gives null rather than an item.
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oQuery)))
            {
                Return = null;
            }
            else
            {
                // Values are passed to Agreement by position: agreement id, supplier id, tender
                // id, the number as a string, the trimmed name, then the project.
                Vulcan.__Usual[] __arrayLiteral = new Vulcan.__Usual[6];
                __arrayLiteral[0] = oQuery.FieldGetByName("agreement_id");
                __arrayLiteral[1] = oQuery.FieldGetByName("supplier_id");
                __arrayLiteral[2] = oQuery.FieldGetByName("tender_id");
                __arrayLiteral[3] = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("no"));
                __arrayLiteral[4] = VulcanRTFuncs.Functions.AllTrim((string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")));
                __arrayLiteral[5] = Vulcan.__Usual.op_Implicit((object)(oProject));
                Return = (LevelItem)new Agreement(__arrayLiteral);
            }
            return Return;
        }

        public AgreementLevelItemFactory()
        {
        }

        /// <summary>
        /// Arguments arrive as one array under the Clipper calling convention. Any trailing
        /// argument that is not passed keeps its default empty value.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
                    "oParent", 
                    "oProject", 
                    "nType"})]
        public override LevelItem CreateChild(params Vulcan.__Usual[] a)
        {
            LevelItem Return = default(LevelItem);
            
            Vulcan.__Usual oParent = default(Vulcan.__Usual);
            Vulcan.__Usual oProject = default(Vulcan.__Usual);
            Vulcan.__Usual nType = default(Vulcan.__Usual);
            // Each argument is unpacked only when the array is long enough, so a short array
            // leaves the later names at their defaults.
            if (((object)a != null && a.Length >= 1))
            {
                oParent = a[0];
                if (a.Length >= 2)
                {
                    oProject = a[1];
                    if (a.Length >= 3)
                    {
                        nType = a[2];
                    }
                }
            }


            LevelItem oLevelItem = null;
            
            
            // Only nType 1 builds an AdditionOrder, and any other value builds an Order. Both
            // branches pass the same values: id 0 and an empty string for a new record, the
            // parent's NAME and ID, the ID of the parent's own PARENT, and the project.
            if (nType == 1)
            {
                Vulcan.__Usual[] __arrayLiteral = new Vulcan.__Usual[6];
                __arrayLiteral[0] = 0;
                __arrayLiteral[1] = "";
                __arrayLiteral[2] = VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(oParent), (Vulcan.__Symbol)new Vulcan.__Symbol("NAME"));
                __arrayLiteral[3] = VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(oParent), (Vulcan.__Symbol)new Vulcan.__Symbol("ID"));
                // The fifth value is read two levels up, through the parent's PARENT, so the
                // parent needs a parent of its own.
                __arrayLiteral[4] = VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(oParent), (Vulcan.__Symbol)new Vulcan.__Symbol("PARENT"))), (Vulcan.__Symbol)new Vulcan.__Symbol("ID"));
                __arrayLiteral[5] = oProject;
                oLevelItem = (LevelItem)new AdditionOrder(__arrayLiteral);
            }
            else
            {
                Vulcan.__Usual[] __arrayLiteral = new Vulcan.__Usual[6];
                __arrayLiteral[0] = 0;
                __arrayLiteral[1] = "";
                __arrayLiteral[2] = VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(oParent), (Vulcan.__Symbol)new Vulcan.__Symbol("NAME"));
                __arrayLiteral[3] = VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(oParent), (Vulcan.__Symbol)new Vulcan.__Symbol("ID"));
                __arrayLiteral[4] = VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(oParent), (Vulcan.__Symbol)new Vulcan.__Symbol("PARENT"))), (Vulcan.__Symbol)new Vulcan.__Symbol("ID"));
                __arrayLiteral[5] = oProject;
                oLevelItem = (LevelItem)new Order(__arrayLiteral);
            }
            // Parent is assigned before Save, so the new record is written with its parent already
            // set.
            oLevelItem.Parent = (LevelItem)Vulcan.__Usual.ToObject(oParent);
            // The outcome of Save decides what the caller gets: the new item, or null with the
            // unsaved object dropped.
            if (((DBRecord)oLevelItem).Save())
            {
                Return = oLevelItem;
            }
            else
            {
                Return = null;
            }
            return Return;
        }

        public override string Query
        {
            get
            {
                string Return = default(string);
                
                // Joining tender limits the agreements to those whose tender has the project id in
                // the single placeholder. Results are sorted by agreement number and then by name.
                Return = "SELECT a.agreement_id, a.tender_id, a.supplier_id, a.name, a.no FROM agreement a JOIN tender USING (tender_id) WHERE project_id=? ORDER BY a.no, a.name";
                
                return Return;
            }
        }

    }
}
