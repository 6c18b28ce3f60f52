/*
 * Edits one room's note in a multi-line text box. Load binds a room and copies its note into the
 * box, and HasChanged compares the box with the room's note. Save writes the text back and saves
 * the room only when they differ. QueryClose asks the user whether to keep unsaved edits.
 */
using Torvoza.Galtenix.GUI;
public class RoomYellowNoteWindow : YellowLabelWindow
{
	protected Torvoza.Galtenix.Classes.AbstractRoom oRoom;

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oPoint", "oDimension" })]
	public RoomYellowNoteWindow(params Vulcan.__Usual[] a) : base(a)
	{
	}

	public override bool HasChanged
	{
		get
		{
			return !VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oRoom))
				&& !Library.Functions.StrEquals((string)oMLE.TextValue, oRoom.Note);
		}
	}

	public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] parms)
	{
		if (HasChanged)
		{
			if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_DESC"), (Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner)))
			{
				this.Save();
			}
			else
			{
				// Reload old data
				this.Load(oRoom, true);
			}
		}

		// Closing is never refused: unsaved edits are either saved or replaced by the stored note.
		return (Vulcan.__Usual)true;
	}

	public virtual bool Load(Torvoza.Galtenix.Classes.AbstractRoom oRoom, bool lForceReload)
	{
		if (VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oRoom)))
		{
			// No room shown: its note is not kept (a room shown again reads its note again).
			this.oRoom = null;
			oMLE.TextValue = "";
			return false;
		}

		// A different room or a forced reload replaces the text; for the same room, any unsaved
		// edits stay in the box.
		if ((object)this.oRoom != (object)oRoom || lForceReload)
		{
			this.oRoom = oRoom;
			oMLE.TextValue = this.oRoom.Note;
		}

		return true;
	}

	public override Vulcan.__Usual Save(params Vulcan.__Usual[] parms)
	{
		if (HasChanged)
		{
			oRoom.Note = (string)oMLE.TextValue;
			oRoom.Save();
			return (Vulcan.__Usual)true;
		}

		return (Vulcan.__Usual)false;
	}
}
