/*
 * Keeps the article tree and article records in a PostgreSQL database through SQLQuery: levels
 * live in article_func_structure and articles in article, and dialogs open, create and move
 * articles. The tree is read row by row. GetLevels or GetItems stores a result set in the shared
 * oCurrentQuery and moves it to the top row. The column getters then read named fields from that
 * current row, so they must only follow the query call that selects those columns. Level names and
 * offered article statuses are read once and cached in fields. Methods that open windows set the
 * shell window Pointer to 5 before building the window and to 6 after showing it.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Npgsql;
using Functions = VulcanRTFuncs.Functions;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ArticleManager : NewManager
	{
		/// <summary>
		/// Cache for LevelNames, filled on first access from article_func_structure_name.
		/// </summary>
		protected __Array aLevelNames;
		/// <summary>
		/// Cache for OfferedArticleStatuses; it is only valid once lOfferedArticleStatusesRead is
		/// true.
		/// </summary>
		protected __Array aOfferedArticleStatuses;
		protected bool lOfferedArticleStatusesRead;

        /// <summary>
        /// Created once in the constructor and returned by the ArticleViewFilterManager property.
        /// </summary>
        private ArticleViewFilterManager oArticleViewFilterManager;

		/// <summary>
		/// The ArticleAttributeBuilder passed to the base is what BudgetGroups and
		/// FilterPurchaseData later cast oAttributeBuilder back to, so those properties depend on
		/// the base keeping this builder.
		/// </summary>
		public ArticleManager(Project oProject) : base(oProject, new ArticleAttributeBuilder(oProject))
		{
			this.cReportSavedType = "Article";
			oArticleViewFilterManager = new ArticleViewFilterManager(oProject);
		}

		[ClipperCallingConvention(new string[] { "cId" })]
		public virtual bool DeleteLevelFromDB(params __Usual[] args)
		{
			__Usual _id = default(__Usual);
			if (args != null && args.Length > 0)
			{
				_id = args[0];
			}
			bool result;
			// Val turns the id into a number, so an empty or non-numeric id such as "" or "abc",
			// or the value "0", returns false without running the DELETE.
			if (Functions.Val((string)_id) == 0)
			{
				result = false;
			}
			else
			{
				SQLQuery _SqlQ = new SQLQuery(this.oProject.Connection, "DELETE FROM article_func_structure WHERE level_id = ?", new __Array(new __Usual[] { _id }), __Usual._NIL);
				bool _success = _SqlQ.Success;
				_SqlQ.Close();
				result = _success;
			}

			return result;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual LevelItem BuildLevelTree(params __Usual[] args)
		{
			LevelItem result;
			// The top item starts with id 0 and an empty text. It is the object handed to the base
			// builder and, on success, the object returned.
			LevelItem readOnlyData = new ArticleLevelTopItem(new __Usual[]
			{
				0,
				"",
				new __Usual(this.oProject)
			});
			// On failure the partly built top item is discarded and null is returned.
			if (!base._BuildLevelTree(new ArticleLevelItemFactory(new __Usual(this.oProject), null), new __Array(new __Usual[0]), readOnlyData))
			{
				result = null;
			}
			else
			{
				result = readOnlyData;
			}
			return result;
		}

		public virtual ArticleViewFilterManager ArticleViewFilterManager => oArticleViewFilterManager;

		public virtual int AddLevelToDB(string cParentItem, string cName, string cNumber)
		{
			int result;
			// A parent that parses to zero is passed as an empty string, which the insert sends as
			// NULL, so root levels get no parent rather than "0".
			if (Functions.Val(cParentItem) == 0)
			{
				cParentItem = "";
			}
			// The new level id is taken from the sequence first, so the id is known before the
			// INSERT and can be returned to the caller.
			SQLQuery _SqlQ = new SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[]
			{
				"article_func_structure_id_seq"
			}), __Usual._NIL);
			// A result of 0 signals failure both when the sequence call fails and when the insert
			// fails.
			if (!_SqlQ.Success)
			{
				_SqlQ.Close();
				result = 0;
			}
			else
			{
				int _nItemID = global::Library.Functions.FromDBToInt(_SqlQ.FieldGet(1));
				_SqlQ.Close();
				_SqlQ = new SQLQuery(this.oProject.Connection, "INSERT INTO article_func_structure (level_id, no, name, parent) VALUES (?,?,?,?)", new __Array(new __Usual[]
				{
					_nItemID,
					cNumber,
					cName,
					cParentItem
				}), new __Array(new __Usual[] { false, false, false, true }));
				if (!_SqlQ.Success)
				{
					_SqlQ.Close();
					result = 0;
				}
				else
				{
					_SqlQ.Close();
					result = _nItemID;
				}
			}
			return result;
		}

		public virtual __Array BudgetGroups => ((ArticleAttributeBuilder)(object)this.oAttributeBuilder).BudgetGroups;
        
		[ClipperCallingConvention(new string[] { })]
		public override bool GetLevels(params __Usual[] args)
		{
			// Columns are aliased as id and depth, which GetLevelId and the other level getters
			// read by name. Rows are ordered by article_level_depth, then by parent, then by no.
			this.oCurrentQuery = new SQLQuery(this.oProject.Connection, "SELECT level_id as id, parent, no, name, article_level_depth(level_id) as depth FROM article_func_structure ORDER BY article_level_depth(level_id), parent, no", new __Array(new __Usual[]
			{
				this.oProject.Number
			}));
			bool result;
			if (!this.oCurrentQuery.Success)
			{
				this.oCurrentQuery.Close();
				result = false;
			}
			else
			{
				// Leaves the cursor on the first row, where the getters start reading.
				this.oCurrentQuery.GoTop();
				result = true;
			}
			return result;
		}

        public virtual void AssignTenderGroupToArticleLevel(int nArticleLevelID)
        {
            var tenderGroupTreeDialog = new TenderGroupTreeDialog(new __Usual[]
            {
                 this.oProject.ShellWindow,
                 new __Usual(this.oProject)
            });
            tenderGroupTreeDialog.Show(new __Usual[]
            {
                3
            });
            // The tender group is only assigned when Result is 1 and the chosen group is not
            // empty.
            if (tenderGroupTreeDialog.Result == 1)
            {
                var tenderGroup = tenderGroupTreeDialog.TenderGroup;
                int num;
                if (!Functions.Empty(tenderGroup))
                {
                    num = 1;
                }
                else
                {
                    num = 0;
                }
                if(num != 0)
                {
                    int ID = tenderGroup.ID;
                    // Sets tender_id on articles directly in the level and on articles whose
                    // level_id satisfies article_level_is_child with the given level, so one
                    // choice covers a whole subtree.
                    SQLQuery _SqlQ3 = new SQLQuery(this.oProject.Connection, "UPDATE article SET tender_id=? WHERE level_id=? OR article_level_is_child(?,level_id)",
                        new __Array(new __Usual[] { ID, nArticleLevelID, nArticleLevelID }), false);
                    _SqlQ3.Close();
                    tenderGroupTreeDialog.Destroy(new __Usual[0]);
                }
            }
        }


        public virtual bool FilterPurchaseData
		{
			get
			{
				return ((ArticleAttributeBuilder)(object)this.oAttributeBuilder).FilterPurchaseData;
			}
			set
			{
				((ArticleAttributeBuilder)(object)this.oAttributeBuilder).FilterPurchaseData = value;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public override SearchViewWindowResult GetAdvancedSearch(params __Usual[] args)
		{
			SearchViewWindowResult result;
			// The window is created with false as its third argument and shown with 3. The search
			// result is only taken when Result is 1; any other result gives null.
			ArticleSearchViewWindow _FormSearchResult = new ArticleSearchViewWindow(this.oProject.ShellWindow, this.oProject, false);
			_FormSearchResult.Show(new __Usual[]
			{
				3
			});
			if (_FormSearchResult.Result == 1)
			{
				result = _FormSearchResult.SearchBuilderResult;
			}
			else
			{
				result = null;
			}
			return result;
		}

		[ClipperCallingConvention(new string[] { })]
		public override string GetItemFuncNo(params __Usual[] args)
		{
            // Reads from the row set by GetItems, which selects article_func_no.
            return global::Library.Functions.FromDBToString(this.oCurrentQuery.FieldGetByName("article_func_no"));
		}

		[ClipperCallingConvention(new string[] { })]
		public override TreeItemDesc GetLevelValue(params __Usual[] args)
		{
			// A level row is always described by a TreeItemDesc built with 1. Item rows use 2 in
			// GetItemValue.
			TreeItemDesc result = new TreeItemDesc(new __Usual[]
			{
				1
			});
			return result;
		}

		[ClipperCallingConvention(new string[] { })]
		public override string GetItemId(params __Usual[] args)
		{
			// Like the other item getters, this reads the current row of the GetItems query.
			__Usual nID = this.oCurrentQuery.FieldGetByName("article_id");
			return Functions.AllTrim(Functions.AsString(nID));
		}

		[ClipperCallingConvention(new string[] { })]
		public override string GetItemParentLevelId(params __Usual[] args)
		{
			__Usual nLevelID = this.oCurrentQuery.FieldGetByName("level_id");
			return Functions.AllTrim(Functions.AsString(nLevelID));
		}

		public override bool GetItems(string cString)
		{
			// A non-empty cString replaces the whole default SQL rather than being appended to it.
			// It must still return the columns the item getters read: article_id, name,
			// article_func_no and level_id.
			string sql = "SELECT article_id, name, article_func_no, level_id FROM article";
			if(!Functions.Empty(cString))
			{
				sql = cString;
			}
			this.oCurrentQuery = new SQLQuery(this.oProject.Connection, sql, new __Array(new __Usual[]
			{
				this.oProject.Number
			}));
			bool result;
			if (!this.oCurrentQuery.Success)
			{
				this.oCurrentQuery.Close();
				result = false;
			}
			else
			{
				this.oCurrentQuery.GoTop();
				result = true;
			}
			return result;
		}

		[ClipperCallingConvention(new string[] { })]
		public override string GetItemTextValue(params __Usual[] args)
		{
			__Usual cNo = this.oCurrentQuery.FieldGetByName("article_func_no");
			__Usual cName = this.oCurrentQuery.FieldGetByName("name");
			// Only the number is trimmed here. For example, no " 12 " and name "Pump" give "12 -
			// Pump". GetLevelTextValue trims both parts.
			return Functions.AllTrim(global::Library.Functions.FromDBToString(cNo)) + " - " + global::Library.Functions.FromDBToString(cName);
		}

		[ClipperCallingConvention(new string[] { })]
		public override string GetParentLevelId(params __Usual[] args)
		{
			// Reads the parent column of the GetLevels query.
			__Usual parent = this.oCurrentQuery.FieldGetByName("parent");
			return Functions.AllTrim(Functions.AsString(parent));
		}

		[ClipperCallingConvention(new string[] { })]
		public override TreeItemDesc GetItemValue(params __Usual[] args)
		{
			// Carries the item's function number by filling FuncNo from the same current row.
			TreeItemDesc result = new TreeItemFuncNoDesc(new __Usual[]
			{
				2
			})
			{
				FuncNo = this.GetItemFuncNo(new __Usual[0])
			};
			return result;
		}

		[ClipperCallingConvention(new string[] { })]
		public override string GetLevelId(params __Usual[] args)
		{
			// "id" is the alias given to level_id in the GetLevels query.
			__Usual nID = this.oCurrentQuery.FieldGetByName("id");
			return Functions.AllTrim(Functions.AsString(nID));
		}

		[ClipperCallingConvention(new string[] { })]
		public override string GetLevelTextValue(params __Usual[] args)
		{
			__Usual nrNo = this.oCurrentQuery.FieldGetByName("no");
			__Usual nrName = this.oCurrentQuery.FieldGetByName("name");
			return Functions.AllTrim(Functions.AsString(nrNo)) + " - " + Functions.AllTrim(Functions.AsString(nrName));
		}

		public virtual __Array LevelNames
		{
			get
			{
				__Array result;
				// Only an empty cache triggers a query, so a table with no names leaves the cache
				// empty and the next access queries again.
				if (Functions.Empty(this.aLevelNames))
				{
					SQLQuery _SqlQ = new SQLQuery(this.oProject.Connection, "SELECT name FROM article_func_structure_name ORDER BY no", new __Array(new __Usual[0]));
					// Returns null on a failed query and leaves the cache unset.
					if (!_SqlQ.Success)
					{
						_SqlQ.Close();
						result = null;
						return result;
					}
					// Names are appended in the table's no order, so position in the array follows
					// that column.
					this.aLevelNames = new __Array(new __Usual[0]);
					while (!_SqlQ.EOF)
					{
						Functions.AAdd(this.aLevelNames, global::Library.Functions.FromDBToString(_SqlQ.FieldGetByName("name")));
						_SqlQ.Skip(1);
					}
					_SqlQ.Close();
				}
				result = this.aLevelNames;
				return result;
			}
		}

		public virtual void MoveArticle(int nArticleID, int nLevelID)
		{
			// Does nothing unless both ids are positive and the user's EquipmentRights equals 1.
			// The caller gets no signal either way.
			if (nArticleID > 0 && nLevelID > 0 && this.oProject.User.EquipmentRights == 1)
			{
				// Setting no to NULL clears the article's number when it moves to the new level.
				SQLQuery _SqlQ = new SQLQuery(this.oProject.Connection, "UPDATE article SET level_id=?, no=NULL WHERE article_id=?", new __Array(new __Usual[]
				{
					nLevelID,
					nArticleID
				}), false);
				_SqlQ.Close();
			}
		}

		public virtual __Array NewArticle(int nLevelID, ListWindowCommon ListWin)
		{
			__Array result;
			// A level id of 0 returns null before any pointer change or article creation.
			if (nLevelID == 0)
			{
				result = null;
			}
			else
			{
				this.oProject.ShellWindow.Pointer = new Pointer(new __Usual[]
				{
					5
				});
				// The article is saved before any window opens, so the window loads a stored
				// record.
				Article oNewArticle = new Article(0, this.oProject, null, false);
				oNewArticle.ArticleFuncLevel = nLevelID;
			    var responsibilities = oProject.User.WritableResponsibilities;
			    // Uses the first writable responsibility of the user, or an empty string if the
			    // user has none.
			    oNewArticle.Responsibility = responsibilities.Length > 0 ? responsibilities[0].Item1 : string.Empty;
				bool flag = oNewArticle.Save();
				ArticleWindow articleWindow;
				// On a failed save, the pointer is restored and null is returned, and no window is
				// created.
				if (flag)
				{
					articleWindow = new ArticleWindow(new __Usual[]
					{
						this.oProject.ShellWindow,
						new __Usual(this.oProject)
					});
					articleWindow.ListWindow = ListWin;
					articleWindow.Load(oNewArticle, false, true);
					articleWindow.Show(new __Usual[0]);
				}
				else
				{
					this.oProject.ShellWindow.Pointer = new Pointer(new __Usual[]
					{
						6
					});
					result = null;
					return result;
				}
				this.oProject.ShellWindow.Pointer = new Pointer(new __Usual[]
				{
					6
				});
				// The result pairs the saved article with the window showing it, in that order.
				result = new __Array(new __Usual[]
				{
					new __Usual(oNewArticle),
					articleWindow
				});
			}
			return result;
		}

		public virtual __Array OfferedArticleStatuses
		{
			get
			{
				__Array result;
				// The flag rather than the array's content decides whether to query, so an empty
				// status list is not read again.
				if (this.lOfferedArticleStatusesRead)
				{
					result = this.aOfferedArticleStatuses;
				}
				else
				{
					this.aOfferedArticleStatuses = new __Array(new __Usual[0]);
					// The flag is set before the query runs, so the read happens at most once per
					// instance. If the query fails, this call and later ones get empty arrays.
					this.lOfferedArticleStatusesRead = true;
					SQLQuery _SqlQ = new SQLQuery(this.oProject.Connection, "SELECT status FROM offered_article_status ORDER BY number", new __Array(new __Usual[0]), false);
					if (!_SqlQ.Success)
					{
						result = new __Array(new __Usual[0]);
						return result;
					}
					while (!_SqlQ.EOF)
					{
						Functions.AAdd(this.aOfferedArticleStatuses, _SqlQ.FieldGetByName("status"));
						_SqlQ.Skip(1);
					}
					_SqlQ.Close();
					result = this.aOfferedArticleStatuses;
				}
				return result;
			}
		}

		public virtual __Usual OpenArticle(Article oArticle, ListWindowCommon oListWindow)
		{
			__Usual result;
			// Returns false for a null article or one with an empty ID. When a window is opened,
			// the result is NIL instead.
			if (oArticle == null || Functions.Empty(oArticle.ID))
			{
				result = false;
			}
			else
			{
				this.oProject.ShellWindow.Pointer = new Pointer(new __Usual[]
				{
					5
				});
				ArticleWindow formActicle = new ArticleWindow(new __Usual[]
				{
					this.oProject.ShellWindow,
					new __Usual(this.Project)
				});
				// The article is loaded before ListWindow is assigned, the reverse of the order
				// used in NewArticle.
				formActicle.Load(oArticle, false, true);
				formActicle.ListWindow = oListWindow;
				global::Library.Functions.CenterWin(new __Usual[]
				{
					formActicle
				});

				formActicle.Show(new __Usual[0]);
				this.oProject.ShellWindow.Pointer = new Pointer(new __Usual[]
				{
					6
				});
				result = __Usual._NIL;
			}
			return result;
		}

		public virtual void OpenTenderArticle(TenderArticle oTenderArticle, ListWindowCommon oListWindow)
		{
			if (!Functions.Empty(oTenderArticle))
			{
				this.oProject.ShellWindow.Pointer = new Pointer(new __Usual[]
				{
					5
				});
				// This view window receives the tender article through its constructor and is not
				// given it through Load.
				TenderArticleViewWindow formArticle = new TenderArticleViewWindow(new __Usual[]
				{
					this.oProject.ShellWindow,
					new __Usual(this.oProject),
					new __Usual(oTenderArticle)
				});
				formArticle.ListWindow = oListWindow;
				formArticle.Show(new __Usual[0]);
				this.oProject.ShellWindow.Pointer = new Pointer(new __Usual[]
				{
					6
				});
			}
		}

		public virtual void OpenArticleFromOccurrence(RoomArticleOccurrence oOccurrence, ListWindowCommon oListWindow)
		{
			if (Functions.Empty(oOccurrence))
			{
				return;
			}
			// An occurrence with neither an article nor a nonzero OfferedArticleID opens nothing.
			if(Functions.Empty(oOccurrence.Article) && oOccurrence.OfferedArticleID == 0)
			{
				return;
			}
			// An offered article takes precedence over a plain article. If the occurrence has an
			// article, a nonzero OfferedArticleID and an empty OfferedArticle, the else branch
			// passes the article to OpenArticle.
			if (!Functions.Empty(oOccurrence.OfferedArticle))
			{
				OfferedArticle oa = oOccurrence.OfferedArticle;
			    int i = oOccurrence.OfferedArticleID;
                // The agreement's ID and the offered article id together select the
                // agreement_article row whose values are displayed.
                int p = ((DBRecord) oOccurrence.OfferedArticle.Agreement).ID;

				SQLQuery _q = new SQLQuery(oProject.Connection,
				    "SELECT * FROM agreement_article WHERE offered_article_id=? and agreement_id=?", new __Array(new __Usual[] {i, p}), false);
				// When no matching row exists, the query is closed and no window is shown.
				if (!_q.Success || _q.EOF)
				{
					_q.Close();
				}
				else
				{
					// These assignments overwrite the in-memory offered article, including its
					// agreement number, with the values stored for this agreement before display.
					oa.ModelNo = global::Library.Functions.FromDBToString(_q.FieldGetByName("article_no"));
					oa.Name = global::Library.Functions.FromDBToString(_q.FieldGetByName("article_name"));
					oa.ModelName = global::Library.Functions.FromDBToString(_q.FieldGetByName("article_model"));
					oa.Fabricate = global::Library.Functions.FromDBToString(_q.FieldGetByName("fabricate"));
					oa.SupplierName = global::Library.Functions.FromDBToString(_q.FieldGetByName("supplier_name"));
					oa.Comment = global::Library.Functions.FromDBToString(_q.FieldGetByName("comment"));
					oa.Agreement.No = global::Library.Functions.FromDBToString(_q.FieldGetByName("agreement_no"));
					oa.Status = global::Library.Functions.FromDBToString(_q.FieldGetByName("oa_status"));
					_q.Close();

					// The window gets the NOPRICE symbol and is made read-only before loading, so
					// the offered article is shown without editing.
					OfferedArticleSpesificationWindow of = 
                        new OfferedArticleSpesificationWindow(oProject.ShellWindow,oProject,oListWindow,new __Symbol("NOPRICE"));
					of.SetReadOnly(true);
					of.Load(oa, false, true);
					of.Show(new __Usual[0]);
				}
			}
			else
			{
				OpenArticle(oOccurrence.Article, oListWindow);
			}
		}

		public virtual void OpenTenderArticleSpesification(TenderArticle oTenderArticle, ListWindowCommon oListWindow)
		{

			if (!Functions.Empty(oTenderArticle))
			{
				this.oProject.ShellWindow.Pointer = new Pointer(new __Usual[]
				{
					5
				});

				// Unlike the view in OpenTenderArticle, this window is given the tender article
				// through Load after construction.
				TenderArticleSpesificationWindow formArticle =
					new TenderArticleSpesificationWindow(oProject.ShellWindow,oProject);
				formArticle.ListWindow = oListWindow;
				formArticle.Load(oTenderArticle, false, true);
				formArticle.Show(new __Usual[0]);
				this.oProject.ShellWindow.Pointer = new Pointer(new __Usual[]
				{
					6
				});
			}
		}

		public virtual void ShowArticleLog(Torvoza.Galtenix.Classes.Article oArticle)
		{
			// A null article opens no log window.
			if (oArticle == null)
			{
			}
			else
			{
                LogViewWindowItem formLog = new LogViewWindowItem(oProject.ShellWindow,oProject,
                    "ENUM_LOG_VIEW_TYPE_ARTICLE",oArticle);
				formLog.Show(new __Usual[0]);
			}
		}

		public virtual bool UpdateLevelInDB(string cParentItem, string cName, string cNumber)
		{
			// The value passed as cParentItem is bound to level_id, so it selects the level being
			// updated. Only no and name change, and the parent is left as stored.
			SQLQuery _SqlQ = new SQLQuery(this.oProject.Connection, "UPDATE article_func_structure SET no = ?, name = ? WHERE level_id = ?", new __Array(new __Usual[]
			{
				cNumber,
				cName,
				cParentItem
			}), __Usual._NIL);
			// Success is read before Close so the result reflects the UPDATE itself.
			bool success = _SqlQ.Success;
			_SqlQ.Close();
			return success;
		}

	}
}
