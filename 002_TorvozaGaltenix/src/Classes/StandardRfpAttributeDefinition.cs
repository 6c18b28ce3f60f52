/*
 * Defines a dynamic attribute for one RFP standard field of a standard room, identified by flag,
 * group, element and field numbers. The constructor turns those numbers into an id and builds a
 * join against the get_all_rfp_std_data function.
 */
using Torvoza.Galtenix.Classes.Item;
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    public class StandardRfpAttributeDefinition : DbDynamicAttributeDefinition
    {
        public StandardRfpAttributeDefinition(string name, string fieldValueType, string flagNo, string groupNo, string groupElementNo, string fieldNo) : base(name, fieldValueType, flagNo, groupNo, groupElementNo, fieldNo, string.Format("dyn_rfp_{0}{1}{2}{3}", flagNo, groupNo, groupElementNo, fieldNo), null, 0, string.Empty, true)
        {
            // StringId serves as the join alias and as the prefix of the four parameter names. For
            // flag 1, group 2, element 3 and field 4, the base id is dyn_rfp_1234. The alias t
            // refers to the standard room row loaded by StandardRoomBuilder.
            FromPart = string.Format("get_all_rfp_std_data(:{0}_flag_no,:{0}_group_no,:{0}_group_element_no,:{0}_field_no) AS {0} ON (t.id = {0}.room)", StringId);
        }

        public override List<DbAttributeDefinition> GetKeyAttributeDefinitions()
        {
            throw new NotImplementedException("Must implement in order to support");
        }
    }
}
