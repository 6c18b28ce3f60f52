/*
 * Flat flag window for the function program. It shows the project's function program window cache
 * for a room level or for the room level top item, choosing a room-level or project-wide field
 * data manager to match. Load sets the remove button and read-only state from the user's room
 * rights around the base load, then sets the caption. A group element is removed through the
 * sub-window of its flag, found by that flag's position in aFlagCaches, and the window is then
 * resized.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.Windows;
using Vulcan.VO;
using vo = Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Windows
{
	public class FunctionProgramWindow : FlatFlagWindow
	{
		protected FunctionProgramTopWindow oTopWindow = null;

		// The flags of the project's function program window cache, shown for the room level the top window loads.
		public FunctionProgramWindow(FunctionProgramTopWindow oTopWindow, Project oProject) : base(oTopWindow, oProject)
		{
			this.oTopWindow = oTopWindow;
			oWindowCache = oProject.FunctionProgramWindowCache;
		}

		public override FlatFlagSubWindow _GetSubWinForFlag(string cFlagNo)
		{
			// Stays 0 when no flag matches. Positions are 1-based, while the indexers are 0-based,
			// hence the -1.
			uint nSubWinNo = 0;
			FlatFlagSubWindow oFSW;

			if (Functions.Empty(cFlagNo))
				return null;

			uint a;
			uint cnt;

			cnt = Functions.ALen(aFlagCaches);

			for (a = 1; a <= cnt; a++)
			{
				FlagCache oFC = (FlagCache)__Usual.ToObject(aFlagCaches[(int)a - 1]);

				if(oFC.FlagNo == cFlagNo)
				{
					nSubWinNo = a;
					break;
				}
			}

			// Sub-windows pair with flag caches by position, so the found position must also exist
			// in aSubWindows. For example, the third flag maps to aSubWindows[2].
			if (Functions.Empty(nSubWinNo) || (nSubWinNo > Functions.ALen(aSubWindows)))
			{
				global::Library.Functions.DebugOutput("ERROR - unable find sub window for flag no ", cFlagNo);
				return null;
			}

			oFSW = (FlatFlagSubWindow)__Usual.ToObject(aSubWindows[(int)nSubWinNo - 1]);

			return oFSW;
		}

		public override void LoadWithFilter(DBItem oItem, bool lSavingFirst, SimpleDynCacheFilter oFilter)
		{
			// The filter stays set in the field for later loads as well.
			oDynamicCacheFilter = oFilter;

			Load(oItem, lSavingFirst);
		}

		public override void DrawControls()
		{
			base.DrawControls(nLabelWidth);
		}

		public override void GroupElementCacheRemoved(GroupElementCache oGEC)
		{
			// Handed to the top window, with false as the second argument, instead of being
			// removed here.
			oTopWindow.RemoveGroupElement(oGEC, false);
		}

		public override bool Load(DBItem oItem, bool lSavingFirst)
		{
			string cCaption = "";
			if (Functions.IsInstanceOfUsual(new __Usual(oItem), "ROOMLEVEL"))
			{
				RoomLevel oRL = (RoomLevel)oItem;
				cCaption = oRL.FullNo + " - " + oRL.Name;
				oFieldDataManager = new RoomLevelFieldDataManager(oProject);

			}
			else if (Functions.IsInstanceOfUsual(new __Usual(oItem), "ROOMLEVELTOPITEM"))
			{
				cCaption = oItem.Name;
				oFieldDataManager = new ProjectFieldDataManager(oProject);
			}
			else
			{
				global::Library.Functions.DebugOutput("ERROR: Unknown item in load - aborting load");
				return false;
			}

			// Rights above 2 hide the remove button before the base load and make the window
			// read-only after a successful one; rights of 2 or less show the button.
			if (oProject.User.RoomRights > 2)
				oProperties.lDrawRemoveButton = false;
			else
				oProperties.lDrawRemoveButton = true;

			// A failed base load leaves the caption and the read-only state untouched.
			if (!base.Load(oItem, lSavingFirst))
				return false;

			if (oProject.User.RoomRights > 2)
				SetReadOnly(true);

			Caption = Language.Language.GetLang("LANG_FUNCTION_PROGRAM") + ": " + cCaption;

			return true;
		}

		public override bool RemoveGroupElement(GroupElementCache oGEC)
		{
			if(Functions.Empty(oGEC))
				return false;

			FlatFlagSubWindow oFSW = _GetSubWinForFlag(oGEC.Group.Flag.FlagNo);

			if(!Functions.Empty(oFSW))
			{
				if (oFSW.__RemoveGroupElementCache(oGEC))
				{
					// The window is resized from the sub-window's position only when the removal
					// succeeded.
					ResizeAndMove(oFSW.Position);
					return true;
				}
			}

			return false;
		}
	}
}
