using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// All consignment equipment of one order (or addition order) as one record that edits them
    /// together (ConsignationOccurrenceTopWindow.EditAll gives it to
    /// ConsignationEquipmentDetailDialog.LoadMultiple): the multiple-edit occurrence whose rows are
    /// restricted to the order's occurrences (ooc.order_id, as ConsignationMultipleEditOccurrence.Save
    /// joins them). (oItem, oOrder, oProject)
    /// </summary>
    public class ConsignationOrderLevelEquipmentAccumulated : ConsignationMultipleEditOccurrence
    {
        [ClipperCallingConvention(new string[] { "oItem", "oOrder", "oProject" })]
        public ConsignationOrderLevelEquipmentAccumulated(__Usual oItem, Order oOrder, Project oProject)
            : base((DBItem)__Usual.ToObject(oItem), oOrder, oProject)
        {
            cItemRestrictionQueryPart = " ooc.order_id = ? ";
            aItemRestrictionQueryPart = new __Array(new __Usual[] { ((DBRecord)oOrder).ID });
        }
    }
}
