/*
 * Supplies the children of system classification nodes. Query lists every classification together
 * with a count of the project's systems in it, and Create builds a classification object from one
 * row. CreateChild adds a new classification through a dialog or a new system through TdbManager.
 * Setting SystemFilter before reading Query restricts the count to systems whose number matches a
 * pattern, which adds a second parameter to the statement.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbSystemClassificationLevelItemFactory : LevelItemFactory {
		protected bool lFilter ;

		[Vulcan.Internal.ClipperCallingConvention(new string[] {"oParent", "oProject", "nType"})]
		public override LevelItem CreateChild(params __Usual[] a) {
			__Usual oParent = default(__Usual), oProject = default(__Usual), nType = default(__Usual) ;
			if (a != null && a.Length > 0) {
				oParent = a[0] ;
				if (a.Length > 1) {
					oProject = a[1] ;
					if (a.Length > 2) {
						nType = a[2] ;
					}
				}
			}
			bool lNotDone ;
			_DialogWindow oDlgSystemClassification ;
			TdbSystemClassification oSystemClassification ;
			TdbSystem oSystem ;
			TdbManager oTdbManager ;
			lNotDone = true ;
			__Array aValues ;
			string cNumber, cName ;
			// Type 1 asks for a number and a name in a dialog. It shows the dialog again, keeping
			// the entered values, while the number is empty, and it accepts an empty name.
			// Cancelling leaves lNotDone false, so the loop ends and null is returned.
			if (nType == (__Usual)1) {
				aValues = new __Array(new __Usual[] { (__Usual)"", (__Usual)"" }) ;
				while  (lNotDone) {
					
					lNotDone = false ;
					oDlgSystemClassification = new _DialogWindow(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oProject), "ShellWindow"),  (__Usual)1,  (__Usual)Language.Language.GetLang("LANG_ADD_LEVEL"),  (__Usual)new __Array(new __Usual[] { (__Usual)Language.Language.GetLang("LANG_NUMBER"), (__Usual)Language.Language.GetLang("LANG_NAME") }),  (__Usual)new __Array(new __Usual[] { (__Usual)"C", (__Usual)"C" }),  (__Usual)aValues) ;
					oDlgSystemClassification.Show((__Usual)3) ;
					if (oDlgSystemClassification.Result == (__Usual)1) {
						aValues = oDlgSystemClassification.Values ;
						cNumber = VulcanRTFuncs.Functions.AllTrim((string)aValues.__GetElement(0)) ;
						cName = VulcanRTFuncs.Functions.AllTrim((string)aValues.__GetElement(1)) ;
						if (VulcanRTFuncs.Functions.Empty((__Usual)cNumber)) {
							global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_YOU_MUST_ENTER_NUMBER"), (Vulcan.VO.Window)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oProject), "ShellWindow"))) ;
							lNotDone = true ;
						}
						else {
							// The new node gets ID 0 and the given parent. The result of Save
							// decides whether the node or null is returned.
							oSystemClassification = new TdbSystemClassification((__Usual)0,  (__Usual)cName, oProject) ;
							oSystemClassification.Parent = (LevelItem)__Usual.ToObject(oParent) ;
							oSystemClassification.Number = cNumber ;
							if (oSystemClassification.Save()) {
								return oSystemClassification ;
							}
							return null ;
						}
					}
				}
			}
			else if (nType == (__Usual)2) {
				// Type 2 hands system creation to the project's TdbManager, passing the parent's
				// name, the parent itself and its ID.
				oTdbManager = (TdbManager)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oProject), "TdbManager")) ;
				oSystem = oTdbManager.CreateNewSystem((string)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oParent), "Name"), (LevelItem)__Usual.ToObject(oParent), (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oParent), "ID")) ;
				return oSystem ;
			}
			return null ;
		}

		public override LevelItem Create( SQLQuery oQuery, Project oProject ) {
			if (VulcanRTFuncs.Functions.Empty(new __Usual((object)oQuery))) {
				return null ;
			}
			TdbSystemClassification oChild ;
			oChild = new TdbSystemClassification(((cSQLSelect)oQuery).FieldGetByName("id"), (__Usual)VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(((cSQLSelect)oQuery).FieldGetByName("name"))), new __Usual((object)oProject)) ;
			// The system count is set from the noSystems column before Load runs on the same row.
			oChild.NoSystemChildren = global::Library.Functions.FromDBToInt(((cSQLSelect)oQuery).FieldGetByName("noSystems")) ;
			oChild.Load(oQuery) ;
			return oChild ;
		}

		public override string Query { get{ 
			string Retval ;
			string cQuery ;
			cQuery = "" ;
			// A NULL parent becomes -1, so top-level rows sort ahead of child rows under ORDER BY
			// parent.
			cQuery = "SELECT id, coalesce(parent, -1) as parent, name, description, guid, " + "system_number, " ;
			if (lFilter) {
				// Parameters bind in order: the project ID, then the ILIKE pattern. The filter
				// only narrows the count, so classifications with no matching system are still
				// returned with a count of 0.
				cQuery = cQuery + "(select count(*) from tdb_system where classification_id=c.id AND project_id=? AND system_number ILIKE ?) as noSystems " ;
			}
			else {
				cQuery = cQuery + "(select count(*) from tdb_system where classification_id=c.id AND project_id=?) as noSystems " ;
			}
			cQuery = cQuery + "FROM tdb_system_classification c " ;
			cQuery = cQuery + "ORDER BY parent, system_number" ;
			Retval = cQuery ;
			return Retval ;
		}}

		public virtual bool SystemFilter { set{ 
			lFilter = value ;
		}}
	}
}
