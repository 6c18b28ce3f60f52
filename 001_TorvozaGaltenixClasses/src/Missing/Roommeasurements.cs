using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>The room's programmed area, shown under the given label; kept on the room itself.</summary>
    public class RoommeasurementProgrammedSqm : Roommeasurement
    {
        public RoommeasurementProgrammedSqm(string cLabel, Room oRoom) : base(0, cLabel, oRoom.ProgrammedSqm, oRoom)
        {
        }

        public override bool Save()
        {
            oRoom.ProgrammedSqm = nValue;
            lHasChanged = false;
            return oRoom.Save();
        }
    }

    /// <summary>The room's actual area; kept on the room itself.</summary>
    public class RoommeasurementActualSqm : Roommeasurement
    {
        public RoommeasurementActualSqm(Room oRoom) : base(0, Torvoza.Galtenix.Language.Language.GetLang("LANG_ACTUAL_SQM"), oRoom.ActualSqm, oRoom)
        {
        }

        public override bool Save()
        {
            oRoom.ActualSqm = nValue;
            lHasChanged = false;
            return oRoom.Save();
        }
    }

    /// <summary>The height of the room's surface treatment; kept on the room itself.</summary>
    public class RoommeasurementHeight : Roommeasurement
    {
        public RoommeasurementHeight(Room oRoom) : base(0, Torvoza.Galtenix.Language.Language.GetLang("LANG_TREATMENT_HEIGHT"), oRoom.TreatmentHeight, oRoom)
        {
        }

        public override bool Save()
        {
            oRoom.TreatmentHeight = nValue;
            lHasChanged = false;
            return oRoom.Save();
        }
    }

    /// <summary>The circumference of the room's surface treatment; kept on the room itself.</summary>
    public class RoommeasurementCircumference : Roommeasurement
    {
        public RoommeasurementCircumference(Room oRoom) : base(0, Torvoza.Galtenix.Language.Language.GetLang("LANG_CIRCUMFERENCE"), oRoom.TreatmentCircumference, oRoom)
        {
        }

        public override bool Save()
        {
            oRoom.TreatmentCircumference = nValue;
            lHasChanged = false;
            return oRoom.Save();
        }
    }
}
