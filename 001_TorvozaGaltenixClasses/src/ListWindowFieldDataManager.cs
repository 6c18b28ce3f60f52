/*
 * Loads one query's field rows into a list of records and a hash table keyed by item id and field
 * numbers, then answers value lookups for an item and a field id. Build walks the query and asks
 * Create to turn each row into a DynamicFieldData. It stores that record at the next array slot
 * and records the slot's 1-based position in the hash under the row's key. Get, GetUsingId and
 * HasValue rebuild the same key and read that position back, so Build has to run before any
 * lookup.
 */
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    public class ListWindowFieldDataManager
    {
        /// <summary>
        /// Maps the symbol of each "itemid:fieldid" key to the 1-based position of its record in
        /// aData.
        /// </summary>
        protected global::HashTable oHash;
        /// <summary>
        /// Records in query row order. Slot n-1 holds the record whose hash value is n.
        /// </summary>
        protected Vulcan.__Array aData;
        protected Project oProject;
        /// <summary>
        /// Name of the query column that Build reads for the item id part of each key. The
        /// constructor sets it to "".
        /// </summary>
        protected string cItemIdAttribute;

        /// <summary>
        /// Replaces the hash and the array with new ones, fills them from every remaining row of
        /// oQuery, and closes the query at the end.
        /// </summary>
        public virtual void Build(SQLQuery oQuery)
        {
            uint num = 0u;
            string str = "";
            // On an empty query nothing is rebuilt, so earlier contents stay as they were.
            if (VulcanRTFuncs.Functions.Empty(oQuery))
            {
                global::Library.Functions.DebugOutput(new Vulcan.__Usual[]
                {
                    "Empty query - not building manager"
                });
            }
            else
            {
                this.oHash = new global::HashTable();
                // Sizes the hash from the row count plus 10.
                this.oHash.Setup(checked((uint)oQuery.RowCount + 10u), 1u);
                this.aData = VulcanRTFuncs.Functions.ArrayCreate(checked((uint)oQuery.RowCount));
                // Positions start at 1 because the lookups treat a FindValue result of 0 as a
                // miss. Position 1 is therefore array slot 0.
                num = 1u;
                while (!oQuery.EOF)
                {
                    DynamicFieldData dynamicFieldData = this.Create(oQuery);
                    // The key is the item id, a colon, then the flag, group, element and field
                    // numbers joined with no separator. For example, item 7 with numbers 1, 2, 3
                    // and 4 gives "7:1234".
                    str = string.Concat(new object[]
					{
						VulcanRTFuncs.Functions.AsString(oQuery.FieldGetByName(this.cItemIdAttribute)),
						":",
						dynamicFieldData.FlagNo,
						dynamicFieldData.GroupNo,
						dynamicFieldData.GroupElementNo,
						dynamicFieldData.FieldNo
					});
                    this.oHash.AddKeyValuePair((uint)VulcanRTFuncs.Functions.String2Symbol(str), num);
                    // Stores the record at slot num-1 to match the position just written into the
                    // hash.
                    this.aData.__SetElement(new Vulcan.__Usual(dynamicFieldData), checked(unchecked((int)num) - 1));
                    oQuery.Skip(1);
                    num = checked(num + 1u);
                }
                // Closes the query only after every row has been consumed.
                oQuery.Close();
            }
        }

        /// <summary>
        /// Turns the query's current row into a record for Build. This base version only writes a
        /// debug message and returns null.
        /// </summary>
        public virtual DynamicFieldData Create(SQLQuery oIn)
        {
            global::Library.Functions.DebugOutput(new Vulcan.__Usual[]
			{
				"ERROR: must be overwritten"
			});
            DynamicFieldData result = null;
            return result;
        }

		/// <summary>
		/// Returns the stored Value for the item and field, or "" when the manager has not been
		/// built, the key is missing or the stored record is empty.
		/// </summary>
		public virtual Vulcan.__Usual Get(string cFieldId, DBItem oForItem)
		{
			Vulcan.__Usual result;
			if (!VulcanRTFuncs.Functions.Empty(this.oHash) && !VulcanRTFuncs.Functions.Empty(this.aData))
			{
				// cFieldId must already be the flag, group, element and field numbers joined with
				// no separator, as in Build. For example, item 12 with field id "1234" looks up
				// "12:1234".
				string str = VulcanRTFuncs.Functions.AsString(oForItem.ID) + ":" + cFieldId;
				uint num = this.oHash.FindValue((uint)VulcanRTFuncs.Functions.String2Symbol(str));
				if (num != 0u)
				{
					DynamicFieldData typeForParameter = (DynamicFieldData)Vulcan.__Usual.ToObject(this.aData.__GetElement(checked(unchecked((int)num) - 1)));
					if (!VulcanRTFuncs.Functions.Empty(typeForParameter))
					{
						result = typeForParameter.Value;
						return result;
					}
				}
				result = "";
			}
			else
			{
				result = "";
			}
			return result;
		}

		/// <summary>
		/// Same lookup as Get, but keyed by a plain numeric item id instead of a DBItem. It returns
		/// "" when the key is missing.
		/// </summary>
		public virtual Vulcan.__Usual GetUsingId(string cFieldId, int nId)
		{
			string str = VulcanRTFuncs.Functions.AsString(nId) + ":" + cFieldId;
			uint num = this.oHash.FindValue((uint)VulcanRTFuncs.Functions.String2Symbol(str));
			Vulcan.__Usual result;
			if (num != 0u)
			{
				DynamicFieldData typeForParameter = (DynamicFieldData)Vulcan.__Usual.ToObject(this.aData.__GetElement(checked(unchecked((int)num) - 1)));
				result = typeForParameter.Value;
			}
			else
			{
				result = "";
			}
			return result;
		}

		/// <summary>
		/// True exactly when Build stored a record under this item and field key. It does not check
		/// whether that record or its Value is empty.
		/// </summary>
		public virtual bool HasValue(string cFieldId, DBItem oForItem)
		{
			string str = VulcanRTFuncs.Functions.AsString(oForItem.ID) + ":" + cFieldId;
			uint num = this.oHash.FindValue((uint)VulcanRTFuncs.Functions.String2Symbol(str));
			bool result;
			if (num != 0u)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// The optional first argument is the project. A missing argument or a null list leaves it
		/// as NIL before the cast.
		/// </summary>
		[global::Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
		public ListWindowFieldDataManager(params Vulcan.__Usual[] _arg_list)
		{
			Vulcan.__Usual oProject;
			
			// Get the incoming parameters, checking for missing parameters
			if ( _arg_list != null )
			{
				oProject = _arg_list.Length >= 1 ? _arg_list[0] : Vulcan.__Usual.NIL;
			}
			else
			{
				oProject = Vulcan.__Usual.NIL;
			}
			
			// Subclasses must set the item id column before calling Build, since the key is read
			// from it.
			this.cItemIdAttribute = "";
            this.oProject = (Project)Vulcan.__Usual.ToObject(oProject);
		}
	}
}
