/*
 * A folder in the group-by tree that holds three optional limits: contract, system classification
 * and file folder. Each limit getter falls back to the parent folder's value when its own is
 * unset, so a folder deep in the tree carries the filters of all its ancestors. The factory that
 * builds its children is stored on the folder, set through PostCreate. Its label is its name, and
 * its file list is reported empty when only a hidden placeholder child is left.
 */
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using VO = Vulcan;

using Torvoza.Galtenix;
using Torvoza.Galtenix.Language;

using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbGroupByFolder : TdbFolder
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
		public TdbGroupByFolder(params Vulcan.__Usual[] a) : base(a) {
		}

		public TdbGroupByFolder(__Usual nId, __Usual cName, Project oProject) : base(nId, cName, oProject)
		{
		}

		/// <summary>
		/// Holds the factory for the level below this folder. The Factory setter casts incoming
		/// values to this type.
		/// </summary>
		protected TdbGroupByFolderFactory oFactory;
		protected string cLimitToContract;
		protected int nLimitToSystemClassification;
		protected int nLimitToFileFolder;

		public override __Array ContextMenuAIDs
		{
			get
			{
				__Array aContextMenuAIDs;

				aContextMenuAIDs = new __Array(new __Usual[] { new __Array(new __Usual[] { 1271, Torvoza.Galtenix.Language.Language.GetLang("LANG_REFRESH") + " F5", true }) });

				return aContextMenuAIDs;
			}
		}

		// One-Of
		public virtual string LimitToContract
		{
			get
			{
				string cRetVal;

				// An empty string counts as unset, so setting "" cannot override an ancestor's
				// contract. For example, a contract folder set to "C1" with a classification
				// folder below it: the child's getter returns "C1" from its parent.
				if (!Empty(cLimitToContract))
				{
					cRetVal = cLimitToContract;
				}
				else if (IsInstanceOfUsual(new __Usual(oParent), "TDBGROUPBYFOLDER"))
				{
					TdbGroupByFolder oHelp;
					oHelp = (TdbGroupByFolder)oParent;
					cRetVal = oHelp.LimitToContract;
				}
				else
				{
					cRetVal = "";
				}

				return cRetVal;
			}
			set
			{
				cLimitToContract = value;
			}
		}

		public override LevelItemFactory Factory
		{
			get
			{
				LevelItemFactory oFactory;
				oFactory = this.oFactory;

				return oFactory;
			}
			set
			{
				// Assigning a factory that is not a TdbGroupByFolderFactory fails at this cast.
				oFactory = (TdbGroupByFolderFactory)value;
			}
		}

		public override string Label
		{
			get
			{
				string cLabel;
				// The label is the name exactly as passed to the constructor. Classification
				// factories may already have appended counts to it.
				cLabel = cName;

				return cLabel;
			}
		}

		public override __Array GetFiles(params __Usual[] aParametersAsUsual)
		{
			// ggf. Liste leeren
			// Grund: leere Ordner sind ausgegraut
			// Ist nur noch die versteckte Datei drin, dann ausgrauen
			if (ALen(this.aChildren) == 1 && IsInstanceOfUsual(this.aChildren.__GetElement(0), "DUMMYLEVELITEM"))
			{
				// A new empty array is returned while aChildren itself is left as it is, so the
				// placeholder child stays in the tree.
				return new __Array(new __Usual[] { });
			}
			else
			{
				return aChildren;
			}
		}

		// Legacy
		public virtual __Array GetSuggestionForTdbItems(params __Usual[] aParametersAsUsual)
		{
			// Only logs a warning and returns an empty array. Callers get no suggestions unless a
			// subclass overrides this method.
			global::Library.Functions.DebugOutput("WARNING - must be implemented by subclasses");

			return new __Array(new __Usual[] { });
		}

		// One-Of
		public virtual int LimitToFileFolder
		{
			get
			{
				int nRetVal;

				// Zero counts as unset, so a folder with limit 0 always takes its ancestor's file
				// folder, or 0 at the top of the chain.
				if (!Empty(nLimitToFileFolder))
				{
					nRetVal = nLimitToFileFolder;
				}
				else if (IsInstanceOfUsual(new __Usual(oParent), "TDBGROUPBYFOLDER"))
				{
					TdbGroupByFolder oHelp;
					oHelp = (TdbGroupByFolder)oParent;
					nRetVal = oHelp.LimitToFileFolder;
				}
				else
				{
					nRetVal = 0;
				}

				return nRetVal;
			}
			set
			{
				nLimitToFileFolder = value;
			}
		}

		// One-Of
		public virtual int LimitToSystemClassification
		{
			get
			{
				int nRetVal;

				// Same fallback as the file folder: 0 defers to the parent, and the chain ends at
				// the first ancestor that is not a TdbGroupByFolder.
				if (!Empty(nLimitToSystemClassification))
				{
					nRetVal = nLimitToSystemClassification;
				}
				else if (IsInstanceOfUsual(new __Usual(oParent), "TDBGROUPBYFOLDER"))
				{
					TdbGroupByFolder oHelp;
					oHelp = (TdbGroupByFolder)oParent;
					nRetVal = oHelp.LimitToSystemClassification;
				}
				else
				{
					nRetVal = 0;
				}

				return nRetVal;
			}
			set
			{
				nLimitToSystemClassification = value;
			}
		}

		public override string ParentStrId
		{
			get
			{
				string cStrId;

				if (Empty(oParent))
				{
					// A missing parent does not throw. It logs an error and returns the literal
					// "ERROR" as the id.
					global::Library.Functions.DebugOutput("ERROR: empty parent");
					cStrId = "ERROR";
				}
				else
				{
					cStrId = oParent.StrId;
				}

				return cStrId;
			}
		}

		public override string StrId
		{
			get
			{
				string cStrId;
				// The id joins a fixed prefix to the numeric id, e.g. an nID of 12 gives "tgbf12".
				// Factories take the number from oSerial.NextVal.
				cStrId = "tgbf" + AsString(nID);

				return cStrId;
			}
		}

		public override int TreeImageIndex
		{
			get
			{
				int nImageIndex;
				// Every group-by folder uses image index 1, whatever its level or kind.
				nImageIndex = 1;

				return nImageIndex;
			}
		}
	}
}
