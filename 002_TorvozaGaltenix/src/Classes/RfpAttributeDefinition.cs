/*
 * Read-only dynamic attribute whose values come from a set-returning database function joined per
 * room. Its alias concatenates the four numbers, and the join binds them plus project_id.
 * Requesting key definitions throws.
 */
namespace Torvoza.Galtenix.Classes
{
    public class RfpAttributeDefinition : DbDynamicAttributeDefinition
    {
        /// <summary>
        /// Passes guiNumber 0 and a null dataEnum, so a type code of R gets no option list and
        /// accepts any value that converts.
        /// </summary>
        public RfpAttributeDefinition(string name, string fieldValueType,
            string flagNo, string groupNo, string groupElementNo, string fieldNo,
            string projectNo)
            : base(name, fieldValueType,
            flagNo, groupNo, groupElementNo, fieldNo, 
            string.Format("dyn_rfp_{0}{1}{2}{3}", flagNo, groupNo, groupElementNo, fieldNo),
            null, 0, 
            string.Empty,          // Text for dynamic data ... always empty as RFP data are separate
            true)
        {
            // Example: flag 1, group 2, element 3, field 4 give alias dyn_rfp_1234, with
            // parameters :dyn_rfp_1234_flag_no and so on; the ON clause needs a relation named
            // room in the query.
            FromPart = string.Format("get_all_rfp_data_in_project(:{0}_flag_no,:{0}_group_no,:{0}_group_element_no,:{0}_field_no,:project_id) AS {0} ON (room.id = {0}.room)", StringId);

            // Added next to the four alias-keyed entries the base created; this key carries no
            // alias prefix.
            JoinParameters.Add("project_id", projectNo);
        }

        public override System.Collections.Generic.List<Item.DbAttributeDefinition> GetKeyAttributeDefinitions()
        {
            // Read-only, so never written back through the external value path.
            throw new System.NotSupportedException("RDS attributes are read-only");
        }

    }
}
