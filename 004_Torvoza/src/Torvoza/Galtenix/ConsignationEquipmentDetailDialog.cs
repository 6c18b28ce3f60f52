/*
 * Builds and fills an edit dialog for consignation equipment records. _DrawControls lays out
 * fields through a DynamicGUIDrawer and has two layouts. With lWithCheckBoxes false it shows
 * read-only room and article text plus editable alternative-id and serial-number fields. Otherwise
 * it first draws a description text on its own. Both layouts then add the status, comment,
 * follow-up, responsibility and deadline controls, draw them and pass them to _PostDrawControls.
 * Load fills in a missing status and sets the id and serial fields according to whether the item
 * is individual.
 */
using VulcanRTFuncs;

using System.Drawing;
using Vulcan.VO;
using VO = Vulcan.VO;
using Vulcan.Internal;

using RT = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix
{
    unsafe public class ConsignationEquipmentDetailDialog : MultipleDBItemDetailDialog
	{
		protected GUIElement oGE1;
		protected GUIElement oGE2;

		public ConsignationEquipmentDetailDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject) : base(new Vulcan.__Usual(oOwner), new Vulcan.__Usual(oProject))
		{
		}

		[ClipperCallingConvention(new string[] { })]
		override unsafe public void _DrawControls(params Vulcan.__Usual[] a)
		{
			Torvoza.Galtenix.Classes.ConsignationManager oCM = (Torvoza.Galtenix.Classes.ConsignationManager)oProject.ConsignationManager;
			VO.BoundingBox oBB = null;

			Dimension oSTE = new VO.Dimension(200,20);
			DynamicGUIDrawer oDGUID = new DynamicGUIDrawer();

			if(!lWithCheckBoxes)
			{
				oContainer = new GUIElementDBItemContainer();
				oDGUID.Add(new Vulcan.__Usual[]
				{
					Language.Language.GetLang("LANG_ROOM"),
					oContainer.bindOnlyRead(new GUIElementText( new Vulcan.__Usual[] { oSTE} ),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("ROOMTEXT"))
				});

				oDGUID.Add(new Vulcan.__Usual[]
				{
					Language.Language.GetLang("LANG_ARTICLE"),
					oContainer.bindOnlyRead(new GUIElementText( new Vulcan.__Usual[] { oSTE} ),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("ARTICLETEXT"))
				});

				// These two fields are kept in oGE1 and oGE2 rather than only added to the drawer,
				// so that Load can later enable or disable them and overwrite their text.
				oGE1 = (GUIElement) Vulcan.__Usual.ToObject(oContainer.bind(new GUIElementText( new Vulcan.__Usual[] { oSTE} ),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("ALTERNATIVID")));
				oGE2 = (GUIElement) Vulcan.__Usual.ToObject(oContainer.bind(new GUIElementText( new Vulcan.__Usual[] { oSTE} ),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("SERIALNO")));

				oDGUID.Add(new Vulcan.__Usual[]
				{
					Language.Language.GetLang("LANG_ALT_ID"),
					new Vulcan.__Usual(oGE1)
				});				

				oDGUID.Add(new Vulcan.__Usual[]
				{
					Language.Language.GetLang("LANG_SERIAL_NO"),
					new Vulcan.__Usual(oGE2)
				});

				this.Size = new VO.Dimension(340,380);
			}
			else
			{
				oDGUID.Add(new Vulcan.__Usual[]
				{
					new Vulcan.__Usual(new GUIElementFixedText(new Vulcan.__Usual[]{Language.Language.GetLang("LANG_EDIT_MULTIPLE_DESC"),new VO.Dimension(280,40)}))
				});

				//--Rita ut denna del
				oBB = (VO.BoundingBox)Vulcan.__Usual.ToObject(this.Draw(new Vulcan.__Usual[] 
				{
					new Vulcan.__Usual(oDGUID),
					new VO.Point(10,VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea),"Height")-10) 
				}));

				// A fresh drawer is used so the description text already drawn above is not drawn
				// a second time with the shared controls that follow.
				oDGUID = new DynamicGUIDrawer();

				this.Size = new VO.Dimension(350,310);
			}

			// The status choices come from the project's ConsignationManager. Element 0 of that
			// list also serves as the default in DefaultEnableVal and in Load.
			GUIElementComboBox oComboBox = new GUIElementComboBox(new Vulcan.__Usual[] { oCM.ConsignationEquipmentStatusOptions, 4 , oSTE ,Vulcan.__Usual._NIL,false});
			oComboBox.DefaultEnableVal = oCM.ConsignationEquipmentStatusOptions.__GetElement(0);

			_AddControl(oDGUID,Language.Language.GetLang("LANG_STATUS"),oComboBox,new Vulcan.__Symbol("VALUE"),new Vulcan.__Symbol("STATUS"));

			_AddControl(oDGUID,Language.Language.GetLang("LANG_COMMENT") , new GUIElementMultiLine(new Vulcan.__Usual[] { new Vulcan.__Array(new Vulcan.__Usual[] { 200, 4 }) , 2 , Vulcan.__Usual._NIL , Vulcan.__Usual._NIL , this })
				, new Vulcan.__Symbol("CURRENTTEXT"), new Vulcan.__Symbol("COMMENT"));

			_AddControl(oDGUID,Language.Language.GetLang("LANG_FOLLOWUP"),new GUIElementLogical(),new Vulcan.__Symbol("VALUE"),new Vulcan.__Symbol("FOLLOWUP"));

			_AddControl(oDGUID,Language.Language.GetLang("LANG_RESPONSIBILITY") , new GUIElementText(new Vulcan.__Usual[] { oSTE }), new Vulcan.__Symbol("CURRENTTEXT"), new Vulcan.__Symbol("FOLLOWUPBY"));
			_AddControl(oDGUID,Language.Language.GetLang("LANG_DEADLINE") , new GUIElementDateTimePicker(new Vulcan.__Usual[] { Vulcan.__Usual._NIL,Vulcan.__Usual._NIL,Vulcan.__Usual._NIL , oSTE }), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("FOLLOWUPDEADLINE"));

			// nTop is the y value the shared controls are drawn from. In the multi-item layout oBB
			// holds the description's box, so the start is 40 less than the canvas height.
			// Example: a height of 300 gives a start of 260, and the point passed to Draw is 250.
			uint nTop;

			if(!RT.Empty(oBB))
				nTop = (uint) (RT.IVarGet( Vulcan.__Usual.ToObject(this.CanvasArea) , "Height") - 40);
			else
				nTop = (uint) RT.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea) ,"Height");

			oBB = (VO.BoundingBox)Vulcan.__Usual.ToObject(this.Draw(new Vulcan.__Usual[] 
			{
				new Vulcan.__Usual(oDGUID),
				new VO.Point(10,nTop-10) 
			}));

			// This gets the same element list that was just drawn. In the multi-item layout that
			// list holds only the shared controls, because the drawer was replaced.
			this._PostDrawControls(oDGUID.GUIElements);
		}

		override unsafe public bool Load(Torvoza.Galtenix.Classes.DBRecord oItem,bool lForceReload)
		{
			// An empty item is rejected before the cast below, and the dialog is left untouched.
			if(RT.Empty(oItem))
			{
				return false;
			}

            var ce = (Torvoza.Galtenix.Classes.ConsignationOrderEquipment)oItem;
			bool lForceToChanged = false;

			// A record with no status gets the first status option, and lForceToChanged is set.
			// Example: for a blank ce.Status, the status becomes element 0, and lHasChanged ends
			// up true even though the user has edited nothing.
			if(RT.Empty(ce.Status))
			{
				Torvoza.Galtenix.Classes.ConsignationManager oCM = (Torvoza.Galtenix.Classes.ConsignationManager)oProject.ConsignationManager;
				ce.Status = (string) oCM.ConsignationEquipmentStatusOptions.__GetElement(0);
				lForceToChanged = true;
			}   

			bool lLoaded = base.Load(oItem,lForceReload);

			// oGE1 and oGE2 are created only when lWithCheckBoxes is false, so this step is
			// skipped in the multi-item layout.
			if(oGE1 != null && oGE2 != null)
			{
			// Items without an Individ value have no per-item id or serial number. Both fields are
			// disabled and show the not-individual text in place of the bound values.
			if(RT.Empty(ce.Individ))
			{
				oGE1.Control.Disable();
				oGE2.Control.Disable();
				oGE1.Control.TextValue = Language.Language.GetLang("LANG_NOT_INDIVIDUAL");
				oGE2.Control.TextValue = Language.Language.GetLang("LANG_NOT_INDIVIDUAL");
			}
			else
			{
				oGE1.Control.Enable();
				oGE2.Control.Enable();
			}
			}

            this.Caption = Language.Language.GetLang("LANG_EDIT");

			// lHasChanged is set only after base.Load has run, so the status default chosen above
			// is reported as an unsaved change.
			if(lForceToChanged)
			{
				lHasChanged = true;
			}

			return lLoaded;
		}
	}
}
