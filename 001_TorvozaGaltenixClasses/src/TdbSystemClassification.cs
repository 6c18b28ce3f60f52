/*
 * Represents one system classification node in a level tree, backed by a row of
 * tdb_system_classification. It counts its system children so the context menu can decide which
 * additions to enable. It also builds string IDs so a child can name its parent node by text. Load
 * adds the parent column to the base load. Save inserts, deletes or updates the row depending on
 * which state flag is set, and inserts take their ID from a database sequence.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class TdbSystemClassification : TdbLevelItem
	{
		public TdbSystemClassification(__Usual nId, __Usual cName, Project oProject) : base(nId, cName, oProject) {
		}

		public TdbSystemClassification(__Usual nId, __Usual cName, __Usual oProject) : this(nId, cName, (Project)__Usual.ToObject(oProject)) {
		}

		/// <summary>
		/// Count of system children. The factory seeds it from the query's noSystems column, and
		/// AppendChild and RemoveChild then adjust it.
		/// </summary>
		protected int nNoSystemChildren ;
		/// <summary>
		/// Stays false until the first system is appended. That first append throws away the seeded
		/// count and starts again from zero.
		/// </summary>
		protected bool lSystemsLoaded ;

		public override LevelItem AppendChild( LevelItem oItem ) {
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual((object)oItem), "TDBSYSTEM")) {
				// AScan returns 0 when the item is absent. A system that is already a child is
				// therefore returned unchanged, without being counted or appended again.
				if (VulcanRTFuncs.Functions.AScan((__Usual)aChildren, new __Usual((object)oItem)) != 0u) {
					return oItem ;
				}
				// Example: the factory seeds 3 from noSystems. Appending the first system resets
				// the count to 0 and then raises it to 1, so from then on it counts appended
				// systems only.
				if (! lSystemsLoaded) {
					nNoSystemChildren = 0 ;
					lSystemsLoaded = true ;
				}
				nNoSystemChildren = nNoSystemChildren + 1 ;
			}
			return base.AppendChild( oItem ) ;
		}

		public override bool RemoveChild( LevelItem oItem ) {
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual((object)oItem), "TDBSYSTEM")) {
				// The count is lowered before the base call and is not restored if the base
				// removal returns false.
				nNoSystemChildren-- ;
			}
			return base.RemoveChild( oItem ) ;
		}

		/// <summary>
		/// Each entry is an array of ID, label and enabled flag, and only the first child is
		/// inspected. An empty level enables adding a classification, adding a system and the
		/// unlabelled last entry. A level whose first child is a classification enables only adding
		/// a classification. Any other level enables adding a system only when the system count is
		/// above zero, so with a count of 0 neither addition is enabled.
		/// </summary>
		public override __Array ContextMenuAIDs { get{ 
			bool lAddSystemClassification = false, lAddSystem = false, lIsEmptyLevel = false ;
			if (VulcanRTFuncs.Functions.Empty((__Usual)aChildren) || VulcanRTFuncs.Functions.ALen(aChildren) == 0u) {
				lAddSystemClassification = true ;
				lAddSystem = true ;
				lIsEmptyLevel = true ;
			} else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aChildren.__GetElement(0), "TDBSYSTEMCLASSIFICATION")) {
				lAddSystemClassification = true ;
			} else if (nNoSystemChildren > 0) {
				lAddSystem = true ;
			}
			return new __Array(new __Usual[] {
			(__Usual)new __Array(new __Usual[] { (__Usual)1217, (__Usual)Language.Language.GetLang("LANG_ADD_NEW_SYSTEM_CLASSIFICATION"), (__Usual)lAddSystemClassification }),
			
			(__Usual)new __Array(new __Usual[] { (__Usual)1240, (__Usual)(Language.Language.GetLang("LANG_NEW_T") + " " + VulcanRTFuncs.Functions.Lower(Language.Language.GetLang("LANG_SYSTEM"))), (__Usual)lAddSystem }),
			
			(__Usual)new __Array(new __Usual[] { (__Usual)1236, (__Usual)Language.Language.GetLang("LANG_SHOW_ALL_SYSTEMS"), (__Usual)true }),
			
			(__Usual)new __Array(new __Usual[] { (__Usual)1237, (__Usual)Language.Language.GetLang("LANG_SHOW_ALL_SYSTEMS_WITH_COMPONENTS"), (__Usual)true }),
			
			(__Usual)new __Array(new __Usual[] { (__Usual)1372, (__Usual)Language.Language.GetLang("LANG_IFC_SYNC"), (__Usual)(! VulcanRTFuncs.Functions.Empty(new __Usual((object)oProject.EDM))  &&  (oProject.EDM.ConnectionType != EDMConnectionType.NONE)) }),
			
			(__Usual)new __Array(new __Usual[] { (__Usual)1235, (__Usual)Language.Language.GetLang("LANG_RENAME_LEVEL"), (__Usual)true }),
			
			(__Usual)new __Array(new __Usual[] { (__Usual)1219, __Usual._NIL, (__Usual)lIsEmptyLevel }) }) ;
		}}

		public override string TypeText { get{ 
			return(Language.Language.GetLang("LANG_SYSTEM_CLASSIFICATION")) ;
		}}

		public override LevelItemFactory Factory { get{ 
			return(new TdbSystemClassificationLevelItemFactory()) ;
		}}

		/// <summary>
		/// For number 32 and name Heating the label is "32 - Heating".
		/// </summary>
		public override string Label { get{ 
			return cNumber + " - " + cName ;
		}}

		public override bool Load( SQLQuery oQuery ) {
			if (base.Load(oQuery)) {
				// The factory query turns a NULL parent into -1, which ParentStrId then treats as
				// the root.
				nParentID = global::Library.Functions.FromDBToInt(((cSQLSelect)oQuery).FieldGetByName("parent")) ;
				return true ;
			}
			return false ;
		}

		public virtual bool HasSystemChildren { get{ 
			return nNoSystemChildren > 0 ;
		}}

		public virtual int NoSystemChildren { set{ 
			nNoSystemChildren = value ;
		}}

		/// <summary>
		/// Only systems and classifications are passed on to the base move. Any other record type
		/// returns false without calling it.
		/// </summary>
		public override bool MoveTo(  DBRecord oDBRecord  ) {
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual((object)oDBRecord), "TDBSYSTEM")  ||  VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual((object)oDBRecord), "TDBSYSTEMCLASSIFICATION")) {
				return base.MoveTo(oDBRecord) ;
			}
			return false ;
		}

		public override string ParentStrId { get{ 
			// Parent 5 gives "TdbSystemClassification5", while 0 or the -1 from the query gives
			// "TdbRootItem". The prefix matches StrId, so a child's ParentStrId equals its
			// parent's StrId.
			return (nParentID >= 1  ?  "TdbSystemClassification" + VulcanRTFuncs.Functions.AsString((__Usual)nParentID)  :  "TdbRootItem") ;
		}}

		/// <summary>
		/// The branches exclude each other and are checked in the order new, deleted, changed. With
		/// none of the flags set, nothing is written and true is returned. Every failed statement
		/// closes its query and returns false.
		/// </summary>
		public override bool Save(  )  {
			SQLQuery q ;
			if (lNew) {
				// A new row's ID comes from the sequence before the insert runs. If the insert
				// then fails, nID already holds the new value and lNew stays true.
				q = new SQLQuery(oProject.Connection , "SELECT nextval(?)" , new __Array(new __Usual[] { (__Usual)"public.tdb_system_classification_id_seq" })) ;
				if (! q.Success) {
					((cSQLSelect)q).Close() ;
					return false ;
				}
				nID = global::Library.Functions.FromDBToInt(((cSQLSelect)q).FieldGet(1)) ;
				((cSQLSelect)q).Close() ;
				// As the update, the insert writes the parent object's ID (nParentID when there is none).
				q = new SQLQuery(oProject.Connection , "INSERT INTO tdb_system_classification (id, parent, name, description, system_number) VALUES (?,?,?,?,?)" , 
				new __Array(new __Usual[] { (__Usual)nID, (__Usual)(oParent == null ? nParentID : ((DBRecord)oParent).ID), (__Usual)cName, (__Usual)cDescription, (__Usual)cNumber }) , 
				(__Usual)new __Array(new __Usual[] { (__Usual)false, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true })) ;
				if (! q.Success) {
					((cSQLSelect)q).Close() ;
					return false ;
				}
				lNew = false ;
				((cSQLSelect)q).Close() ;
			}
			else if (lDeleted) {
				q = new SQLQuery(oProject.Connection , "DELETE FROM tdb_system_classification WHERE id = ?" , new __Array(new __Usual[] { (__Usual)nID }) , (__Usual)false) ;
				if (! q.Success) {
					((cSQLSelect)q).Close() ;
					return false ;
				}
				((cSQLSelect)q).Close() ;
			}
			else if (lHasChanged) {
				// Unlike the insert, the update writes 0 as the parent when oParent is empty,
				// instead of falling back to nParentID.
				q = new SQLQuery(oProject.Connection , "UPDATE tdb_system_classification SET name=?, system_number=?, description=?, parent=? WHERE id=?" , 
				new __Array(new __Usual[] { (__Usual)cName, (__Usual)cNumber, (__Usual)cDescription, (__Usual)(VulcanRTFuncs.Functions.Empty(new __Usual((object)oParent))  ?  0  :  ((DBRecord)oParent).ID), (__Usual)nID }) , 
				(__Usual)new __Array(new __Usual[] { (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)true, (__Usual)false })) ;
				if (! q.Success) {
					((cSQLSelect)q).Close() ;
					return false ;
				}
				((cSQLSelect)q).Close() ;
				lHasChanged = false ;
			}
			return true ;
		}

		/// <summary>
		/// Uses the same prefix as ParentStrId. When nID is 7, a child whose parent ID is 7 gets a
		/// ParentStrId equal to this value.
		/// </summary>
		public override string StrId { get{ 
			return "TdbSystemClassification" + VulcanRTFuncs.Functions.AsString((__Usual)nID) ;
		}}

		public override int TreeImageIndex { get{ 
			return 1 ;
		}}
	}
}
