/*
 * Adds a command to the tender article detail window that opens, over the project's shell window,
 * a dialog for changing the evaluation matrix of the item currently shown.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan.VO;
using Library;
using System.Data.SqlTypes;

[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public partial class TenderArticleDetailWindow : DBItemDetailWindow
	{
		#region  Public  Methods
		public virtual void ChangeEvaluationMatrix(params __Usual[] args)
		{
			ChangeEvaluationMatrixDialog dialog = new ChangeEvaluationMatrixDialog(oProject.ShellWindow, oProject, (DBItem)oItem);
			dialog.Show(3);
		}

        #endregion
    }
