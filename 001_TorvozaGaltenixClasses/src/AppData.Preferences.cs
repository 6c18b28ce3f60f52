/*
 * Keeps the application's preference list and builds lookup data on first use for the AppData
 * partial class. aPreferences holds [key, value, source] entries. ReadPrefsFromDbAndRegistry fills
 * it from a registry section, tagged "R", and from the preferences table, tagged "D", but stores
 * three known database names (report server, VAT rate, language) in fields instead.
 * SetPreferenceValue changes only the in-memory list. WriteDbPreferenceValue also sends an UPDATE
 * or INSERT, chosen by the "D" tag, and WriteRegistryPrefs writes four fixed keys back to the
 * registry. The window cache properties build each cache once behind a loaded flag that the
 * Invalidate methods clear, and return null for users without the needed rights.
 */
using Torvoza.Galtenix.Library;
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
	public partial class AppData
	{
		/// <summary>
		/// Windows root handle for HKEY_CURRENT_USER, cast to a pointer for each FabRegistry this
		/// class opens.
		/// </summary>
		private const uint HKeyCurrentUser = 0x80000001u;

		public virtual __Array LifetimeCostTypes
		{
			get
			{
				// A category table with no rows leaves the list empty, so the query runs again on
				// the next read.
				if (Functions.Empty((aLifetimeCostTypes)))
				{
					aLifetimeCostTypes = new __Array();
					var oQuery = (new SQLQuery(oConnection, "SELECT name FROM lifetimecost_category ORDER BY no", new __Array()));
					if (!(oQuery.Success))
					{
						oQuery.Close();
						// On a failed query the field is already an empty array, so the next read
						// retries the query.
						return new __Array();
					}

					while (!oQuery.EOF)
					{
						// Names are trimmed and arrive in the table's "no" column order.
						Functions.AAdd(aLifetimeCostTypes, Functions.AllTrim((String)oQuery.FieldGetByName("name")));
						oQuery.Skip(1);
					}
					oQuery.Close();
				}
				return aLifetimeCostTypes;
			}

		}

		public virtual unsafe string NS3420Path
		{
			get
			{
				var cRet = "";
				cRet = GetPreferenceValue("NS3420Path");
				// The stored preference wins; the registry is read only when it is empty.
				if ((Functions.Empty((cRet))))
				{
					var oReg = ((new FabRegistry("Software", (void*)HKeyCurrentUser)));
					if ((Boolean)(oReg.EntryExist("NBR\\NS3420", "CurrentVersion")))
					{
						// Two reads: first the CurrentVersion string under NBR\NS3420, then the
						// "NO" value under the subkey named by that version, so a version "X"
						// reads NBR\NS3420\X.
						cRet = (String)(oReg.GetString(("NBR\\NS3420\\" + (String)oReg.GetString("NBR\\NS3420", "CurrentVersion", "")), "NO", ""));
					}
				}
				return cRet;
			}
		}

		/// <summary>
		/// Returns the 1-based position of the first entry the predicate accepts, or 0 when none
		/// does; callers subtract 1 to use the zero-based indexer.
		/// </summary>
		private uint ScanPreferences(Func<__Array, bool> match)
		{
			uint nLen = Functions.ALen(this.aPreferences);
			for (uint nI = 1; nI <= nLen; nI++)
			{
				if (match((__Array)this.aPreferences[(int)nI - 1]))
				{
					return nI;
				}
			}
			return 0;
		}

		public virtual __Array Preferences
		{
			get
			{
				return this.aPreferences;
			}
		}

		public virtual void SetPreferenceValue(string cKey, string cValue)
		{
			// Matches on plain __Usual equality of the key, while WriteDbPreferenceValue
			// lowercases both sides, so the two methods can pick different entries for the same
			// key.
			var nScan = this.ScanPreferences((p) => (p[0] == (__Usual)cKey));
			if ((uint)nScan == 0)
			{
				// Entries written here carry only key and value, with no source tag, so a later
				// WriteDbPreferenceValue on this key inserts a row instead of updating one.
				Functions.AAdd(this.aPreferences, new __Array(cKey, cValue));
			}
			else
			{
				this.aPreferences[(int)nScan - 1] = new __Array(cKey, cValue);
			}
		}

		public virtual __Array Projects
		{
			get
			{
				return this.aProjects;
			}
			set
			{
				this.aProjects = value;
			}
		}

		public virtual unsafe void ReadPrefsFromDbAndRegistry()
		{
			//read prefs from registry...
			FabRegistry oReg = ((new FabRegistry("Software", (void*)HKeyCurrentUser)));
			// Starts from a new array, so values set before this call are discarded.
			this.aPreferences = new __Array();
			__Array aSection = (__Array)oReg.GetSection("galtenix");
			uint nI;
			for (nI = 1; nI <= Functions.ALen(aSection); nI++)
			{
				var aPair = (__Array)aSection[(int)nI - 1];
				// The third slot marks registry-sourced entries, which WriteDbPreferenceValue
				// never updates in the database.
				aPair[2] = "R";
				Functions.AAdd(this.aPreferences, aPair);
			}

            var oQuery = ((new SQLQuery(oConnection, "SELECT * FROM preferences", new __Array(), new __Usual((object)null), false)));

            if (!(oQuery.Success))
            {
                oQuery.Close();
            }
            else
            {
                while (!(oQuery.EOF))
                {
                    // These three names go to fields and are not added to aPreferences, so
                    // GetPreferenceValue will not find them there.
                    if (oQuery.FieldGetByName("name") == (__Usual)"report-server")
                    {
                        this.cReportServerName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("value"));
                    }
                    else if (oQuery.FieldGetByName("name") == (__Usual)"vat-rate")
                    {
                        this.nVatRate = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("value"));
                    }
                    else if (oQuery.FieldGetByName("name") == (__Usual)"language")
                    {
                        this.cDBLang = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("value"));
                    }
                    else
                    {
                        Functions.AAdd(this.aPreferences, new __Array(new __Usual[] { (String)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")), (String)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("value")), "D" }));
                    }
                    oQuery.Skip(1);
                }
                oQuery.Close();

                // Runs only after a successful query; when there is no report-server row or its
                // value is empty, the database server name is used.
                if ((Functions.Empty((this.cReportServerName))))
                {
                    this.cReportServerName = this.cServerName;
                }
            }
		}

		public virtual void InvalidateRFPWindowCache()
		{
			this.lRFPWindowCacheLoaded = false;
		}

		public virtual void InvalidateReportWindowCache()
		{
			this.lReportWindowCacheLoaded = false;
		}

		public virtual WindowCache RFPWindowCache
		{
			get
			{
				if (this.lRFPWindowCacheLoaded)
				{
					return this.oRFPWindowCache;
				}
				else
				{
					// Users without the rights get null, and the loaded flag stays false, so each
					// later read checks the rights again.
					if ((this.oUser.RoomRights < 4 || this.oUser.AdmRights == 1))
					{
						this.SetBusyIndicator();
						var oCacheManager = (new RFPCacheManager());
						this.oRFPWindowCache = oCacheManager.Build(this.oConnection);
						// The flag is set only after the build and sort, and the busy pointer is
						// restored after them.
						this.oRFPWindowCache.SortChildren();
						this.lRFPWindowCacheLoaded = true;
						this.EndBusyIndicator();
						return this.oRFPWindowCache;
					}
					return null;
				}
			}
		}

		public virtual void InvalidateRoomSurfaceTreatmentWindowCache()
		{
			this.lRSTWindowCacheLoaded = false;
		}

		public virtual void WriteDbPreferenceValue(string cKey, string cValue)
		{
			cKey = Functions.Lower(cKey);
			bool lIsStored = false;
			// Both sides are lowercased; when the entry has a source tag, the key takes the stored
			// spelling so the UPDATE's name match uses that spelling.
			var nPos = this.ScanPreferences((p) => (Functions.Lower((string)p[0]) == cKey));
			if (nPos != 0)
			{
				if (Functions.ALen(((__Array)this.aPreferences[(int)nPos - 1])) > 2)
				{
					lIsStored = (bool)(this.aPreferences[(int)nPos - 1, 2] == (__Usual)"D");
					cKey = (String)this.aPreferences[(int)nPos - 1, 0];
				}
			}

			SQLQuery oQuery;
			// Only "D"-tagged entries are updated; a missing, untagged or registry entry gets an
			// INSERT plus a new "D" entry, and any "R" entry for the key stays in the list.
			if (lIsStored)
			{
				oQuery = (new SQLQuery(this.oConnection, "UPDATE preferences SET value=? WHERE name=?", new __Array(new __Usual[] { cValue, cKey }), new __Usual((object)null), false));
				this.aPreferences[(int)nPos - 1, 1] = cValue;
			}
			else
			{
				// The INSERT lists value before name so both statements take the same parameter
				// order.
				oQuery = (new SQLQuery(this.oConnection, "INSERT INTO preferences (value, name) VALUES (?,?)", new __Array(new __Usual[] { cValue, cKey }), new __Usual((object)null), false));
				Functions.AAdd(this.aPreferences, new __Array(new __Usual[] { cKey, cValue, "D" }));
			}
			oQuery.Close();
		}

		public virtual void SetPreferenceValueAsLogic(string cKey, bool lValue)
		{
			var cVal = ("");
			// Booleans are stored as "1" for true and "0" for false.
			cVal = !(lValue) ? ("0") : ("1");
			this.SetPreferenceValue(cKey, cVal);
		}

		public virtual WindowCache TenderWindowCache
		{
			get
			{
				if (this.lTenderWindowCacheLoaded)
				{
					return this.oTenderWindowCache;
				}
				else
				{
					if ((this.oUser.TenderRights < 4 || this.oUser.ConsignationRights < 4 || this.oUser.AdmRights == 1))
					{
						this.SetBusyIndicator();
						DynamicCacheManager oCacheManager;
						// Example: TenderRights 2, ConsignationRights 5, not admin gives the
						// purchase-only manager; both below 4, or admin, gives the combined one.
						if ((this.oUser.TenderRights < 4 && this.oUser.ConsignationRights < 4) || this.oUser.AdmRights == 1)
						{
							oCacheManager = (new PurchaseAndConsignationCacheManager());
						}
						else if (this.oUser.TenderRights < 4)
						{
							oCacheManager = (new PurchaseOnlyCacheManager());
						}
						else
						{
							oCacheManager = (new ConsignationOnlyCacheManager());
						}

						this.oTenderWindowCache = oCacheManager.Build(this.oConnection);
						this.oTenderWindowCache.SortChildren();
						this.lTenderWindowCacheLoaded = true;
						this.EndBusyIndicator();
						return this.oTenderWindowCache;
					}
					return null;
				}
			}
		}

		public virtual void InvalidateTenderWindowCache()
		{
			this.lTenderWindowCacheLoaded = false;
		}

		public virtual void InvalidateTidaWindowCache()
		{
			this.lTidaWindowCacheLoaded = false;
		}

		private void SetBusyIndicator()
		{
			// The pointer is changed only when a shell window is set, so the cache properties also
			// work without one.
			if ((!(Functions.Empty(new __Usual(this.oShellWindow)))))
			{
				this.oShellWindow.Pointer = (new Vulcan.VO.Pointer(5));
			}
		}

		public virtual unsafe void WriteRegistryPrefs(params __Usual[] _p1)
		{
			// Writes go under a different subkey spelling than ReadPrefsFromDbAndRegistry's
			// "galtenix" section.
			FabRegistry oFabRegistry = ((new FabRegistry("Software\\\\galteNix\\\\", (void*)HKeyCurrentUser)));
			oFabRegistry.WriteString("", "NoConfirmOnExit", this.GetPreferenceValue("NoConfirmOnExit"));
			// Language is written only when non-empty, so an empty preference never overwrites a
			// stored value; the other three keys are always written.
			if (!(Functions.Empty((this.GetPreferenceValue("Language")))))
			{
				oFabRegistry.WriteString("", "Language", (String)this.GetPreferenceValue("Language"));
			}
			oFabRegistry.WriteString("", "NS3420Path", (String)this.GetPreferenceValue("NS3420Path"));
			oFabRegistry.WriteString("", "ShowSubArticlesInQuantityWin", this.GetPreferenceValue("ShowSubArticlesInQuantityWin"));
		}

		private void EndBusyIndicator()
		{
			if ((!(Functions.Empty(new __Usual(this.oShellWindow)))))
			{
                this.oShellWindow.Pointer = (new Vulcan.VO.Pointer(6));
            }
        }
	}
}
