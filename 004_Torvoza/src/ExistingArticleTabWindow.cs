using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

public class ExistingArticleTabWindow : DBItemTabInListWindow
{
	protected ExistingEquipmentDetailDialog oDetailWin;

	protected PictureAndDocumentsTabPage oPicWin;

	public override bool ForceChanged
	{
		// Forcing a change marks the detail dialog, which is what decides whether changes get
		// saved.
		set
		{
			((DBItemDetailWindow)oDetailWin).HasChanged = value;
		}
	}
}
