using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.RoomClient;

/// <summary>
/// Shows the row for spaces that have no matching function, under a fixed label and with no level.
/// The default color and font are set in the constructor.
/// </summary>
public class NonMatchingSpacesViewModel : LevelItemAreaViewModel
{
	public static string DefaultColor = "#FFFF0000";

	public override string Color
	{
		get
		{
			return base.Color;
		}
		set
		{
			// The comparison ignores case, so setting "#ffff0000" while cColor is "#FFFF0000" does
			// not call the base setter.
			if (string.Compare(cColor, value, true) != 0)
			{
				base.Color = value;
			}
		}
	}

	public override string Label => Language.GetLang("LANG_BIM_AREA_NO_FUNCTION");

	public override LevelItem Level => null;

	public NonMatchingSpacesViewModel(RoomLevelAreaViewModel oRoomLevelAreaVM)
		: base(oRoomLevelAreaVM)
	{
		cColor = DefaultColor;
		nFontSize = FONT_SIZE_MAX;
		oFontWeight = FontWeights.SemiBold;
	}
}
