/*
 * Places a close button and a save split button on an owner window, and supplies an abstract list
 * window that shows where an article or IFC element type occurs in rooms.
 * SaveChangeListButtonDrawer creates both controls in its constructor, positioned from the right
 * edge of the owner's canvas, and then only hides, shows or exposes them.
 * ArticleOccurrenceListWindow keeps the record being listed and refreshes the list whenever it is
 * assigned. It builds one item description per occurrence and sets menu item 1076 from the current
 * selection. Double-click and Return either ask the owner to open a quantity window or call
 * EditOccurrence.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Browser
{
	using Vulcan;
	using Vulcan.Internal;
	using Vulcan.VO;

	using static VulcanRTFuncs.Functions;
	using static VulcanVOWin32APILibrary.Functions;

	/// <summary>
	/// Creates the two buttons once, in the constructor; the later methods only change their
	/// visibility.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class SaveChangeListButtonDrawer 
	{
		protected SaveChangeListSplitButtonController oSaveButtonController; 
		protected PushButton oCloseButton; 
		public SaveChangeListButtonDrawer(Window oOwner, Project oProject) 
		{
			// Both positions are offsets from the canvas width. With a width of 800, the close
			// button sits at x 680, y 9, and the save button at x 560, y 15, each 100 by 20.
			__Usual[] args = new __Usual[]{oOwner, (__Usual)(-1), new Point(IVarGet(__Usual.ToObject(oOwner.CanvasArea), "Width") - 120, 9), new Dimension((__Usual)100, (__Usual)20)}; 
			this.oCloseButton = new PushButton(args); 
			((Control)this.oCloseButton).HyperLabel = new HyperLabel((__Usual)new __Symbol("ENDWINDOW"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CLOSE")); 
			((Control)this.oCloseButton).OwnerAlignment = (__Usual)0x5080; 
			((Control)this.oCloseButton).Show(); 
			// Both flags stay false unless the user has EDIT rights on equipment. Only then does
			// the save default come from the force-log-to-change-list-equipment preference.
			bool lCanEditEquipment = false;
			bool lDefaultForLastSaveUsingChangeListArticleQuantity = lCanEditEquipment;
			if (oProject.User.EquipmentRights == Rights.EDIT) 
			{
				lCanEditEquipment = true;
				lDefaultForLastSaveUsingChangeListArticleQuantity = oProject.AppData.GetPreferenceValueAsLogic("force-log-to-change-list-equipment");
			}
			// The edit flag is passed for both of the last two controller arguments, so without
			// edit rights both are false.
			this.oSaveButtonController = new SaveChangeListSplitButtonController(new __Usual(oProject), "LastSaveUsingChangeListArticleQuantity", lDefaultForLastSaveUsingChangeListArticleQuantity, lCanEditEquipment, lCanEditEquipment); 
			oSaveButtonController.Draw(oOwner, new Point(IVarGet(__Usual.ToObject(oOwner.CanvasArea), "Width") - 240, 15), new Dimension((__Usual)100, (__Usual)20)); 
			((SplitButtonController)this.oSaveButtonController).OwnerAlignment = 0x4080;
		}

		public virtual SaveChangeListSplitButtonController SaveButtonController 
		{
			get
			{
				return this.oSaveButtonController; 
			}
		}

		public virtual void HideSaveButton() 
		{
			((SplitButtonController)this.oSaveButtonController).Hide(); 
		}

		public virtual void HideCloseButton() 
		{
			((Control)this.oCloseButton).Hide(); 
		}

		public virtual void ShowSaveButton() 
		{
			((SplitButtonController)this.oSaveButtonController).Show(); 
		}

	}

	/// <summary>
	/// Holds either an article or an IFC element type as the record whose occurrences are listed,
	/// plus the last room resolved from the selection.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class ArticleOccurrenceListWindow : AbstractDBRecordListWindow 
	{
		protected Article oArticle; 
		protected IfcElementType oIfcElementType; 
		/// <summary>
		/// Cache for GetSelectedRoom, compared by reference, so a repeated selection skips the room
		/// lookup.
		/// </summary>
		protected AbstractRoom oCurrentRoom; 
		protected ArticleViewWindow oView; 

		/// <summary>The occurrences of the article in the article module (oOwner: the module window, oView).</summary>
		[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
		protected ArticleOccurrenceListWindow(params __Usual[] a) : base(a)
		{
			// The first constructor argument also goes to the base constructor; oView is null when
			// that argument is not an ArticleViewWindow.
			this.oView = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as ArticleViewWindow : null;
		}

		public override int GetItemIndexByQueryResult(SQLQuery oQuery) 
		{
			// Returns 0 for every query, whatever the query holds.
			return 0; 
		}

		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual MenuInit(params __Usual[] args) 
		{
			__Usual uResult; 
			__Usual oEvent = args != null && args.Length > 0 ? args[0] : __Usual._NIL; 
			if (!Empty(oEvent)) 
			{
				_Menu oMenu = (_Menu)__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "Menu")); 
				AbstractRoomArticleOccurrence oAbstractRoomArticleOccurrence = (AbstractRoomArticleOccurrence)this.GetSelectedDBRecord(); 
				// Item 1076 is enabled only when an occurrence is selected and that occurrence has
				// a list type.
				if (!Empty(new __Usual(oAbstractRoomArticleOccurrence)) && !Empty(new __Usual(oAbstractRoomArticleOccurrence)) && !Empty(new __Usual(((Occurrence)oAbstractRoomArticleOccurrence).ListType))) 
				{
					((Menu)oMenu).EnableItem((__Usual)1076);
				}
				else
				{
					((Menu)oMenu).DisableItem((__Usual)1076);
				}

			}

			// The base menu setup runs in every case, including when no event is given.
			uResult = base.MenuInit(oEvent);
			return uResult; 
		}

		public virtual DBRecord Article 
		{
			set
			{
				// Assigning one kind of record clears the other, so only one is set after this
				// setter. A value that is not an ARTICLE is cast to IfcElementType.
				if (IsInstanceOfUsual(new __Usual(value), "ARTICLE")) 
				{
					this.oArticle = (Article)value; 
					this.oIfcElementType = null; 
				}
				else
				{
					this.oIfcElementType = (IfcElementType)value; 
					this.oArticle = null; 
				}

				((DBRecordListWindowCommon)this).RefreshListView(); 
			}
		}

		[ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
		public override __Usual GetListItemDesc(params __Usual[] args) 
		{
			__Usual uResult; 
			__Usual oItem = args != null && args.Length > 0 ? args[0] : __Usual._NIL; 
			__Usual cDefaultName = args != null && args.Length > 1 ? args[1] : __Usual._NIL; 
			RoomArticleOccurrence oRecord = (RoomArticleOccurrence)__Usual.ToObject(oItem); 
			if (IsInstanceOfUsual(new __Usual(((Occurrence)oRecord).OccursIn), "ABSTRACTROOM")) 
			{
				AbstractRoom oOccursIn = (AbstractRoom)((Occurrence)oRecord).OccursIn; 
				// Flag rather than the ID itself: a room with ID 42 gives 1, an unsaved room with
				// ID 0 gives 0.
				uint nID = (uint)(((DBRecord)oOccursIn).ID > 0 ? 1 : 0); 
				int nEquipmentType = 0; 
				// Without a list type the equipment type stays 0.
				if (!Empty(new __Usual(((Occurrence)oRecord).ListType))) 
				{
					nEquipmentType = oOccursIn.EquipmentTypeFor(((Occurrence)oRecord).ListType); 
				}

				__Usual[] paramValue1 = new __Usual[] {new __Usual(oOccursIn), oOccursIn.RoomFunctionNumber, oOccursIn.RFPType, nEquipmentType, oOccursIn.RoomSurfaceTreatmentType, (__Usual)nID, true}; 
				uResult = new __Usual(new RoomlistItemDesc(paramValue1)); 
			}
			else
			{
				// Occurrences outside a room get a plain description built from the default name
				// and the record they occur in.
				uResult = new __Usual(new DBRecordListItemDesc(cDefaultName, new __Usual(((Occurrence)oRecord).OccursIn))); 
			}

			return uResult; 
		}

		public virtual IfcElementType IfcElementType 
		{
			// Unlike the Article setter, this replaces only the element type and leaves oArticle
			// as it is.
			set
			{
				this.oIfcElementType = value; 
				((DBRecordListWindowCommon)this).RefreshListView(); 
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool EditOccurrence(params __Usual[] args) 
		{
			// Does nothing here; OnReturnKeyDown calls it for a plain Return.
			return false; 
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual AbstractRoom GetSelectedRoom(params __Usual[] args) 
		{
			// Returns null when nothing is selected, when the occurrence has no room, or when an
			// unsaved Room cannot be loaded.
			AbstractRoomArticleOccurrence oOccurrence = (AbstractRoomArticleOccurrence)this.GetSelectedDBRecord(); 
			if (Empty(new __Usual(oOccurrence))) 
			{
				return null; 
			}

			AbstractRoom oRoom = oOccurrence.Room; 
			if (Empty(new __Usual(oRoom))) 
			{
				return null; 
			}

			if ((object)oRoom == (object)this.oCurrentRoom) 
			{
				return this.oCurrentRoom; 
			}

			if (IsInstanceOf(oRoom, "ROOM")) 
			{
				Room oR = (Room)oRoom; 
				// A Room with ID 0 is returned and cached only when it loads from its function
				// number.
				if (((DBRecord)oR).ID == 0) 
				{
					if (!Empty((__Usual)((AbstractRoom)oR).RoomFunctionNumber)) 
					{
						if (!(oR.LoadFromFuncNo(((AbstractRoom)oR).RoomFunctionNumber))) 
						{
							return null; 
						}
					}
					else
					{
						return null; 
					}
				}

			}

			// Only rooms that passed the checks above are cached.
			this.oCurrentRoom = oRoom; 
			return oRoom; 
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] args) 
		{
			// A double-click acts like Return with no control argument.
			this.OnReturnKeyDown(__Usual._NIL); 
			return __Usual._NIL; 
		}

		[ClipperCallingConvention(new string[] { "oControl" })]
		public override __Usual OnReturnKeyDown(params __Usual[] args) 
		{
			__Usual oControl = args != null && args.Length > 0 ? args[0] : __Usual._NIL; 
			if (IsMethod(__Usual.ToObject(this.Owner), "OPENROOMARTICLEQUANTITYWINDOW")) 
			{
				// Virtual key 17 is Control; a negative state means it is held down. Ctrl+Return
				// opens the owner's quantity window, a plain Return edits the occurrence, and
				// nothing happens if the owner lacks that method.
				if (GetKeyState(17) < 0) 
				{
					Send(this.Owner, (__Usual)new __Symbol("OPENROOMARTICLEQUANTITYWINDOW")); 
				}
				else
				{
					this.EditOccurrence(); 
				}

			}

			return __Usual._NIL; 
		}

		/// <summary>
		/// Empty by default; nothing is printed unless a subclass overrides it.
		/// </summary>
		public virtual void PrintReport() 
		{
		}

	}

}
