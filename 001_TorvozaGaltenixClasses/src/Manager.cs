/*
 * Abstract base for per-project managers: subclasses supply the export, search, import and
 * record-column attribute arrays, while the base class holds the shared Project and common
 * services. _BuildLevelTree runs a factory query and links the resulting level items into a
 * parent-child tree under a given top item. SavedSearches loads the saved searches of the type in
 * cReportSavedType and caches them until ResetSavedSearches clears the flag. Has, Skip and EndGet
 * step through and close oCurrentQuery, so it must be open before any of them is called.
 */
using System;
using System.Linq;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	public abstract class Manager
	{

		protected Project oProject;

		/// <summary>
		/// Query that Has and Skip walk and EndGet closes; it must already be open when they are
		/// called.
		/// </summary>
		protected SQLQuery oCurrentQuery;


		/// <summary>
		/// Type key used to filter report_saved rows; while it is empty, SavedSearches logs a
		/// warning and returns null.
		/// </summary>
		protected string cReportSavedType;

		/// <summary>
		/// Cache filled by SavedSearches; lSavedSearchesLoaded stays true after the first load,
		/// even one whose query failed, until ResetSavedSearches clears it.
		/// </summary>
		protected __Array aSavedSearches;
		protected bool lSavedSearchesLoaded;

		public abstract __Array ExportAttributes();

		public abstract __Array SearchAttribs();

		public abstract __Array ImportAttribs();

		public abstract __Array DbRecordColumns(__Array aDontIncludeSyms);

		public abstract __Array DbRecordColumnsVAR(__Array aDontIncludeSyms, __Array aDefaultOnSyms);


		/// <summary>
		/// Runs oFactory.Query with aQueryParams and creates one item per row, then attaches each
		/// item to its parent or to oTopLevel; it returns false only when the query fails, and then
		/// no item is attached.
		/// </summary>
		public virtual System.Boolean _BuildLevelTree(LevelItemFactory oFactory, __Array aQueryParams, global::Torvoza.Galtenix.Classes.LevelItem oTopLevel)
		{

			SQLQuery oSQLQuery;
			System.Int32 dwI;
			global::Torvoza.Galtenix.Classes.LevelItem oLevel;
			global::Torvoza.Galtenix.Classes.LevelItem oParentLevel;
			HashMap itemsMap;

			oSQLQuery = new SQLQuery(oProject.Connection, oFactory.Query, aQueryParams);

			if (!(oSQLQuery.Success)) {

				oSQLQuery.Close();
				return false;

			}


			// Compile array
			__Array itemsArray = new __Array();

			// Maps item ID to item so each parent lookup avoids scanning the array; the initial
			// capacity is twice the row count.
			itemsMap = new HashMap(oSQLQuery.RowCount * 2  );

			while (!(oSQLQuery.EOF)) {

				// Create reads the current row, so it has to run before Skip moves to the next
				// one.
				oLevel = (Torvoza.Galtenix.Classes.LevelItem)oFactory.Create(oSQLQuery, oProject);
				oSQLQuery.Skip(1);

				VulcanRTFuncs.Functions.AAdd(itemsArray, oLevel);
				itemsMap.Put((uint)oLevel.ID, oLevel);

			}

			// The query can be closed before linking because every item is already in itemsArray
			// and itemsMap, so a child whose row comes before its parent's row still finds its
			// parent.
			oSQLQuery.Close();




			// Build Tree
			for (var ii = 1u; ii <= itemsArray.Length; ii += 1u)
			{

				dwI = (int)ii;

				oLevel = (Torvoza.Galtenix.Classes.LevelItem)((LevelItem)__Usual.ToObject(itemsArray.__GetElement(unchecked((int)dwI)-1)));

				// An item with an empty ParentID, or with a ParentID that matches no row in this
				// result, goes under oTopLevel; for example, ParentID 7 with no row of ID 7 makes
				// the item top level.
				if ((VulcanRTFuncs.Functions.Empty(oLevel.ParentID) || itemsMap.ContainsKey((uint)oLevel.ParentID)==false)) {

					// Toppnivå
					oTopLevel.AppendChild(oLevel);

				}

				else {


					// Children are appended in the order of their rows, so sibling order follows
					// the query's ordering.
					oParentLevel = (Torvoza.Galtenix.Classes.LevelItem)((LevelItem)__Usual.ToObject(itemsMap.Get((uint)oLevel.ParentID)));
					oParentLevel.AppendChild(oLevel);

				}

			}
			return true;
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual SearchViewWindowResult GetAdvancedSearch(params __Usual[] uMissingParamName)
		{
			// Base version logs and returns null; subclasses that offer advanced search override
			// it.
			global::Library.Functions.DebugOutput("ERROR. Must be implemented by all sublcasses supporting this");
			return null;
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual System.String GetItemFuncNo(params __Usual[] args)
		{
			return "";
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual global::TreeItemDesc GetLevelValue(params __Usual[] uMissingParamName)
		{
			return null;
		}

		public virtual System.Boolean GetItems(System.String cQuery)
		{

			return false;
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual System.String GetItemId(params __Usual[] uMissingParamName)
		{
			return "";
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual System.String GetItemParentLevelId(params __Usual[] uMissingParamName)
		{
			return "";
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual System.String GetItemTextValue(params __Usual[] uMissingParamName)
		{
			return "";
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual System.String GetParentLevelId(params __Usual[] uMissingParamName)
		{
			return "";
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual global::TreeItemDesc GetItemValue(params __Usual[] uMissingParamName)
		{
			return null;
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual System.String GetLevelId(params __Usual[] uMissingParamName)
		{
			return "";
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual System.Boolean GetLevels(params __Usual[] uMissingParamName)
		{
			return false;
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual System.String GetLevelTextValue(params __Usual[] uMissingParamName)
		{
			return "";
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual System.Boolean Has(params __Usual[] args)
		{

			// True while oCurrentQuery still has a current row.
			return (oCurrentQuery.EOF == false) ? true : false;
		}

		public virtual void Skip(int nAmmount)
		{
			oCurrentQuery.Skip(nAmmount);

		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual void EndGet(params __Usual[] uMissingParamName)
		{
			oCurrentQuery.Close();
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual void ResetSavedSearches(params __Usual[] uMissingParamName)
		{
			// Clears only the flag, so the next read of SavedSearches queries the database again.
			lSavedSearchesLoaded = false;
		}
		public Manager(Project oProject)
		{
			cReportSavedType = "";

			lSavedSearchesLoaded = false;

			this.oProject = oProject;
		}

		public virtual void NotifyChange(__Symbol sNotification)
		{
			// Sends the NOTIFY message, carrying the given symbol, to the project's shell window.
			VulcanRTFuncs.Functions.Send(oProject.ShellWindow, new __Symbol("NOTIFY"), sNotification);
		}

		public virtual global::Torvoza.Galtenix.Classes.Project Project
		{
			get
			{
				return oProject;
			}
		}



		public virtual __Array SavedSearches
		{
			get
			{

				SQLQuery oResult;
				SearchViewWindowResult oTemp;

				// With no type there is nothing to filter on, so null is returned and nothing is
				// cached.
				if ( VulcanRTFuncs.Functions.Empty(cReportSavedType) )
				{
					global::Library.Functions.DebugOutput("WARNING unable to load saved reports. Set class variable cReportSavedType in manager in order to support this.");
					return null;

				}

				if (lSavedSearchesLoaded)
				{
					return aSavedSearches;
				}


				// The flag is set before the query runs, so a failed query leaves an empty cached
				// array that later reads return without retrying.
				lSavedSearchesLoaded = true;
				aSavedSearches = new __Array();

				// Selects rows of this type that are either shared (no username) or owned by the
				// current database user, sorted by name.
				oResult = new SQLQuery(oProject.Connection, "SELECT * from report_saved WHERE type = ? AND (username IS NULL OR username = current_user) ORDER BY name", new __Array(new __Usual[] { cReportSavedType }), false);

				if (oResult.Success)
				{
					while(! (oResult.EOF))
					{


						oTemp = new SearchViewWindowResult(global::Library.Functions.FromDBToInt(oResult.FieldGetByName("id")), oProject);
						// Rows whose Load returns false are left out, and the loop still moves on
						// to the next row.
						if (oTemp.Load(oResult))
						{
							// True
							VulcanRTFuncs.Functions.AAdd(aSavedSearches, oTemp);
						}

						oResult.Skip(1);

					}
				}
				// Closed whether or not the query succeeded.
				oResult.Close();

				return aSavedSearches;

			}
		}


		public virtual string SavedSearchType
		{
			get
			{
				return cReportSavedType;
			}

			set
			{
				cReportSavedType = value;
			}
		}
	}
}
