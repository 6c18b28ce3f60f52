/*
 * Loads per-project lookup lists for rooms from the database on first use and keeps them in
 * fields, so later reads run no query. The attribute, measurement and area-name lists are each
 * read once behind a flag, equipment list types stay cached until ClearEquipmentLists drops them,
 * and the zone tree is rebuilt unless the caller asks for the cached one. Room names live in one
 * sorted ObservableCollection, and a Hashtable maps each name to a sorted collection of its
 * descriptions. LoadRoomNameAndDescription fills both, the Add and Replace methods write to the
 * database first and then patch the same collections, and InvalidateRoomNamesAndDescriptions
 * empties them so the next read reloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.Internal;

using Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomPreferencesManager
	{
		protected Project			oProject;
		protected Vulcan.__Array	aRoomDescriptionAttributeNames;
		protected Vulcan.__Array 	aStandardRoomDescriptionAttributeNames;
		protected Vulcan.__Array 	aRoomSqmNames;
		protected Vulcan.__Array 	aRoomMeasurementTypes;
		protected List<EquipmentListType>	aEquipmentListTypes;
		/// <summary>
		/// Each flag turns true just before its query runs and is not reset anywhere here, so each
		/// list is queried once per manager; if that query fails, the getter returns null and later
		/// calls return the field as it stands.
		/// </summary>
		protected bool				lRoomDescriptionAttributeNamesRead;
		protected bool				lStandardRoomDescriptionAttributeNamesRead;
		protected bool				lRoomSqmNamesRead;
		protected bool				lRoomMeasurementTypesRead;
		protected bool				lZonesRead;
		protected ZoneTopItem		oZoneTopItem;

		/// <summary>
		/// Set only at the end of a successful LoadRoomNameAndDescription and cleared by
		/// ClearRoomNamesAndDescriptions; RoomNames, RoomNamesCollection and ReplaceRoomDescription
		/// load when it is false, while PossibleDescriptions, RoomNameExists,
		/// RoomNameDescriptionExists and GetRoomDescriptions read the collections as they are.
		/// </summary>
		private bool						lRoomNameAndDescriptionsLoaded = false;
		/// <summary>
		/// Created once and only ever cleared and refilled, never replaced, so a caller holding
		/// RoomNamesCollection keeps seeing the current names.
		/// </summary>
		private ObservableCollection<String>	oRoomNames;
		/// <summary>
		/// Keys are room names and values are ObservableCollection&lt;string&gt; lists of
		/// descriptions, which GetRoomDescriptions hands out live.
		/// </summary>
		private Hashtable					oRoomNameToDescriptionMap;
		/// <summary>
		/// Raised only by InvalidateRoomNamesAndDescriptions; changes to oRoomNames itself come
		/// through that collection's own CollectionChanged event.
		/// </summary>
		private NotifyCollectionChangedEventHandler	oRoomNamesChangedEventHandler;
		internal RoomPreferencesManager(Project oProject)
		{
			this.oProject = oProject; 
			this.lRoomDescriptionAttributeNamesRead = this.lRoomSqmNamesRead = 
				this.lRoomMeasurementTypesRead = this.lZonesRead = false;
			this.oRoomNames = new ObservableCollection<string>();
			this.oRoomNameToDescriptionMap = new Hashtable();
		}
		/// <summary>
		/// Setting the list to null makes the next EquipmentListTypes read query the database
		/// again.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void ClearEquipmentLists(params __Usual[] a)
		{
			this.aEquipmentListTypes = null; 
		}
		public virtual Vulcan.__Array StandardRoomDescriptionAttributeNames
		{
			get
			{ 
				Vulcan.__Array aReturn; 

				if (!this.lStandardRoomDescriptionAttributeNamesRead )
				{
					this.lStandardRoomDescriptionAttributeNamesRead = true;

					SQLQuery oSQLQuery = new SQLQuery(this.oProject.Connection,
						"SELECT * FROM standard_room_description_field ORDER BY position,name",
						new Vulcan.__Array(), false);
					if ( !oSQLQuery.Success ) 
					{ 
						oSQLQuery.Close(); 
						return null; 
					}
					// Each element is a two-item array: a GroupElementCache whose single
					// FieldCache carries the row's read_only flag and type C, followed by the
					// row's id.
					this.aStandardRoomDescriptionAttributeNames = new Vulcan.__Array(new __Usual[0]);
					while (!oSQLQuery.EOF)
					{
						GroupElementCache oGroupElement = new GroupElementCache(new __Usual[0]);
						oGroupElement.Label = Functions.FromDBToString(oSQLQuery.FieldGetByName("name"));
						FieldCache oField = new FieldCache (oGroupElement);
						oField.ReadOnly = Functions.FromDBToLogic(oSQLQuery.FieldGetByName("read_only"));
						oField.OwnerAlignment = Convert.ToUInt32(1152);
						oField.Type = "C";

						oGroupElement.aFields = new Vulcan.__Array(new __Usual[] { new __Usual(oField) });
						VulcanRTFuncs.Functions.AAdd(this.aStandardRoomDescriptionAttributeNames, new Vulcan.__Array( new __Usual[] {new __Usual(oGroupElement), oSQLQuery.FieldGetByName("id")} ));
						oSQLQuery.Skip(1);
					}
					oSQLQuery.Close();
				}
				aReturn = this.aStandardRoomDescriptionAttributeNames; 
				return aReturn;
			}
		}
		public virtual List<EquipmentListType> EquipmentListTypes
		{
			get
			{ 
				List<EquipmentListType> aReturn;
				// Null means not yet loaded; a failed query still leaves an empty list here, so no
				// retry happens until ClearEquipmentLists.
				if( this.aEquipmentListTypes == null ) 
				{ 
					this.aEquipmentListTypes = new List<EquipmentListType>(); 
					// The subquery gathers every responsibility mapped to a type into one array
					// column named responsibilities.
					SQLQuery oSQLQuery = new SQLQuery( this.oProject.Connection, "SELECT *, array(SELECT responsibility FROM equipment_list_type_responsibility_map WHERE equipment_list_type_id=id) as responsibilities FROM equipment_list_type ORDER BY position, name", new Vulcan.__Array(), false);
					if ( !oSQLQuery.Success ) 
					{ 
						oSQLQuery.Close(); 
						aReturn = this.aEquipmentListTypes; 
						return aReturn;
					}
					while( !oSQLQuery.EOF ) 
					{
						EquipmentListType oType = new EquipmentListType(oSQLQuery.FieldGetIntByName("id"), oSQLQuery.FieldGetStringByName("name"), oSQLQuery.FieldGetIntByName("position"));

						__Array oResponsibilities = Functions.StringArray2VoArray((string[]) __Usual.ToObject(oSQLQuery.FieldGetByName("responsibilities")));

						// ALen counts from 1 while __GetElement indexes from 0, hence i - 1.
						int iCount = (int) VulcanRTFuncs.Functions.ALen(oResponsibilities);
						for (int i = 1; i <= iCount; i++)
						{
							oType.Responsibilities.Add ((string)oResponsibilities.__GetElement(i - 1));
						}

						// Only types the current user may edit are kept, so EquipmentListTypeByID
						// and EquipmentListTypeByName cannot find the others either.
						if (oProject.User.HasResponsibilityForList(oType, User.EquipmentListCommandType.EDIT))
						{
							this.aEquipmentListTypes.Add(oType); 
						}

						oSQLQuery.Skip( 1 ); 
					} 
					oSQLQuery.Close(); 
				}
				aReturn = this.aEquipmentListTypes; 
				return aReturn;
			}
		}
		/// <summary>The equipment list type with the id among EquipmentListTypes, or null.</summary>
		public virtual EquipmentListType EquipmentListTypeByID(int nId)
		{
			return this.EquipmentListTypes.Find(oType => oType.Id == nId);
		}
		/// <summary>The equipment list type named cName (case ignored) among EquipmentListTypes, or null.</summary>
		public virtual EquipmentListType EquipmentListTypeByName(string cName)
		{
			return this.EquipmentListTypes.Find(oType => string.Equals(oType.Name, cName, System.StringComparison.CurrentCultureIgnoreCase));
		}
		public virtual Vulcan.__Array RoomDescriptionAttributeNames
		{
			get
			{ 
				Vulcan.__Array aReturn; 
				if( !this.lRoomDescriptionAttributeNamesRead ) 
				{ 
					this.lRoomDescriptionAttributeNamesRead = true;
					SQLQuery oSQLQuery = new SQLQuery( this.oProject.Connection, "SELECT * FROM room_description_field ORDER BY position,name", new Vulcan.__Array(), false);
					if ( !oSQLQuery.Success ) 
					{ 
						oSQLQuery.Close(); 
						return null; 
					}
					// Each element is {name, read_only, id}, while RoomMeasurementTypes uses
					// {name, id, read_only}, so the index positions differ between the two lists.
					this.aRoomDescriptionAttributeNames = new Vulcan.__Array(new __Usual[0]);
					while( !oSQLQuery.EOF ) 
					{
						VulcanRTFuncs.Functions.AAdd(this.aRoomDescriptionAttributeNames, new Vulcan.__Array( new __Usual[] {Functions.FromDBToString( oSQLQuery.FieldGetByName("name") ), Functions.FromDBToLogic( oSQLQuery.FieldGetByName("read_only") ), oSQLQuery.FieldGetByName("id") } ));
						oSQLQuery.Skip( 1 );
					}
					oSQLQuery.Close();
				}
				aReturn = this.aRoomDescriptionAttributeNames; 
				return aReturn;
			}
		}
		public virtual Vulcan.__Array RoomMeasurementTypes
		{
			get
			{ 
				Vulcan.__Array aReturn; 
				if( !this.lRoomMeasurementTypesRead ) 
				{ 
					this.lRoomMeasurementTypesRead = true;
					SQLQuery oSQLQuery = new SQLQuery( this.oProject.Connection, "SELECT id, name, read_only FROM room_measurement_type ORDER BY position, name", new Vulcan.__Array(), false);
					if ( !oSQLQuery.Success ) 
					{ 
						oSQLQuery.Close(); 
						Functions.DebugOutput("Error getting room measurement types");
						return null; 
					}
					this.aRoomMeasurementTypes = new Vulcan.__Array(new __Usual[0]);
					while( !oSQLQuery.EOF ) 
					{
						VulcanRTFuncs.Functions.AAdd(this.aRoomMeasurementTypes, new Vulcan.__Array( new __Usual[] {oSQLQuery.FieldGetByName("name"), oSQLQuery.FieldGetByName("id"), oSQLQuery.FieldGetByName("read_only") } ));
						oSQLQuery.Skip( 1 );
					}
					oSQLQuery.Close();
				}
				aReturn = this.aRoomMeasurementTypes; 
				return aReturn;
			}
		}
		public virtual Vulcan.__Array PossibleDescriptions(String cRoomName)
		{
			// Does not load the room data, so it returns null for an unknown or not yet loaded
			// room and an empty array for a room with no descriptions; the result is a copy, so
			// changing it leaves the cache alone.
			if (this.oRoomNameToDescriptionMap.ContainsKey(cRoomName))
			{
				ObservableCollection<String> aDescriptions = ((ObservableCollection<String>)this.oRoomNameToDescriptionMap[cRoomName]);

				__Array aReturn = new __Array(new __Usual[0]);
				if (aDescriptions.Count > 0)
				{
					for (int i = 0; i <= aDescriptions.Count -1; i++)
					{
						VulcanRTFuncs.Functions.AAdd(aReturn, aDescriptions[i]);
					}
				}
				return aReturn;
			}
			else
			{
				return null;
			}
		}

		public virtual Vulcan.__Array RoomNames
		{
			get
			{
				// A new array is built on each call, so callers get a snapshot rather than the
				// live collection.
				__Array aReturn = new __Array(new __Usual[0]);

				if (!this.lRoomNameAndDescriptionsLoaded)
				{
					LoadRoomNameAndDescription();
				}
				for (int i = 0; i <= this.oRoomNames.Count - 1; i++)
				{
					aReturn.Add(this.oRoomNames[i]);
				}
				return aReturn;
			}
		}
		[ClipperCallingConvention(new string[] { })]
		private void ClearRoomNamesAndDescriptions(params __Usual[] a)
		{
			this.lRoomNameAndDescriptionsLoaded = false;
			// Clear keeps the same collection instances, so bound views see a reset instead of
			// losing their source.
			this.oRoomNames.Clear();
			this.oRoomNameToDescriptionMap.Clear(); 
		}
		public virtual ObservableCollection<String> RoomNamesCollection
		{
			get
			{
				if (!this.lRoomNameAndDescriptionsLoaded)
				{
					LoadRoomNameAndDescription();
				}
				return this.oRoomNames;
			}
		}
		public virtual Vulcan.__Array RoomSqmAttributeNames
		{
			get
			{ 
				Vulcan.__Array aReturn; 
				if( !this.lRoomSqmNamesRead ) 
				{ 
					this.lRoomSqmNamesRead = true;
					SQLQuery oSQLQuery = new SQLQuery( this.oProject.Connection, "SELECT * FROM sqm_name", new Vulcan.__Array(), false);
					if ( !oSQLQuery.Success ) 
					{ 
						oSQLQuery.Close(); 
						return null; 
					}
					this.aRoomSqmNames = new Vulcan.__Array(new __Usual[0]);
					while( !oSQLQuery.EOF ) 
					{
						VulcanRTFuncs.Functions.AAdd(this.aRoomSqmNames, new Vulcan.__Array( new __Usual[] {oSQLQuery.FieldGetByName("id"), oSQLQuery.FieldGetByName("name")} ));
						oSQLQuery.Skip( 1 );
					}
					oSQLQuery.Close();
				}
				aReturn = this.aRoomSqmNames; 
				return aReturn;
			}
		}
		/// <summary>
		/// Together with remove_CollectionChanged, this stores subscribers for the Reset notice
		/// sent by InvalidateRoomNamesAndDescriptions.
		/// </summary>
		public virtual void add_CollectionChanged(NotifyCollectionChangedEventHandler o)
		{
			this.oRoomNamesChangedEventHandler += o;
		}
		public virtual void AddRoomDescription(string cRoomName, string cDescription)
		{
			// Write the new description to the database
			SQLQuery oSQLQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO room_name_description (name, description) VALUES (?,?)",
				new Vulcan.__Array( new __Usual[] {cRoomName, cDescription}), false );

			// On a failed insert nothing in memory changes and the caller gets no signal.
			if ( !oSQLQuery.Success )
			{
				oSQLQuery.Close();
				return;
			}
			oSQLQuery.Close(); 

			// Add the new description to the internal structure
			ObservableCollection<String> aDescriptions;
			// A missing key gets a new collection here, but the room name is not added to
			// oRoomNames.
			if (this.oRoomNameToDescriptionMap.ContainsKey(cRoomName))
			{
				aDescriptions = (ObservableCollection<string>)this.oRoomNameToDescriptionMap[cRoomName];
			}
			else
			{
				aDescriptions = new ObservableCollection<string>();
				this.oRoomNameToDescriptionMap.Add(cRoomName, aDescriptions);
			}
			// Inserts before the first entry that sorts after the new one, or at the end when none
			// does. Example: with Bath and Office, Bath is not greater than Kitchen but Office is,
			// so iStartPos becomes 1 and the list reads Bath, Kitchen, Office.
			int iStartPos = 0;
			int iPos = 0;
			if(aDescriptions.Count>0)
				{
				iStartPos = -1;
				for (iPos = 0; iPos <= aDescriptions.Count -1; iPos++)
				{
					if(aDescriptions[iPos].CompareTo(cDescription) > 0)
						{
						iStartPos = iPos;
						break;
					}
				}
				if (iStartPos == -1)
				{
					iStartPos = aDescriptions.Count;
				}
			}
			aDescriptions.Insert(iStartPos, cDescription);
		}
		public virtual void AddRoomName(String cRoomName)
		{
			// Write the new room name to the database
			SQLQuery oSQLQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO room_name VALUES (?)",
				new Vulcan.__Array( new __Usual[] {cRoomName}), false );
			if ( !oSQLQuery.Success )
			{
				oSQLQuery.Close();
				return;
			}
			oSQLQuery.Close(); 
			// Add the new room name to the internal structure
			int iStartPos = 0;
			int iPos = 0;
			if(this.oRoomNames.Count > 0)
				{
				iStartPos = -1;
				for (iPos = 0; iPos <= this.oRoomNames.Count -1; iPos++)
				{
					if(this.oRoomNames[iPos].CompareTo(cRoomName) > 0)
						{
						iStartPos = iPos;
						break;
					}
				}
				if (iStartPos == -1)
				{
					iStartPos = this.oRoomNames.Count;
				}
			}
			this.oRoomNames.Insert(iStartPos, cRoomName);
			// Hashtable.Add throws when the name is already a key, so the name must be new to the
			// map.
			this.oRoomNameToDescriptionMap.Add(cRoomName, new ObservableCollection<string>());
		}

		public virtual Boolean RoomNameExists(string cRoomName)
		{
			// Exact, case-sensitive match against whatever is loaded, with no load triggered;
			// RoomNameDescriptionExists by contrast ignores case for descriptions.
			Boolean lReturn = this.oRoomNames.IndexOf(cRoomName) > -1;
			return lReturn;
		}
		public virtual ZoneTopItem GetZoneTopItem(Boolean lUseCachedVersionIfPossible)
		{
			// With false, or before any read, ZoneTopItemFactory rebuilds the whole zone tree and
			// it replaces the cached one.
			if (lUseCachedVersionIfPossible && this.lZonesRead)
			{
				return this.oZoneTopItem;
			}
			else
			{
				this.oZoneTopItem = (ZoneTopItem) (new ZoneTopItemFactory(this.oProject)).GetAll();
				this.lZonesRead = true;
				return this.oZoneTopItem;
			}
		}
		public virtual Boolean RoomNameDescriptionExists(string cRoomName, string cDescription)
		{
			if (this.oRoomNameToDescriptionMap.ContainsKey(cRoomName))
			{
				ObservableCollection<String> aDescriptions = (ObservableCollection<string>)this.oRoomNameToDescriptionMap[cRoomName];
				
				for (int i = 0; i < aDescriptions.Count; i++)
				{
					// Passing true to String.Compare ignores case, so Window side matches window
					// side.
					if (String.Compare(cDescription, aDescriptions[i], true) == 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		public virtual ObservableCollection<String> GetRoomDescriptions(String cRoomName)
		{
			if (this.oRoomNameToDescriptionMap.ContainsKey(cRoomName))
			{
				return ((ObservableCollection<string>) this.oRoomNameToDescriptionMap[cRoomName]);
			}
			else
			{
				return null;
			}
		}
		[ClipperCallingConvention(new string[] { })]
		public virtual void InvalidateRoomNamesAndDescriptions(params __Usual[] a)
		{
			// Clearing empties the collections but does not reload them; the next RoomNames,
			// RoomNamesCollection or ReplaceRoomDescription access does.
			this.ClearRoomNamesAndDescriptions();

			// Notify that we have changed the collection
			if (this.oRoomNamesChangedEventHandler != null)
			{
				this.oRoomNamesChangedEventHandler( this, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Reset ) );
			}
		}
		public virtual void remove_CollectionChanged(NotifyCollectionChangedEventHandler o)
		{
			this.oRoomNamesChangedEventHandler -= o;
		}
		public virtual Boolean ReplaceRoomDescription(Room oRoom, string cNewDescription)
		{
			Boolean lReturn;

			int iOriginal = -1;
			ObservableCollection<String> aDescriptions;
			string cOriginalDescription = "";

			String cRoomName = "";
			cRoomName = oRoom.Name;

			if ( VulcanRTFuncs.Functions.Empty( cRoomName ) || VulcanRTFuncs.Functions.Empty( cNewDescription ) )
			{
				lReturn = false;
				return lReturn;
			}

			if ( !this.lRoomNameAndDescriptionsLoaded )
			{
				this.LoadRoomNameAndDescription();
			}
			// Perform the replacement in the internal structure
			if (!this.oRoomNameToDescriptionMap.ContainsKey(cRoomName))  // Should not happen
			{
				lReturn = false;
				return lReturn;
			}
			aDescriptions = (ObservableCollection<String>)this.oRoomNameToDescriptionMap[ cRoomName ];
			// The search uses cNewDescription itself and ignores case, so it can only find a
			// description that differs from the new one in case alone. Example: a stored north
			// wing at index 0 with North Wing as the new text gives iOriginal 0, while a new text
			// with other letters returns false.
			for (int i = 0; i <= aDescriptions.Count - 1; i++)
			{
				if (String.Compare( aDescriptions[i], cNewDescription, true) == 0)
				{
					iOriginal = i;
					break;
				}
			}
			if (iOriginal < 0)
			{
				lReturn = false;
				return lReturn;
			}
			cOriginalDescription = aDescriptions[iOriginal];

			// This check is case-sensitive: an exact match leaves nothing to change, so false is
			// returned.
			if ( String.Compare( cOriginalDescription, cNewDescription ) == 0 )
			{
				return false;
			}
			// Perform the replacement in the database
			SQLQuery oSQLRoomNameDescriptionUpdate = new SQLQuery( this.oProject.Connection, "UPDATE room_name_description SET description =? WHERE name = ? AND description = ?", new Vulcan.__Array( new __Usual[] { cNewDescription, cRoomName, cOriginalDescription } ), false );
			if ( oSQLRoomNameDescriptionUpdate.Success == false )
			{
				oSQLRoomNameDescriptionUpdate.Close();
				lReturn = false;
				return lReturn;
			}
			oSQLRoomNameDescriptionUpdate.Close();

			oSQLRoomNameDescriptionUpdate = new SQLQuery( this.oProject.Connection, "UPDATE room SET description = ? WHERE name = ? AND description = ?", new Vulcan.__Array( new __Usual[] { cNewDescription, cRoomName, cOriginalDescription } ), false );
			// If this second update fails, the first has already run and the cached list keeps the
			// old text.
			if ( oSQLRoomNameDescriptionUpdate.Success == false )
			{
				oSQLRoomNameDescriptionUpdate.Close();
				lReturn = false;
				return lReturn;
			}
			oSQLRoomNameDescriptionUpdate.Close();
			// Replacing in place keeps the sorted position and raises a Replace change on this
			// collection.
			aDescriptions[iOriginal] = cNewDescription;
			lReturn = true;


			return lReturn;

		}

		[ClipperCallingConvention(new string[] { })]
		private void LoadRoomNameAndDescription(params __Usual[] a)
		{
			string cName = "";
			string cDescription = "";

			// Clearing first also discards entries that AddRoomName or AddRoomDescription made
			// before any load; those rows come back from the database.
			this.ClearRoomNamesAndDescriptions();

			// LEFT JOIN keeps room names that have no descriptions, and ORDER BY name groups all
			// rows of one name together, which the inner loop below depends on.
			SQLQuery oSQLQuery = new SQLQuery(this.oProject.Connection, "SELECT name, description FROM room_name LEFT JOIN room_name_description USING (name) ORDER BY name, description", default);
			if (!oSQLQuery.Success)
			{
				oSQLQuery.Close();
				return;
			}
			while (!oSQLQuery.EOF)
			{
				cName = Functions.FromDBToString(oSQLQuery.FieldGetByName("name"));
				ObservableCollection<string> aDescriptions = new ObservableCollection<string>();
				// Collects consecutive rows with the same name; a name without descriptions still
				// yields one row, and its null description goes through FromDBToString into the
				// list.
				while (!oSQLQuery.EOF && (Functions.FromDBToString(oSQLQuery.FieldGetByName("name")) == cName))
				{
					cDescription = Functions.FromDBToString(oSQLQuery.FieldGetByName("description"));
					aDescriptions.Add(cDescription);
					oSQLQuery.Skip(1);
				}

				// The name is added before the uniqueness check, so a duplicate appears twice in
				// oRoomNames while the map keeps the first description list.
				this.oRoomNames.Add(cName);

				// Check for unique names
				if (!this.oRoomNameToDescriptionMap.Contains(cName))
				{
					this.oRoomNameToDescriptionMap.Add(cName, aDescriptions);
				}
				else
				{
					Functions.ErrorMsgBox("Error reading room names", "\"" + cName + "\" already exists. May be caused by some different new line characters. Please remove it in the room name editor", null);
				}
			}
			oSQLQuery.Close();
			// Set only here, so a failed query leaves the flag false and the next access tries
			// again.
			this.lRoomNameAndDescriptionsLoaded = true;
		}
	}
}
