/*
 * Holds a user's names, password and per-area permission levels, and answers permission questions
 * from them. A lower number is a stronger right: a check passes when the stored level is at or
 * below the requested one. Equipment checks also consult responsibility groups given through
 * UserResponsibilityGroups, each a key, name and level, and the article specification flags
 * gathered by AddArticleSpecificationFlag, which keep the effective equipment right from being
 * stronger than 2. The same groups feed the responsibility name lists built for levels 1, 2 and 3.
 */
using System;
using Vulcan;
using Library;
using Npgsql;
using Torvoza.Galtenix.Library;
using VulcanVOSystemClasses;
using static VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes {
	public class User : IUser
	{
		string cUsername;
		string cFirstName;
		string cLastName;
		string cPassword;
		string cEmail;
		int nAdmRights;
		int nRoomRights;
		int nEquipmentRights;
		int nTenderRights;
		int nRSTRights;
		int nTdbRights;
		int nConsignationRights;
		int nItsRights;
		int nIfcRights;
		int nModelStoreRights;
		int nConditionRights;
		bool lUserAdmRights=false;

		// user responsibilities
		// tuple: ( cResponsibilityKey, cResponsibilityName, nPermission )
		Tuple<string, string, int>[] oUserResps;

		// article special flags
		__Array aArticleSpecificationFlags;

		/// <summary>
		/// A zero argument means "not given" and is replaced by a default: 2 for the administration
		/// right, 4 for each other area. For example, passing 0 for nRoomRights and 1 for
		/// nTenderRights stores 4 and 1.
		/// </summary>
		public User(string cUsername, int nAdmRights, int nRoomRights, int nEquipmentRights, int nTenderRights, int nRoomSurfaceTreatmentRights, int nTdbRights, int nConsignationRights, int nItsRights, int nConditionRights, int nModelStoreRights, string cPassword)
        {
			// The string fields start empty so that FirstName, LastName and Email are never null
			// before they are set; cUsername and cPassword are overwritten by the arguments just
			// below.
			this.cUsername = "";
			cFirstName = "";
			cLastName = "";
			this.cPassword = "";
			cEmail = "";
			this.cUsername = cUsername;
			this.nAdmRights = nAdmRights != 0 ? nAdmRights : 2;
			this.nRoomRights = nRoomRights != 0 ? nRoomRights : 4;
			this.nEquipmentRights = nEquipmentRights != 0 ? nEquipmentRights : 4;
			this.nTenderRights = nTenderRights != 0 ? nTenderRights : 4;
			nRSTRights = nRoomSurfaceTreatmentRights != 0 ? nRoomSurfaceTreatmentRights : 4;
			this.nTdbRights = nTdbRights != 0 ? nTdbRights : 4;
			this.nConsignationRights = nConsignationRights != 0 ? nConsignationRights : 4;
			this.nItsRights = nItsRights != 0 ? nItsRights : 4;
			this.nConditionRights = nConditionRights != 0 ? nConditionRights : 4;
			this.nModelStoreRights = nModelStoreRights != 0 ? nModelStoreRights : 4;
			this.cPassword = cPassword;
			// The IFC right takes no argument and always starts at 4; only the IfcRights setter
			// can change it.
			nIfcRights = 4;
			aArticleSpecificationFlags = new __Array(new __Usual[0]);
		}

		public virtual int RoomRights
		{
			get
			{
				int functionResult = nRoomRights;
				return functionResult;
			}
			set
			{
				nRoomRights = value;
			}
		}

		public virtual int EquipmentRights
		{
			set
			{
				nEquipmentRights = value;
			}
			get
			{
				// The effective right is the strongest (lowest) of the base right and every
				// group's level. For example, base 4 with groups at 3 and 1 gives 1; if any
				// article flag is present, that 1 becomes 2.
				int functionResult;

				// searches minimum permission over all responsibility user rights
				int nMinEquipmentRight = nEquipmentRights;
				if (oUserResps != null) {
					foreach (var oResp in oUserResps)
						if (oResp.Item3 < nMinEquipmentRight)
							nMinEquipmentRight = oResp.Item3;
				}

				// The flag check only raises values below 2, so a result of 3 or 4 is returned
				// unchanged.
				if (ArticleSpecificationFlagRestricted && nMinEquipmentRight < 2)
					functionResult = 2;
				else functionResult = nMinEquipmentRight;

				return functionResult;
			}
		}

		public virtual int ConditionRights
		{
			get
			{
				int functionResult = nConditionRights;
				return functionResult;
			}
			set
			{
				nConditionRights = value;
			}
		}

		public virtual int ConsignationRights
		{
			get
			{
				int functionResult = nConsignationRights;
				return functionResult;
			}
			set
			{
				nConsignationRights = value;
			}
		}

		// responsibility groups with limited permission in tabular form
		public virtual Tuple<string, string>[] LimitedResponsibilities
		{
			get
			{
				var lUser_LocalRef1 = this;
				// Level 2 lists the groups at level 1 or 2, because _GetResponsibilityNames keeps
				// every group at or below the given level.
				Tuple<string, string>[] functionResult = lUser_LocalRef1._GetResponsibilityNames(2);
				return functionResult;
			}
		}

		public virtual int AdmRights
		{
			get
			{
				int functionResult = nAdmRights;
				return functionResult;
			}
			set
			{
				nAdmRights = value;
			}
		}

		public virtual int IfcRights
		{
			get
			{
				int functionResult = nIfcRights;
				return functionResult;
			}
			set
			{
				nIfcRights = value;
			}
		}

		public virtual bool Save()
		{
			bool lSuccess = false;
			return lSuccess;
		}

		/// <summary>
		/// Runs the stored procedure change_pw with the single parameter pw set to cNew, on the
		/// connection held by oConn. Any database error from ExecuteNonQuery propagates; true is
		/// returned only after it completes. The cPassword field is not changed here.
		/// </summary>
		public virtual bool ChangePassword(string cNew, cSQLConnection oConn)
		{
			bool functionResult;
			NpgsqlParameter pParam;
			NpgsqlCommand oCommand = oConn.Connection.CreateCommand();

			oCommand.CommandType = System.Data.CommandType.StoredProcedure;
			oCommand.CommandText = "change_pw";
			pParam = new NpgsqlParameter("pw", (object)cNew);
			oCommand.Parameters.Add(pParam);
			oCommand.ExecuteNonQuery();

			functionResult = true;

			return functionResult;
		}

		public virtual string Email
		{
			get
			{
				string functionResult = cEmail;
				return functionResult;
			}
			set
			{
				cEmail = value;
			}
		}

		// provide space character between first name and last name
		public virtual string FullName
		{
			get
			{
				// With neither name set this yields a single space, since both fields start empty.
				string functionResult = cFirstName + " " + cLastName;
				return functionResult;
			}
		}

		public virtual int DefaultEquipmentRights
		{
			get
			{
				// Unlike EquipmentRights, this returns the stored base right with no group minimum
				// and no flag limit applied.
				int functionResult = nEquipmentRights;
				return functionResult;
			}
		}

		public virtual void AddArticleSpecificationFlag(__Usual cFlagNo)
		{
			// AScan returns the 1-based position of the first element that FlagMatchBlock accepts,
			// or 0. A non-zero position means the flag is already stored, so each flag number is
			// kept at most once.
			if (AScan(new __Usual[] { (__Usual)aArticleSpecificationFlags, (__Usual)new FlagMatchBlock(cFlagNo) }) != 0u)
				return;

			AAdd(aArticleSpecificationFlags, cFlagNo);
		}

		public virtual string FirstName
		{
			get
			{
				string functionResult = cFirstName;
				return functionResult;
			}
			set
			{
				cFirstName = value;
			}
		}

		public virtual string Password
		{
			get
			{
				string functionResult = cPassword;
				return functionResult;
			}
			set
			{
				cPassword = value;
			}
		}

		public virtual bool Load(global::SQLQuery oQuery)
		{
			bool lSuccess = false;
			return lSuccess;
		}

		/// <summary>
		/// Group numbers 1 to 8 map to the administration, room, equipment, tender, room surface
		/// treatment, TDB, consignation and IFC rights. Group 3 goes through EquipmentRights, so
		/// responsibility groups and article flags affect it. Group 888 always passes. Any other
		/// number is written to debug output and also passes.
		/// </summary>
		public virtual bool HasPermission(int nPermissionGroup, int nPermission)
		{
			bool functionResult;
			switch (nPermissionGroup) {
				case 1:
					if ((AdmRights <= nPermission))
						functionResult = true;
					else functionResult = false;
					break;
				case 2:
					if ((RoomRights <= nPermission))
						functionResult = true;
					else functionResult = false;
					break;
				case 3:
					if ((EquipmentRights <= nPermission))
						functionResult = true;
					else functionResult = false;
					break;
				case 4:
					if ((TenderRights <= nPermission))
						functionResult = true;
					else functionResult = false;
					break;
				case 5:
					if ((RoomSurfaceTreatmentRights <= nPermission))
						functionResult = true;
					else functionResult = false;
					break;
				case 6:
					if ((TdbRights <= nPermission))
						functionResult = true;
					else functionResult = false;
					break;
				case 7:
					if ((ConsignationRights <= nPermission))
						functionResult = true;
					else functionResult = false;
					break;
				case 8:
					if ((IfcRights <= nPermission))
						functionResult = true;
					else functionResult = false;
					break;
				case 888:
					functionResult = true;
					break;
				default:
					global::Library.Functions.DebugOutput("PermissionGroup not know", nPermissionGroup);
					functionResult = true;
					break;
			}
			return functionResult;
		}

		// setter for responsibility permissions
		public virtual Tuple<string, string, int>[] UserResponsibilityGroups
		{
			// A null value is allowed; every reader of oUserResps checks for null and then uses
			// only the base equipment right.
			set
			{
				oUserResps = value;
			}
		}

		public virtual int ModelStoreRights
		{
			get
			{
				int functionResult = nModelStoreRights;
				return functionResult;
			}
			set
			{
				nModelStoreRights = value;
			}
		}

		public virtual int ItsRights
		{
			get
			{
				int functionResult = nItsRights;
				return functionResult;
			}
			set
			{
				nItsRights = value;
			}
		}

		public virtual string LastName
		{
			get
			{
				string functionResult = cLastName;
				return functionResult;
			}
			set
			{
				cLastName = value;
			}
		}

		public virtual int RoomSurfaceTreatmentRights
		{
			get
			{
				int functionResult = nRSTRights;
				return functionResult;
			}
			set
			{
				nRSTRights = value;
			}
		}

		public virtual int TdbRights
		{
			get
			{
				int functionResult = nTdbRights;
				return functionResult;
			}
			set
			{
				nTdbRights = value;
			}
		}

		/// <summary>
		/// The first responsibility group whose key matches decides the result alone, even if later
		/// entries carry the same key. With no match, or with no groups set, the base equipment
		/// right is used without the flag cap.
		/// </summary>
		/// <summary>What a user wants to do with an equipment list; the value is the permission level it needs.</summary>
		public enum EquipmentListCommandType
		{
			EDIT = 2
		}

		public virtual bool HasResponsibilityForList(EquipmentListType oListType, EquipmentListCommandType nCommand)
		{
			// The enum value is used as the permission level, so EDIT asks for level 2 or
			// stronger.
			return HasResponsibilityForList(oListType, (int)nCommand);
		}

		/// <summary>
		/// Whether the user has nPermission for the equipment list type: for a type without
		/// responsibilities the equipment rights decide, else the user needs it for at least one of
		/// the type's responsibilities.
		/// </summary>
		public virtual bool HasResponsibilityForList(EquipmentListType oListType, int nPermission)
		{
			if (oListType == null || oListType.Responsibilities.Count == 0)
			{
				// This fallback uses EquipmentRights, which applies the group minimum and the flag
				// limit. HasResponsibilityPermission instead falls back to the raw base right.
				return EquipmentRights <= nPermission;
			}
			// The list type's keys are tried in order, and the first one the user holds with a
			// sufficient level grants access.
			foreach (string cResponsibility in oListType.Responsibilities)
			{
				if (HasResponsibilityPermission(cResponsibility, nPermission))
				{
					return true;
				}
			}
			return false;
		}

		public virtual bool HasResponsibilityPermission(string cResponsibility, int nPermission)
		{
			bool functionResult;
			// if user has permission for at least one responsibility group: validation is started
			if (oUserResps != null) {
				foreach (var oResp in oUserResps) {
					// Only the first matching entry decides, even when a later entry with the same
					// key has a stronger level. For example, entries (A,3) and (A,1) with
					// nPermission 2 give false.
					if (global::Library.Functions.StrEquals(oResp.Item1, cResponsibility)) {
						functionResult = oResp.Item3 <= nPermission;
						return functionResult;
					}
				}
			}

			// Reached when no group matches the key. This uses the stored base right, so article
			// flags do not limit this result.
			functionResult = nEquipmentRights <= nPermission;
			return functionResult;
		}

		public virtual int TenderRights
		{
			get
			{
				int functionResult = nTenderRights;
				return functionResult;
			}
			set
			{
				nTenderRights = value;
			}
		}

		public virtual bool UserAdmRights
		{
			get
			{
				bool functionResult = lUserAdmRights;
				return functionResult;
			}
			set
			{
				lUserAdmRights = value;
			}
		}

		public virtual string UserName
		{
			get
			{
				string functionResult = cUsername;
				return functionResult;
			}
		}

		// write permission for responsibility groups in tabular form
		public virtual Tuple<string, string>[] WritableResponsibilities
		{
			get
			{
				var lUser_LocalRef1 = this;
				Tuple<string, string>[] functionResult = lUser_LocalRef1._GetResponsibilityNames(1);
				return functionResult;
			}
		}

		// read permission for responsibility groups in tabular form
		public virtual Tuple<string, string>[] ReadableResponsibilities
		{
			get
			{
				var lUser_LocalRef1 = this;
				Tuple<string, string>[] functionResult = lUser_LocalRef1._GetResponsibilityNames(3);
				return functionResult;
			}
		}

		private Tuple<string, string>[] _GetResponsibilityNames(int nRespPermission)
		{
			Tuple<string, string>[] functionResult;

			// initialize array: if user has no defined responsibility ("Verantwortung") he has default/root responsibility
			__Array aResponsibilityNames = new __Array(new __Usual[0]);
			// The entry with an empty key and the localized "not chosen" label comes first. It
			// appears only when the base equipment right alone meets the level.
			if (nEquipmentRights <= nRespPermission) {
				AAdd(aResponsibilityNames, new __Array(new __Usual[] { string.Empty, Language.Language.GetLang("LANG_NON_CHOOSEN") }));
			}

			if (oUserResps != null) {
				foreach (var oResponsibilityGroup in oUserResps) {
					// Each group at or below the level is added as (key, "key - name") in the
					// order given, and duplicates are kept. For example, with groups A at 1 and B
					// at 3 and a base of 4, level 1 yields [A] and level 3 yields [A, B], with no
					// empty-key entry.
					if (oResponsibilityGroup.Item3 <= nRespPermission) {
						AAdd(aResponsibilityNames, new __Array(new __Usual[] { oResponsibilityGroup.Item1, oResponsibilityGroup.Item1 + " - " + oResponsibilityGroup.Item2 }));
					}
				}
			}

			// convert aResponsibilityNames to tuple array
			int nNumberOfResponsibilityGroups = (int)ALen(aResponsibilityNames);
			Tuple<string, string>[] oResponsibilityNames = new Tuple<string, string>[nNumberOfResponsibilityGroups];
			if (nNumberOfResponsibilityGroups > 0) {
				// __Array positions are read here with 0-based indexes, and the loop counter is
				// shifted down by one to match. Each element's first slot becomes the tuple's key
				// and its second slot becomes the label.
				for (int nResponsibilityGroup = 1; nResponsibilityGroup <= nNumberOfResponsibilityGroups; nResponsibilityGroup++) {
					oResponsibilityNames[nResponsibilityGroup - 1] = new Tuple<string, string>((string)aResponsibilityNames.__GetElement(new int[] { nResponsibilityGroup - 1, 0 }), (string)aResponsibilityNames.__GetElement(new int[] { nResponsibilityGroup - 1, 1 }));
				}
			}

			functionResult = oResponsibilityNames;
			return functionResult;
		}

		public virtual bool ArticleSpecificationFlagRestricted
		{
			get
			{
				// True as soon as one flag has been added; flags are never removed within this
				// class.
				bool functionResult = Empty(aArticleSpecificationFlags) ? false : true;
				return functionResult;
			}
		}

		public virtual __Array ArticleSpecificationFlags
		{
			get
			{
				__Array functionResult = aArticleSpecificationFlags;
				return functionResult;
			}
		}

		// matches an array element against the given flag number
		private sealed class FlagMatchBlock : Codeblock
		{
			private readonly __Usual cFlagNo;

			internal FlagMatchBlock(__Usual cFlagNo) : base(1)
			{
				this.cFlagNo = cFlagNo;
			}

			/// <summary>
			/// Called by AScan once for each array element, which arrives as the single block
			/// argument. The element is compared to the stored flag with __Usual equality.
			/// </summary>
			public override __Usual Eval(params __Usual[] aArgs)
			{
				__Usual uElement = Codeblock._BlockArg(aArgs, 0);
				return (__Usual)(uElement == cFlagNo);
			}
		}
	}
}
