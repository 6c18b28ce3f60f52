/*
 * Wraps a single room level for display. The label is indented to show the level's depth, and
 * label changes from the model are passed on. The color is kept in a local copy that Reload reads
 * from the level and Save writes back to it. Area figures come from the shared area data through
 * the base class.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.RoomClient;

public class RoomLevelViewModel : RoomLevelBaseViewModel
{
	/// <summary>
	/// One delimiter is added per depth step, so depth 2 gives an eight-space prefix and depth 0
	/// gives no prefix.
	/// </summary>
	private static string cDelimiter = "    ";

	private RoomLevel oRoomLevel;

	private string cPrefix;

	public override decimal BimArea => oRoomLevel.BimAreaAsDecimal;

	public override LevelItem Level => oRoomLevel;

	public virtual RoomLevel RoomLevel => oRoomLevel;

	public override int IfcSpaceCount => oRoomLevel.NoSpaces;

	public override string Label => cPrefix + oRoomLevel.Label;

	public RoomLevelViewModel(RoomLevelAreaViewModel oRoomLevelAreaVM, GrossNetAreaData oAreaData, RoomLevel oRoomLevel)
		: base(oRoomLevelAreaVM, oAreaData)
	{
		cPrefix = "";
		this.oRoomLevel = oRoomLevel;
		uint num = 1u;
		while (num <= checked((uint)oRoomLevel.Depth))
		{
			cPrefix += cDelimiter;
			num = checked(num + 1u);
		}
		cColor = this.oRoomLevel.Color;
		this.oRoomLevel.PropertyChanged += RoomLevelPropertyChanged;
		oAreaData.PropertyChanged += AreaDataPropertyChanged;
	}

	public sealed override void Reload()
	{
		base.Reload();
		cColor = oRoomLevel.Color;
		// The color is raised separately because it is read directly from the model and not
		// through the area data.
		OnPropertyChanged("Color");
	}

	public sealed override void Save()
	{
		base.Save();
		oRoomLevel.Color = cColor;
		// The changed flag is cleared only when saving the model succeeds, so a failed save leaves
		// the row marked as changed.
		if (oRoomLevel.Save())
		{
			lHasChanged = false;
		}
	}

	private void RoomLevelPropertyChanged(object oSender, PropertyChangedEventArgs e)
	{
		// Label combines the depth prefix with the model's label, so only a change to the model's
		// Label needs to be passed on.
		if (e.PropertyName == "Label")
		{
			OnPropertyChanged("Label");
		}
	}
}
