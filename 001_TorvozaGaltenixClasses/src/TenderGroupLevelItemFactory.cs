/*
 * Creates tender structure level items. Query lists every level, and Create turns each row into a
 * TenderGroup. CreateChild makes a new child under a parent: a saved Tender for type 1, or a
 * purchase item for types 2 to 4 through PurchaseItemFactory.
 */
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	public class TenderGroupLevelItemFactory : LevelItemFactory
	{
		/// <summary>
		/// Arguments are the parent, the project and the type, in that order. Missing ones become
		/// NIL, and any type other than 1 to 4 gives null.
		/// </summary>
		[global::Vulcan.Internal.ClipperCallingConvention(new string[] { "oParent", "oProject", "nType" })]
		public override LevelItem CreateChild(params Vulcan.__Usual[] _arg_list)
		{
			Vulcan.__Usual oParent;
			Vulcan.__Usual oProject;
			Vulcan.__Usual nType;
			
			// Get the incoming parameters, checking for missing parameters
			if ( _arg_list != null )
			{
				oParent = _arg_list.Length >= 1 ? _arg_list[0] : Vulcan.__Usual.NIL;
				oProject = _arg_list.Length >= 2 ? _arg_list[1] : Vulcan.__Usual.NIL;
				nType = _arg_list.Length >= 3 ? _arg_list[2] : Vulcan.__Usual.NIL;
			}
			else
			{
				oParent = Vulcan.__Usual.NIL;
				oProject = Vulcan.__Usual.NIL;
				nType = Vulcan.__Usual.NIL;
			}
			
			LevelItem result;
			if (nType == 1)
			{
                // The new tender gets id 0 and copies the parent's Name and ID. It is returned
                // only if Save succeeds, otherwise null.
                Tender t = new Tender(new Vulcan.__Usual[]
				{
					0,
					VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oParent), "Name"),
					VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oParent), "ID"),
					oProject
				});
				if (!t.Save())
				{
					result = null;
					return result;
				}
                result = t;
			}
			else if (nType == 2 || nType == 4 || nType == 3)
			{
				PurchaseItemFactory PurchaseItemFactory = new PurchaseItemFactory();
				// Types 2, 3 and 4 are passed on unchanged, with the same parent and project.
				result = PurchaseItemFactory.CreateChild(new Vulcan.__Usual[]
				{
					oParent,
					oProject,
					nType
				});
			}
			else
			{
				result = null;
			}
			return result;
		}

		public override LevelItem Create(SQLQuery oQuery, Project oProject)
        {
			LevelItem result;
			if (VulcanRTFuncs.Functions.Empty(oQuery))
			{
				result = null;
				return result;
			}
            TenderGroup tenderGroup = new TenderGroup(new Vulcan.__Usual[]
			{
				oQuery.FieldGetByName("id"),
				VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(oQuery.FieldGetByName("name"))),
				new Vulcan.__Usual(oProject)
			});
			tenderGroup.Load(oQuery);
            result = tenderGroup;
			return result;
		}


        public override string Query
        {
            get
            {
                // Takes no parameters. Top-level rows get parent -1, and ordering by depth lists
                // shallower levels before deeper ones.
                return "SELECT level_id as id, coalesce(parent, -1) as parent, no, name, tender_demands, tender_structure_level_depth(level_id) as depth, tendergroup_no(level_id) as full_no, type FROM article_tender_structure ORDER BY depth, parent, no";
            }
        }
    }
}
