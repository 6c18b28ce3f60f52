/*
 * Holds the dialog title and preference keys shared by the plugin; as constants, they are compiled
 * into every assembly that uses them.
 */
namespace Torvoza.Galtenix.Classes
{
	public class PluginConstants
	{
		public const string CommonDialogTitle = "galteNix Revit Plugin";
		public const string DbKeyArticleCategories = "revitplugin-family-categories";
		public const string ForceTrackChanges = "revit-force-track-changes";

		/// <summary>
		/// The Revit room boundary extraction tolerance
		/// </summary>
		public const string RevitRoomBoundryTolerance = "revit-boundary-tolerance";
	}
}
