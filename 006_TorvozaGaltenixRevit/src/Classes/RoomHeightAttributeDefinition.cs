/*
 * Provides a read-only computed room height attribute in the "Dimensions" group, scaled by the
 * project's length conversion factor. Each read checks the document's area and volume settings.
 * With volume computation on, the height is volume divided by area; otherwise it is the room's
 * unbounded height.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Room = Autodesk.Revit.DB.Architecture.Room;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class RoomHeightAttributeDefinition : AbstractCustomAttributeDefinition
    {
        private readonly Autodesk.Revit.DB.Document doc;

        public RoomHeightAttributeDefinition(Document doc) :
            base("GaltenixExtraAttribute.ROOM_HEIGHT",
                "Room height. Volume/Area or Unbounded Height",
                "Dimensions", true)
        {
            this.doc = doc;
            this.LabelDescription =
                $"If volume calculations are enabled in the document settings it will calculate the room height to be room volume devided by room area.{Environment.NewLine}This will give an aproximate value for the height of the room below the ceiling. Please not that this will not give exact results if different ceiling heights.{Environment.NewLine}If volumen calculations is not enabled will use the unbounded height property of the room.";
        }

        public override object GetValueFrom(object fromObject)
        {
            Room room = (Room) fromObject;

            double height;

            var computeVolumes = AreaVolumeSettings.GetAreaVolumeSettings(doc).ComputeVolumes;

            if (computeVolumes)
            {
                // Example: a volume of 300 over an area of 100 gives 3. Zero volume over zero area
                // gives NaN, which returns 0. A positive volume over zero area gives infinity,
                // which the range check below also turns into 0.
                height = room.Volume / room.Area;

                if (double.IsNaN(height))
                {
                    return 0;
                }
            }
            else
            {
                height = room.UnboundedHeight;
            }

            // The bound is about the largest magnitude a decimal can hold. Outside it the cast to
            // decimal would throw OverflowException, so such values return 0 instead.
            if (height > 7.922816251426434E+28 || height < -7.922816251426434E+28)
            {
                return 0;
            }

            var projectUnitConversions = new ProjectUnitConversions();

            // The result is a decimal: the height multiplied by RevitToGaltenixLengthFactor from a
            // fresh ProjectUnitConversions on each read.
            return (decimal) height * projectUnitConversions.RevitToGaltenixLengthFactor;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new NotSupportedException();
        }
    }
}
