using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DUOSViewer
{
    /// <summary>
    /// The info items' constructor (cName, oProject, cStrId), lost with the class: the label and a
    /// fixed node id (the room tree deletes the comparison node by its id, IFCCOMPARELEVELITEM).
    /// </summary>
    public partial class IfcInfoLevelItem
    {
        protected string cFixedStrId;

        public IfcInfoLevelItem(string cName, Project oProject, string cStrId) : base(0, cName, oProject)
        {
            cFixedStrId = cStrId;
        }

        public override string StrId
        {
            get { return string.IsNullOrEmpty(cFixedStrId) ? base.StrId : cFixedStrId.ToUpperInvariant(); }
        }
    }

    public partial class IfcCompareLevelItem
    {
        public IfcCompareLevelItem(string cName, Project oProject, string cStrId) : base(cName, oProject, cStrId)
        {
        }
    }
}

namespace Torvoza.Galtenix.Modules.IFC
{
    /// <summary>Constructors (cName, oProject, cStrId) of the room tree's comparison items, lost with them.</summary>
    public partial class RoomsInDbNotInModel
    {
        public RoomsInDbNotInModel(string cName, Project oProject, string cStrId) : base(cName, oProject, cStrId)
        {
        }
    }

    public partial class SpacesInModelNotInDb
    {
        public SpacesInModelNotInDb(string cName, Project oProject, string cStrId) : base(cName, oProject, cStrId)
        {
        }
    }

    public partial class SpacesInModelWithDupicateNames
    {
        public SpacesInModelWithDupicateNames(string cName, Project oProject, string cStrId) : base(cName, oProject, cStrId)
        {
        }
    }
}
