/*
 * Shows the weighted evaluation matrix of one offered article as an editable table and writes the
 * edits back. DrawEvaluationTable lays out a heading and one row per record in aRecords, storing
 * each row's value, weight and comment controls in aControls at the same position as its record.
 * Load rebinds those rows to another offered article's records by position. Save copies values and
 * comments back into the records and saves them, then calls CalculateSum to get the weighted total
 * that it stores on the article and reports to the owner.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Library;
using Vulcan.VO;
using System.Data.SqlTypes;
using Functions = VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public partial class OfferedArticleEvaluationMatrixWindow : DBItemDetailWindow
	{
		#region  Public  Fields
		public __Usual CurrentTenderArticle;
		#endregion
		#region  Protected  Fields
		/// <summary>
		/// One entry per evaluation record, each a three-element array of value, weight and comment
		/// controls; entry i belongs to entry i of aRecords.
		/// </summary>
		protected __Array aControls;
		protected __Array aRecords;
		/// <summary>
		/// Result of the last CalculateSum run; it only changes when aControls and aRecords have
		/// equal length.
		/// </summary>
		protected __VOFloat nSum;
		protected GUIElement oComment;
		protected OfferedArticle oOfferedArticle;
		/// <summary>
		/// Heading label; once it exists, Load rewrites its text with the supplier name and model
		/// number.
		/// </summary>
		protected GUIElementFixedText oGFT;
		#endregion
		#region  Public  Methods
		/// <summary>
		/// Weighted total: values 4 and 2 with weights 0.25 and 0.75 give 4*0.25 + 2*0.75 = 2.5.
		/// Values are read from the value controls, not the records, so edits still on screen are
		/// counted.
		/// </summary>
		public virtual void CalculateSum(params __Usual[] args)
		{
			__VOFloat sum = default(__VOFloat);
			int count = (int)Functions.ALen(aControls);
			// A length mismatch means controls and records are out of step; nSum then keeps its
			// previous value and only an error box is shown.
			if ((int)Functions.ALen(aRecords) != count)
			{
				new ErrorBox(__Usual._NIL, "There was an error during calculation. Close the window and try again").Show();
			}
			else
			{
				int index = 1;
				while (index <= count)
				{
					// __GetElement takes zero-based indices, hence index - 1; column 0 of a
					// control row is the value control.
					object control = __Usual.ToObject(aControls.__GetElement(new int[] { index - 1, 0 }));
					object record = __Usual.ToObject(aRecords.__GetElement(index - 1));
					sum = (__VOFloat)((__Usual)sum + Functions.IVarGet(control, "Value") * Functions.IVarGet(record, "Weight"));
					index += 1;
				}
				nSum = sum;
			}
		}
		/// <summary>
		/// Draws the heading at y = canvas height - 10 and then the table at the heading box's
		/// Bottom - 10, so the table follows the heading; returns the table's bounding box.
		/// </summary>
		public virtual BoundingBox DrawEvaluationTable(params __Usual[] args)
		{
			uint index, count;
			DynamicGUIDrawer drawer;
			DrawerProperties properties = new DrawerProperties();
			properties.HorizontalSpacingBetweenElements = 10;
			properties.VerticalSpacingBetweenRows = 1;
			drawer = new DynamicGUIDrawer(properties);
			oGFT = new GUIElementFixedText(Language.GetLang("LANG_EVALUATION_TABLE") + ": ", new Dimension(300, 20));
			drawer.Add(oGFT);
			BoundingBox box = (BoundingBox)__Usual.ToObject(Draw(
				new __Usual(drawer),
				new Point(10, Functions.IVarGet(__Usual.ToObject(CanvasArea), "height") - 10),
				1,
				new __Array(new __Usual[] { 3 })
				));
			drawer = new DynamicGUIDrawer(properties);
			drawer.Add(
				new __Array(new __Usual[] {
					new __Usual(new GUIElementFixedText(Language.GetLang("LANG_CRITERIA"), __Usual._NIL, __Usual._NIL, true)),
					new __Usual(new GUIElementFixedText(Language.GetLang("LANG_VALUE"), __Usual._NIL, __Usual._NIL, true)),
					new __Usual(new GUIElementFixedText(Language.GetLang("LANG_WEIGHT"), __Usual._NIL, __Usual._NIL, true)),
					new __Usual(new GUIElementFixedText(Language.GetLang("LANG_COMMENT"), __Usual._NIL, __Usual._NIL, true))
				})
				);
			count = Functions.ALen(aRecords);
			index = 1u;
			while (index <= count)
			{
				var record = (EvaluationMatrixRecord)__Usual.ToObject(aRecords.__GetElement((int)index - 1));
				GUIElement valueElement = new GUIElementNumeric(5, 1);
				valueElement.DefaultVal = record.Value;
				GUIElement weightElement = new GUIElementText(new Dimension(40, 20));
				// Weight is stored as a fraction and shown as a percentage, e.g. 0.25 becomes
				// "25%"; the field is read-only, and Save never reads it back.
				weightElement.DefaultVal = Functions.Transform(record.Weight * 100, "99") + "%";
				weightElement.SetReadOnly(true);
				GUIElement commentElement = new GUIElementMultiLine(__Usual._NIL, __Usual._NIL, __Usual._NIL, Language.GetLang("LANG_PRESS_F2_FOR_EXPAND_EDITING"));
				commentElement.DefaultVal = record.Comment;
				// Control rows are appended in the order of aRecords, which Load, Save and
				// CalculateSum rely on when they index by position.
				Functions.AAdd(aControls, new __Array(new __Usual[] { new __Usual(valueElement), new __Usual(weightElement), new __Usual(commentElement) }));
				drawer.Add(
					new __Array(new __Usual[] {
						new __Usual(new GUIElementFixedText(((DBRecord)record).Name)),
						new __Usual(valueElement),
						new __Usual(weightElement),
						new __Usual(commentElement)
					})
					);
				index += 1u;
			}
			box = (BoundingBox)__Usual.ToObject(Draw(
				new __Usual(drawer),
				new Point(10, box.Bottom - 10),
				1,
				new __Array(new __Usual[] { 4 })
				));

			((FixedText)((GUIElement)oGFT).Control).TextColor = new Color(1);
			// Users whose TenderRights is above 1 get a read-only table.
			if (oProject.User.TenderRights > 1)
			{
				SetReadOnly(true);
			}

			return box;
		}
		/// <summary>
		/// Returns true without reloading when the same item is passed again and lForceReload is
		/// false. For an empty item, or a user with TenderRights above 1, it locks the window and
		/// returns false, leaving aRecords and the controls as they were.
		/// </summary>
		public override bool Load(DBRecord oItem, bool lForceReload)
		{
			if (!Functions.Empty(this.oItem) && ((object)(this.oItem) == (object)(oItem)) && !lForceReload)
				return true;
			this.oItem = oItem;
			oOfferedArticle = (OfferedArticle)(oItem);
			if (Functions.Empty(oOfferedArticle) || oProject.User.TenderRights > 1) {
				SetReadOnly(true);
				return false;
			}
			SetReadOnly(false);
			// Rows are filled by position, so the new article's matrix must not have more records
			// than aControls has rows.
			aRecords = oOfferedArticle.EvaluationMatrix;
			uint count = Functions.ALen(aRecords);
			uint index = 1u;
			while (index <= count)
			{
				var record = (EvaluationMatrixRecord)__Usual.ToObject(aRecords.__GetElement((int)index - 1));
				var valueElement = (GUIElement)__Usual.ToObject(aControls.__GetElement(new int[] { (int)index - 1, 0 }));
				valueElement.Control.Value = record.Value;
				var weightElement = (GUIElement)__Usual.ToObject(aControls.__GetElement(new int[] { (int)index - 1, 1 }));
				weightElement.Control.Value = Functions.Transform(record.Weight * 100, "999") + "%";
				var commentElement = (GUIElement)__Usual.ToObject(aControls.__GetElement(new int[] { (int)index - 1, 2 }));
				commentElement.Control.Value = record.Comment;
				index += 1u;
			}
			if (!Functions.Empty(oGFT)) {
				((GUIElement)oGFT).Control.TextValue = Language.GetLang("LANG_EVALUATION_TABLE") + " " + oOfferedArticle.SupplierName + " " + oOfferedArticle.ModelNo;
			}
			oContainer.Item = oItem;
			// Cleared after the controls are filled, so the freshly loaded values count as
			// unchanged.
			lHasChanged = false;
			return true;
		}
		public override bool Save(params __Usual[] args)
		{
			// With no offered article loaded there is nothing to write, and base.Save is skipped.
			if (Functions.Empty(oOfferedArticle))
				return true;
			uint count = Functions.ALen(aRecords);
			uint index = 1u;
			while (index <= count)
			{
				var record = (EvaluationMatrixRecord)__Usual.ToObject(aRecords.__GetElement((int)index - 1));
				var valueControl = __Usual.ToObject(aControls.__GetElement(new int[] { (int)index - 1, 0 }));
				// Only the value and the comment are copied back; the weight shown in column 1 is
				// for display only.
				record.Value = (__VOFloat)Functions.IVarGet(valueControl, "Value");
				var commentControl = __Usual.ToObject(aControls.__GetElement(new int[] { (int)index - 1, 2 }));
				record.Comment = (string)Functions.IVarGet(commentControl, "Value");
				record.Save();
				index += 1u;
			}
			// With no records there is no sum to update and the owner is not notified. Otherwise
			// the owner receives #NOTIFY with #UPDATE and the item, which the evaluation split
			// window handles by refreshing that article's row in its list.
			if (count > 0) {
				CalculateSum();
				oOfferedArticle.EvaluationSum = nSum;
				Functions.Send(Owner, new __Symbol("NOTIFY"), new __Symbol("UPDATE"), new __Usual(oItem));
			}
			return base.Save();
		}

        #endregion
    }
