/*
 * Wraps a Revit spatial element such as a room. Name is read from the room-name parameter, and
 * Label joins the element number and that name.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitSpatialElement : RevitExternalItem<SpatialElement>
    {
       public RevitSpatialElement(SpatialElement item)
            :base(item)
        {
            
        }

        public string Number
        {
            get { return RevitElement.Number; }
        }


        public override string Name
        {
            get
            {
                return
                    RevitElement.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();
            }
        }

        public override string Label
        {
            get
            {
                try
                {
                    // Example: number "101" and name "Office" give "101 Office". If the element is
                    // no longer valid, the label becomes "Invalid object" instead, while Name has
                    // no such fallback.
                    return RevitElement.Number + " " +
                    RevitElement.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();
                }
                catch (InvalidObjectException)
                {
                    return "Invalid object";
                }
            }
        }
    }
}
