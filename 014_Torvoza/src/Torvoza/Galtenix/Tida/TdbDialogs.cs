/*
 * Static helpers that open a modal picker on the project's shell window and return what was
 * chosen. They return null or "" when the dialog is not confirmed with result 1 or nothing was
 * chosen.
 */
using Torvoza.Galtenix.Classes;
using System.Runtime.InteropServices;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Tida
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbDialogs
	{
		public static FieldCache ShowSelectFieldCacheDialog(Project oProject)
		{
			global::TdbFieldTreeSelectorDialog oDlg;
			FieldCache oFieldCache;

			oDlg = new global::TdbFieldTreeSelectorDialog(new Vulcan.__Usual[] {
				Vulcan.__Usual.op_Implicit((object)oProject.ShellWindow),
				Vulcan.__Usual.op_Implicit((object)oProject),
				Vulcan.__Usual.op_Implicit((object)null),
				(Vulcan.__Usual)"component",
				(Vulcan.__Usual)"" });
			oDlg.Show(new Vulcan.__Usual[] { (Vulcan.__Usual)3 });
			// Both a result of 1 and a non-empty SelectedFieldCache are needed; otherwise null is
			// returned.
			if (oDlg.Result == (Vulcan.__Usual)1 && !Functions.Empty(Vulcan.__Usual.op_Implicit((object)oDlg.SelectedFieldCache)))
			{
				oFieldCache = oDlg.SelectedFieldCache;
			}
			else
			{
				oFieldCache = null;
			}

			return oFieldCache;
		}

		public static string ShowTypeDialog(Project oProject, TdbSystem oSystem)
		{
			TdbChooseComponentTypeDialog oDlg;
			TdbComponentClassificationRecord oComponentClassificationRecord;
			Vulcan.__Array aSelected;
			string cResult = "";

			oDlg = new TdbChooseComponentTypeDialog(new Vulcan.__Usual[] {
				Vulcan.__Usual.op_Implicit((object)oProject.ShellWindow),
				Vulcan.__Usual.op_Implicit((object)oProject),
				Vulcan.__Usual.op_Implicit((object)oSystem) });
			oDlg.Show(new Vulcan.__Usual[] { (Vulcan.__Usual)3 });
			if (oDlg.Result == (Vulcan.__Usual)1)
			{
				// Only the first selected item is used, and it is cast to
				// TdbComponentClassificationRecord, so its Classification becomes the returned
				// string.
				aSelected = oDlg.SelectedItems;
				if (Functions.ALen(aSelected) > 0)
				{
					oComponentClassificationRecord = (TdbComponentClassificationRecord)Vulcan.__Usual.ToObject(aSelected.__GetElement(0));
					cResult = oComponentClassificationRecord.Classification;
				}
			}

			return cResult;
		}
	}
}
