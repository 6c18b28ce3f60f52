/*
 * Keeps the dynamic field data of one item, loaded from the database and grouped by flag number,
 * and saves it back. Each subclass supplies its SQL through Get, which calls _Get. _Get loads once
 * through _LoadFromQuery, which clears the cache and calls the subclass Create for each row;
 * Create hands each new object to _Append, which groups it. The grouped array and the loaded flag
 * are shared by every method, and setting Item resets both so the next Get reloads. Saving runs
 * either object by object through Save or as one batched statement through SaveOptimized.
 */
using System;
using Torvoza.Galtenix.Library;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes {
	public abstract class FieldDataManager {
		protected DBItem        oItem;
		protected Project	    oProject;
		/// <summary>
		/// Each element is a two-item array: a flag number, then the array of DynamicFieldData
		/// objects for that flag. Flags are kept in the order they were first appended.
		/// </summary>
		private Vulcan.__Array	aDynamicFieldData;
		/// <summary>
		/// Set only after a load query succeeds; an empty or failed query leaves it false, so the
		/// next Get tries to load again.
		/// </summary>
		protected bool			lDataLoaded;


		public abstract DynamicFieldData Create(SQLQuery oQuery);
		public abstract DynamicFieldData Create(FieldCache oFieldCache);
		public abstract Vulcan.__Array Get(string cFlagNo);


		/// <summary>
		/// Files oFD under its flag number, adding a new flag entry at the end when none matches,
		/// and returns the same object so Create can pass it on.
		/// </summary>
		public virtual DynamicFieldData _Append(DynamicFieldData oFD) {

			uint n, nLenDynamicData;
			
			// is derived type wordt voor alle descendents gecheckt
			if (IsInstanceOfUsual(new Vulcan.__Usual((object)oFD), "DYNAMICDERIVEDFIELDDATA")) {

				DynamicDerivedFieldData oDerivedData = (DynamicDerivedFieldData)oFD;
				// Derived data that is new or marked RED counts as overwritten from the start, so
				// GetAllDerivedData includes it even when its value equals the standard value.
				if (oDerivedData.IsDerived && ((oDerivedData.MarkType == MarkType.RED) || oDerivedData.IsNew)) {
					oDerivedData.Overwritten = true;
				}
			}

			nLenDynamicData = ALen(aDynamicFieldData);
			for (n = 1; n <= nLenDynamicData; n++) {
				// The object goes only into the first entry with a matching flag, so each flag
				// keeps a single entry.
				if (aDynamicFieldData.__GetElement(new int[] { (int)n - 1, 0 }) == (Vulcan.__Usual)oFD.FlagNo) {
					// append to internal array
					AAdd((Vulcan.__Array)aDynamicFieldData.__GetElement(new int[] { (int)n - 1, 1 }), (object)oFD);

					return oFD;
				}
			}

			AAdd(aDynamicFieldData, (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oFD.FlagNo, (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { new Vulcan.__Usual((object)oFD) }) }));

			return oFD;
		}

		public virtual void _LoadFromQuery(string cQuery, Vulcan.__Array aParams) {

			SQLQuery oQuery;
			// The cache is emptied before any check, so even an empty or failing query leaves no
			// old data behind.
			ClearDynamicFieldData();

			if (Empty(cQuery)) return;

			oQuery = new SQLQuery(oProject.Connection, cQuery, aParams, false);
			if (!oQuery.Success) { 
				((cSQLSelect)oQuery).Close();
				return;
			}

			// Each row becomes one object through the subclass Create, which files it via _Append.
			while (!((cSQLSelect)oQuery).EOF) { 
				Create(oQuery);

				((cSQLSelect)oQuery).Skip(1);
			}
			((cSQLSelect)oQuery).Close();

			lDataLoaded = true;
		}

		/// <summary>
		/// Returns the object group for cFlagNo, loading first if needed; an unknown flag gives a
		/// new empty array rather than null. The query and parameters are used only for that first
		/// load.
		/// </summary>
		public virtual Vulcan.__Array _Get(string cFlagNo, string cQuery, Vulcan.__Array aParams) {
			uint n, nLen;

			if (!lDataLoaded) { 
				_LoadFromQuery(cQuery, aParams);
			}

			nLen = ALen(aDynamicFieldData);
			for (n = 1; n <= nLen; n++) { 
				if (aDynamicFieldData.__GetElement(new int[] { (int)n - 1, 0 }) == (Vulcan.__Usual)cFlagNo) {
					return (Vulcan.__Array)aDynamicFieldData.__GetElement(new int[] { (int)n - 1, 1 });
				}
			} 
			
			return new Vulcan.__Array(new Vulcan.__Usual[0]);
		}

		protected virtual void ClearDynamicFieldData() { 
			aDynamicFieldData = new Vulcan.__Array(new Vulcan.__Usual[0]);
		}

		
		/// <summary>
		/// True only when the flag of oGEC's group holds an object with the same group number and
		/// group element number; a null or empty oGEC, or an unknown flag, gives false.
		/// </summary>
		public virtual bool ContainsDataOfGroupElement(GroupElementCache oGEC) {
			uint n, m, nLenN, nLenM;
			string cFlagNo = "";
			if (Empty((object)oGEC)) { 
				return false;
			}

			// Get is called with an empty flag number only to trigger the load; its result is not
			// used.
			if (!lDataLoaded) Get("");

			cFlagNo = oGEC.Group.Flag.FlagNo;

			nLenN = ALen(aDynamicFieldData);

			for (n = 1; n <= nLenN; n++ ) {
				if (aDynamicFieldData.__GetElement(new int[] { (int)n - 1, 0 }) == (Vulcan.__Usual)cFlagNo) {
					Vulcan.__Array aGroupValues = (Vulcan.__Array)aDynamicFieldData.__GetElement(new int[] { (int)n - 1, 1 });
					
					nLenM = ALen(aGroupValues);
					for (m = 1; m <= nLenM; m++) { 
						DynamicFieldData oFieldData;
						oFieldData = (DynamicFieldData)Vulcan.__Usual.ToObject(aGroupValues.__GetElement((int)m - 1));
						if (oFieldData.GroupNo == oGEC.Group.GroupNo && oFieldData.GroupElementNo == oGEC.GroupElementNo) { 
							// found
							return true;
						}
					}

					// not found
					return false;
				}
			}

			return false;
		}

		/// <summary>
		/// Works only on what is already cached and never triggers a load.
		/// </summary>
		public virtual void ReInitializeSettings(DBItem oItem) {
			// call DynamicFieldData InitializeSettings with oItem
			// Used when an item in an array of Items with DynamicFieldData needs to be replaced by a new Item 
			uint n, nLength1;

			nLength1 = ALen(aDynamicFieldData);
			for (n = 1; n <= nLength1; n++) {
				uint nLength2;
				Vulcan.__Array aArray = (Vulcan.__Array)aDynamicFieldData.__GetElement(new int[] { (int)n - 1, 1 });

				nLength2 = ALen(aArray);
				for(uint nSub = 1; nSub <= nLength2; nSub++) {
					DynamicFieldData oData = (DynamicFieldData)Vulcan.__Usual.ToObject(aArray.__GetElement((int)nSub - 1));
					oData.InitializeSettings(oItem);
				}
			}
		}


		/// <summary>
		/// Removes from the cached group of oGEC's flag every object with the same group number and
		/// group element number. The flag entry stays even if it becomes empty, the database is not
		/// touched and no load is triggered.
		/// </summary>
		public virtual void RemoveGroupElement(GroupElementCache oGEC) {
			string cFlagNo = "";
			cFlagNo = oGEC.Group.Flag.FlagNo;

			uint n, nLen;

			nLen = ALen(aDynamicFieldData);
			for (n = 1; n <= nLen; n++ ) {
				if (aDynamicFieldData.__GetElement(new int[] { (int)n - 1, 0 }) == (Vulcan.__Usual)cFlagNo) { 
					Vulcan.__Array aArray;
					uint nLenArray;
					aArray = (Vulcan.__Array)aDynamicFieldData.__GetElement(new int[] { (int)n - 1, 1 });
					nLenArray = ALen(aArray);
					for (uint o = 1; o <= nLenArray; o++) {
						DynamicFieldData oFieldData = (DynamicFieldData)Vulcan.__Usual.ToObject(aArray.__GetElement((int)o - 1));
						if (oFieldData.GroupNo == oGEC.Group.GroupNo && oFieldData.GroupElementNo == oGEC.GroupElementNo) { 
							// ADel shifts later elements down and ASize drops the freed last slot;
							// stepping o back makes the loop test the element that moved into
							// position o. If A and B both match, A is removed at o = 1, o drops to
							// 0, and the loop increment brings it back to 1, where B now sits.
							ADel(aArray, o);
							ASize(aArray, --nLenArray);
							o--;
						}
					}
				}
			
			}
		}

		public virtual bool DataLoaded { get { return lDataLoaded; } }

		public virtual object[] GetAsArray(string cFlagNo) {
			return global::Library.Functions.ToDotNetArray(Get(cFlagNo));
		}

		/// <summary>
		/// Looks within the group of cFlagNo for the object matching all four numbers. AScan
		/// returns a 1-based position, or 0 when nothing matches, and 0 gives null.
		/// </summary>
		public virtual DynamicFieldData Get(string cFlagNo, string cGroupNo, string cElementNo, string cField) {

			Vulcan.__Array aResult = Get(cFlagNo);
			int nIndex = (int)AScan(new Vulcan.__Usual[] { (Vulcan.__Usual)aResult, (Vulcan.__Usual)(Vulcan.Codeblock)new FieldMatchBlock(cFlagNo, cGroupNo, cElementNo, cField) });
			if (nIndex > 0) { 
				return (DynamicFieldData)Vulcan.__Usual.ToObject(aResult.__GetElement(nIndex - 1));
			}
			else {
				return null;
			}
		}

		/// <summary>
		/// Concatenates the object arrays of all flags, in cache order, into one new flat array,
		/// loading first if needed; Get is called with NA only to trigger that load.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual Vulcan.__Array GetAllData(params Vulcan.__Usual[] a) {
			Vulcan.__Array aResult = new Vulcan.__Array(new Vulcan.__Usual[0]);
			if (!lDataLoaded) {
                Get("NA");
            }
			for (int i = 1; i <= ALen(aDynamicFieldData); i++)
				global::Library.Functions.AAppend(aResult, (Vulcan.__Array)aDynamicFieldData.__GetElement(new int[] { i - 1, 1 }));
			return aResult;
		}

		/// <summary>
		/// From all data, keeps the derived objects whose value differs inexactly from their
		/// standard value or that are flagged overwritten; objects not of the derived type are
		/// skipped.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual Vulcan.__Array GetAllDerivedData(params Vulcan.__Usual[] a) {
			Vulcan.__Array aResult = new Vulcan.__Array(new Vulcan.__Usual[0]);
			Vulcan.__Array aData = GetAllData(new Vulcan.__Usual[0]);
			for (int i = 1; i <= ALen(aData); i++) {
				DynamicFieldData oData = (DynamicFieldData)Vulcan.__Usual.ToObject(aData.__GetElement(i - 1));
                if (IsInstanceOfUsual(new Vulcan.__Usual((object)oData), "DYNAMICDERIVEDFIELDDATA")) {
					DynamicDerivedFieldData o = (DynamicDerivedFieldData) oData;
					if (o.IsDerived && (Vulcan.__Usual.__InexactNotEquals(o.StdValue, o.Value) || o.Overwritten)) AAdd(aResult, (object)oData);
				}
			}
			return aResult;
		}

		public FieldDataManager(Project oProject) {
			aDynamicFieldData = new Vulcan.__Array(new Vulcan.__Usual[0]);
			lDataLoaded = false;
			this.oProject = oProject;
		}

		/// <summary>
		/// Setting an item discards the cache and marks it unloaded, even when the same item is set
		/// again, so the next Get reads the data of the new item.
		/// </summary>
		public virtual DBItem Item {
			get {
				return oItem;
			}
			set {
				aDynamicFieldData = new Vulcan.__Array(new Vulcan.__Usual[0]);
				lDataLoaded = false;
				oItem = value;
			}
		}

	
		public virtual DynamicFieldData GetField(FieldCache oFieldCache) {
			return Get(oFieldCache.FlagNo, oFieldCache.GroupNo, oFieldCache.GroupElementNo, oFieldCache.FieldNo);
		}

		/// <summary>
		/// True as soon as one object of cFlagNo has a mark type equal to any element of
		/// aMarkTypes; an empty list or an unknown flag gives false. Get loads the data first if
		/// needed.
		/// </summary>
		public virtual bool HasAnyWithMarkType(string cFlagNo, Vulcan.__Array aMarkTypes) {
			Vulcan.__Array aFieldValues;
			uint nI;
			uint nLenFieldValues;
			uint nLenMarkTypes = ALen(aMarkTypes);
			aFieldValues = Get(cFlagNo);
			nLenFieldValues = ALen(aFieldValues);

			for(nI = 1; nI <= nLenFieldValues; nI++) {
				DynamicFieldData oData = (DynamicFieldData)Vulcan.__Usual.ToObject(aFieldValues.__GetElement((int)nI - 1));
				
				for(uint nK = 1; nK <= nLenMarkTypes; nK++) {
					if (new Vulcan.__Usual(oData.MarkType) == aMarkTypes.__GetElement((int)nK - 1)) {
						return true;
					}
				}
			}

			return false;
		}
		
		public virtual bool Save() {
			return Save(string.Empty);
		}

		/// <summary>
		/// An empty cFlagNo saves every flag; otherwise only the matching flag is saved. Because
		/// lRet &amp;&amp; oData.Save() short-circuits, once one save returns false the remaining
		/// objects are not saved and false is returned.
		/// </summary>
		public virtual bool Save(string cFlagNo) {

			bool lRet = true;
			uint n, nLenDynFieldData, nLenFieldData;
			// An empty cache means nothing to save, which counts as success.
			if (Empty((Vulcan.__Usual)aDynamicFieldData)) return true;

			nLenDynFieldData = ALen(aDynamicFieldData);
			for (n = 1; n <= nLenDynFieldData; n++) {

				if (Empty(cFlagNo) || aDynamicFieldData.__GetElement(new int[] { (int)n - 1, 0 }) == (Vulcan.__Usual)cFlagNo) { 
					Vulcan.__Array aFieldData;
					aFieldData = (Vulcan.__Array)aDynamicFieldData.__GetElement(new int[] { (int)n - 1, 1 });

					nLenFieldData = ALen(aFieldData);
					for (uint nD = 1; nD <= nLenFieldData; nD++) { 
						DynamicFieldData oData = (DynamicFieldData)Vulcan.__Usual.ToObject(aFieldData.__GetElement((int)nD - 1));

						// Return true or false if the Data is saved properly
						lRet = lRet && oData.Save();
					}
				}
			}
			
			return lRet;
		}

        /// <summary>
        /// Builds one statement from the save queries of every cached object that is changed, new
        /// or deleted, across all given managers, joined with semicolons. Parameters and
        /// null-replacement flags are appended in the same order as the queries, so the positional
        /// placeholders line up. Nothing is loaded first, so only objects already cached are
        /// considered.
        /// </summary>
        public static SaveResult SaveOptimized(IEnumerable<FieldDataManager> oManagers, Project oProject)
        {
			StringBuilder builder = new StringBuilder();
			Vulcan.__Array parameters = new Vulcan.__Array(new Vulcan.__Usual[0]);
			Vulcan.__Array nullArray = new Vulcan.__Array(new Vulcan.__Usual[0]);
			uint n;
			QueryInfo saveInfo;
            List<Tuple<DynamicFieldData, QueryInfo>> allSaveInfo = new List<Tuple<DynamicFieldData, QueryInfo>>();
			// True here means nothing was collected: it is set false on the first object that
			// needs saving, and if it is still true the method returns NO_CHANGES without running
			// a query.
			bool hasChanges = true;
            
			foreach (FieldDataManager current in oManagers) {
				uint nLenManagerData = ALen(current.aDynamicFieldData);
				for(n = 1; n <= nLenManagerData; n++) {
					Vulcan.__Array aFieldData = (Vulcan.__Array)current.aDynamicFieldData.__GetElement(new int[] { (int)n - 1, 1 });
					uint nLenFieldData = ALen(aFieldData);
					for(uint k = 1; k <= nLenFieldData; k++) {
						DynamicFieldData fieldData = (DynamicFieldData)Vulcan.__Usual.ToObject(aFieldData.__GetElement((int)k - 1));
						
						if (fieldData.HasChanged || fieldData.IsNew || fieldData.IsDeleted) {
							saveInfo = fieldData.GetSaveQueryInfo();
							builder.Append(saveInfo.Query);
							builder.Append("; ");
                            global::Library.Functions.AAppend(parameters, saveInfo.Params);
                            global::Library.Functions.AAppend(nullArray, saveInfo.ReplaceEmptyWithNull);
							allSaveInfo.Add(new Tuple<DynamicFieldData, QueryInfo>(fieldData, saveInfo));
							hasChanges = false;
						}
					}
				}
			}

			if (hasChanges) {
				return SaveResult.NO_CHANGES;
			}

			SQLQuery saveQuery = new SQLQuery(oProject.Connection, builder.ToString(), parameters, (Vulcan.__Usual)nullArray);
			// On failure no object is told of success.
			if (!saveQuery.Success) {
				((cSQLSelect)saveQuery).Close();
				return SaveResult.SAVE_FAILURE;
			}

			((cSQLSelect)saveQuery).Close();

			// Each collected object receives its own QueryInfo, and only after the whole statement
			// has succeeded.
			foreach(Tuple<DynamicFieldData, QueryInfo> info in allSaveInfo) {
				info.Item1.OnSaveSuccess(info.Item2);
			}

			return SaveResult.SAVE_SUCCESS;
		}

		/// <summary>
		/// Batches only this manager's cached data, using its own project.
		/// </summary>
		public SaveResult SaveOptimized() {
			return SaveOptimized(new List<FieldDataManager>() { this }, oProject);
		}

		/// <summary>
		/// Uses the same changed, new or deleted test as SaveOptimized, so false here means
		/// SaveOptimized on this manager alone returns NO_CHANGES.
		/// </summary>
		public virtual bool HasAnyFieldDataChanged() {
			uint n, nLenDynamicData, nLenFieldData;

			nLenDynamicData = ALen(aDynamicFieldData);
			for (n = 1; n <= nLenDynamicData; n++) {
				Vulcan.__Array aFieldData;

				aFieldData = (Vulcan.__Array)aDynamicFieldData.__GetElement(new int[] { (int)n - 1, 1 });
				
				nLenFieldData = ALen(aFieldData);
				for (uint nD = 1; nD <= nLenFieldData; nD++) { 
					DynamicFieldData oData = (DynamicFieldData)Vulcan.__Usual.ToObject(aFieldData.__GetElement((int)nD - 1));
					if (oData.HasChanged || oData.IsNew || oData.IsDeleted) { 
						return true;
					}
				}	
			}

			return false;
		}

		/// <summary>
		/// One-argument codeblock used by AScan: it reads FlagNo, GroupNo, GroupElementNo and
		/// FieldNo from the element by name, and yields true only when all four equal the stored
		/// values.
		/// </summary>
		private sealed class FieldMatchBlock : Vulcan.Codeblock {
			private readonly string cFlagNo;
			private readonly string cGroupNo;
			private readonly string cElementNo;
			private readonly string cField;

			internal FieldMatchBlock(string cFlagNo, string cGroupNo, string cElementNo, string cField) : base(1) {
				this.cFlagNo = cFlagNo;
				this.cGroupNo = cGroupNo;
				this.cElementNo = cElementNo;
				this.cField = cField;
			}

			public override Vulcan.__Usual Eval(params Vulcan.__Usual[] aArgs) {
				object oData = Vulcan.__Usual.ToObject(_BlockArg(aArgs, 0));
				return (Vulcan.__Usual)(IVarGet(oData, "FlagNo") == (Vulcan.__Usual)cFlagNo
					&& IVarGet(oData, "GroupNo") == (Vulcan.__Usual)cGroupNo
					&& IVarGet(oData, "GroupElementNo") == (Vulcan.__Usual)cElementNo
					&& IVarGet(oData, "FieldNo") == (Vulcan.__Usual)cField);
			}
		}
	}
}
