// Stand-in for the Revit API (host program): built-in parameter, category and group ids, storage/parameter types, LabelUtils.
using System;
using System.Collections.Generic;
using System.Text;

namespace Autodesk.Revit.DB
{
    public enum BuiltInParameter
    {
        INVALID = -1,
        ROOM_NAME = -1006900,
        ROOM_NUMBER = -1006901,
        ROOM_AREA = -1006902,
        ROOM_PERIMETER = -1006917,
        ROOM_VOLUME = -1006928,
        ROOM_HEIGHT = -1006920,
        ROOM_DEPARTMENT = -1006903,
        ROOM_OCCUPANCY = -1006904,
        ROOM_FINISH_BASE = -1006905,
        ROOM_FINISH_CEILING = -1006906,
        ROOM_FINISH_FLOOR = -1006907,
        ROOM_FINISH_WALL = -1006908,
        ROOM_LEVEL_ID = -1006922,
        ROOM_UPPER_LEVEL = -1006925,
        ROOM_UPPER_OFFSET = -1006924,
        ROOM_LOWER_OFFSET = -1006921,
        ROOM_PHASE = -1006927,
        ALL_MODEL_INSTANCE_COMMENTS = -1010106,
        ALL_MODEL_MARK = -1001203,
        HOST_AREA_COMPUTED = -1012805,
        NAME = -1002500,
        SYMBOL_FAMILY_NAME_PARAM = -1002002,
        SPACE_OCCUPIABLE = -1114330,
        SPACE_OCCUPIABLE_OVERRIDE = -1114331,
        CLIENT_NAME = -1006320,
        PROJECT_ADDRESS = -1006321,
        PROJECT_AUTHOR = -1006322,
        PROJECT_BUILDING_NAME = -1006323,
        PROJECT_ISSUE_DATE = -1006324,
        PROJECT_LOCATION = -1006325,
        PROJECT_NAME = -1006326,
        PROJECT_NUMBER = -1006327,
        PROJECT_ORGANIZATION_DESCRIPTION = -1006328,
        PROJECT_ORGANIZATION_NAME = -1006329,
        PROJECT_STATUS = -1006330,
        PLAN_VIEW_ELEMENT_AVOVE_CUT_HALFTONE = -1154620,
        VIEWER_VOLUME_OF_INTEREST_CROP = -1152345,
        VIEW_DETAIL_LEVEL = -1011301,
        VIEW_PHASE = -1012101,
        VIEW_TEMPLATE_FOR_SCHEDULE = -1154613,
    }

    public enum BuiltInParameterGroup
    {
        INVALID = -1,
        PG_IDENTITY_DATA = -5000100,
        PG_GEOMETRY = -5000101,
        PG_CONSTRAINTS = -5000119,
        PG_PHASING = -5000114,
        PG_DATA = -5000168,
        PG_TEXT = -5000123,
    }

    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Rooms = -2000160,
        OST_Areas = -2003200,
        OST_MEPSpaces = -2003600,
        OST_Casework = -2001000,
        OST_Furniture = -2000080,
        OST_FurnitureSystems = -2001100,
        OST_PlumbingFixtures = -2001160,
        OST_SpecialityEquipment = -2001350,
        OST_ProjectInformation = -2003101,
    }

    public enum CategoryType { Invalid, Model, Annotation, Internal, AnalyticalModel }

    public enum StorageType { None, Integer, Double, String, ElementId }

    public enum ParameterType
    {
        Invalid, Text, Integer, Number, Length, Area, Volume, Angle, URL, Material, YesNo, Force, Currency = 126, MultilineText = 200,
    }

    /// <summary>User-visible names of parameters, groups and parameter types (English; unnamed ids fall back to the id).</summary>
    public static class LabelUtils
    {
        static readonly Dictionary<BuiltInParameterGroup, string> groupLabels = new Dictionary<BuiltInParameterGroup, string>
        {
            { BuiltInParameterGroup.INVALID, "Other" },
            { BuiltInParameterGroup.PG_IDENTITY_DATA, "Identity Data" },
            { BuiltInParameterGroup.PG_GEOMETRY, "Dimensions" },
            { BuiltInParameterGroup.PG_CONSTRAINTS, "Constraints" },
            { BuiltInParameterGroup.PG_PHASING, "Phasing" },
            { BuiltInParameterGroup.PG_DATA, "Data" },
            { BuiltInParameterGroup.PG_TEXT, "Text" },
        };

        /// <summary>"ROOM_UPPER_OFFSET" becomes "Upper Offset": the name without its prefix, in title case.</summary>
        static string FromEnumName(string name, params string[] prefixes)
        {
            foreach (var p in prefixes)
                if (name.StartsWith(p, StringComparison.Ordinal)) { name = name.Substring(p.Length); break; }
            var sb = new StringBuilder();
            foreach (var word in name.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (sb.Length > 0) sb.Append(' ');
                sb.Append(char.ToUpperInvariant(word[0])).Append(word.Substring(1).ToLowerInvariant());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Labels come from the enum name here, not from the host's label table:
        /// ALL_MODEL_INSTANCE_COMMENTS loses ALL_MODEL_ and gives "Instance Comments", where Revit
        /// shows "Comments".
        /// </summary>
        public static string GetLabelFor(BuiltInParameter parameter)
        {
            if (!Enum.IsDefined(typeof(BuiltInParameter), parameter)) return "Parameter " + (int)parameter;
            return FromEnumName(parameter.ToString(), "ROOM_", "SPACE_", "ALL_MODEL_", "PROJECT_", "VIEW_");
        }

        public static string GetLabelFor(BuiltInParameterGroup group)
        {
            string label;
            return groupLabels.TryGetValue(group, out label) ? label : "Group " + (int)group;
        }

        /// <summary>
        /// Returns the enum name as it is, so YesNo stays "YesNo", where Revit gives "Yes/No".
        /// </summary>
        public static string GetLabelFor(ParameterType type) { return type.ToString(); }
        /// <summary>
        /// OST_MEPSpaces becomes "Mepspaces" here, while Revit labels that category "Spaces".
        /// </summary>
        public static string GetLabelFor(BuiltInCategory category) { return FromEnumName(category.ToString(), "OST_"); }
    }
}
