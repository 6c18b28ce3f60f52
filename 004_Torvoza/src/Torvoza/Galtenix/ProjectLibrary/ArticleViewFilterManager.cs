/*
 * Resolves which view filter applies to an article by mapping its function level to a view type
 * and caching one filter per view type. GetViewFilter loads level rows from article_func_structure
 * on first use. It then walks a level's parent chain until a non-empty view type is found, and
 * returns the cached filter for that type or creates one. The list overload merges the distinct
 * filters of several articles into one collection. The Notify methods keep both caches current:
 * set, rename and remove force the level rows to reload, and changed, rename and remove drop the
 * cached filter for that type.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.Internal;
using Vulcan.Windows;
using Torvoza.Galtenix.Language;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Caching;

namespace Torvoza.Galtenix.ProjectLibrary
{
	/// <summary>The LevelData class.</summary>
    
	internal class LevelData
	{
		private int nLevelID;

		private int nParentLevelID;

		private string cViewType;

		public LevelData(int nLevelID, int nParentLevelID, string cViewType)
		{
			this.cViewType = "";
			this.nLevelID = nLevelID;
			this.nParentLevelID = nParentLevelID;
			this.cViewType = cViewType;
		}

		public virtual int LevelID
		{
			get
			{
				int result;
				result = nLevelID;
				return result;
			}
		}

		public virtual string ViewType
		{
			get
			{
				string result;
				result = cViewType;
				return result;
			}
		}

		public virtual int ParentLevelID
		{
			get
			{
				int result;
				result = nParentLevelID;
				return result;
			}
		}
	}

	/// <summary>The ArticleViewFilterManager class.</summary>
    
	public class ArticleViewFilterManager : IViewFilterManager
	{
		private Project oProject;

		/// <summary>
		/// Level rows keyed by level ID, filled by LoadLevelData and used by FindViewTypeForLevel
		/// to follow parent links.
		/// </summary>
		private Dictionary<int, LevelData> oLevelDataDict;

		/// <summary>
		/// One filter per view type, created on first request and dropped by the Notify methods so
		/// the next request builds a new one.
		/// </summary>
		private Dictionary<string, IDynamicCacheFilter> oViewType2FilterDict;

		/// <summary>
		/// False until LoadLevelData succeeds; the Notify methods reset it so the next lookup reads
		/// the level rows again.
		/// </summary>
		private bool lLevelDataLoaded;

		public ArticleViewFilterManager(Project oProject) : base()
		{
			this.oProject = oProject;
			oLevelDataDict = new Dictionary<int, LevelData>();
			oViewType2FilterDict = new Dictionary<string, IDynamicCacheFilter>();
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual List<string> GetAllViewTypes(params __Usual[] _p)
		{
			List<string> Result = default;
			SQLQuery oQuery;
			List<string> lstViewTypes;
			lstViewTypes = new List<string>();
			// Types come back sorted alphabetically; if the query fails the list is returned empty
			// rather than null.
			oQuery = new SQLQuery(oProject.Connection, "SELECT type FROM article_view_type ORDER BY type", (__Array)null, (__Usual) false);
			if (oQuery.Success)
			{
				while (!oQuery.EOF)
				{
					lstViewTypes.Add((string) oQuery.FieldGetStringByName("type"));
					oQuery.Skip(1);
				}
			}
			Result = lstViewTypes;
			return Result;
		}

		public virtual void NotifyViewFilterSet()
		{
			// Only the level rows are marked stale here; the cached filters stay.
			lLevelDataLoaded = false;
		}

		public virtual IDynamicCacheFilter GetViewFilter(Article oArticle)
		{
			IDynamicCacheFilter Result = default;
			string cViewType;
			ArticleViewFilter oFilter;
			cViewType = "";
			if (Functions.Empty(oArticle))
			{
				Result = null;
			}
			else
			{
				// This can throw when the article's level ID is still unknown after a reload; it
				// returns an empty string when the level rows cannot be loaded.
				cViewType = GetViewTypeForArticleLevel(oArticle.ArticleFuncLevel);
				if (Functions.Empty(cViewType))
				{
					Result = null;
				}
				else
				{
					// Reusing the cached filter means all articles with the same view type share
					// one filter instance.
					if (oViewType2FilterDict.ContainsKey(cViewType))
					{
						Result = oViewType2FilterDict[cViewType];
					}
					else
					{
						oFilter = new ArticleViewFilter(oProject);
						oFilter.SetViewType(cViewType);
						oViewType2FilterDict.Add(cViewType, oFilter);
						Result = oFilter;
					}
				}
			}
			return Result;
		}

		public virtual IDynamicCacheFilter GetViewFilter(List<Article> oArticles)
		{
			IDynamicCacheFilter Result = default;
			DynamicCacheFilterCollection oCacheFilter;
			Article oArticle;
			List<string> cViewTypeList;
			if (oArticles is null)
			{
				Result = null;
			}
			else
			{
				// A single article returns its own filter, which may be null, not a collection; an
				// empty list skips the loop (nEnd is -1) and returns an empty collection.
				if (oArticles.Count == 1)
				{
					oArticle = oArticles[0];
					Result = GetViewFilter(oArticle);
				}
				else
				{
					oCacheFilter = new DynamicCacheFilterCollection();
					cViewTypeList = new List<string>();
					int nEnd = (int) (checked(oArticles.Count - 1));
					int nIndex = (int) 0;
                    while (nIndex <= nEnd)
					{
						oArticle = oArticles[nIndex];
						IDynamicCacheFilter oArticleFilter = GetViewFilter(oArticle);
						if (!Functions.Empty(oArticleFilter))
						{
							// Articles sharing a view type get the same cached filter, so only the
							// first one is added to the collection.
							if (!cViewTypeList.Contains(oArticleFilter.ViewType))
							{
								cViewTypeList.Add(oArticleFilter.ViewType);
								oCacheFilter.AddFilter(oArticleFilter);
							}
						}
                        nIndex = (int) (checked(nIndex + 1));
                    }
					Result = oCacheFilter;
				}
			}
			return Result;
		}

		public virtual void NotifyViewFilterChanged(IDynamicCacheFilter oFilter)
		{
			// Only the cached filter is dropped; the level rows are not reloaded for a content
			// change.
			if (oViewType2FilterDict.ContainsKey(oFilter.ViewType))
			{
				oViewType2FilterDict.Remove(oFilter.ViewType);
			}
		}

		public virtual void NotifyViewFilterRenamed(string cOldViewType, string cNewViewType)
		{
			// The level rows store view type names, so they are read again to pick up the new
			// name.
			lLevelDataLoaded = false;
			if (oViewType2FilterDict.ContainsKey(cOldViewType))
			{
				oViewType2FilterDict.Remove(cOldViewType);
			}
		}

		public virtual void NotifyViewFilterRemoved(string cViewType)
		{
			lLevelDataLoaded = false;
			if (oViewType2FilterDict.ContainsKey(cViewType))
			{
				oViewType2FilterDict.Remove(cViewType);
			}
		}

		/// <summary>
		/// Example: level 5 has no view type and its parent 2 has "Electric", so the result is
		/// "Electric". A chain that reaches parent -1 without a view type gives an empty string. A
		/// parent ID missing from oLevelDataDict throws from the dictionary indexer.
		/// </summary>
		private string FindViewTypeForLevel(LevelData oData)
		{
			string Result = default;
			if (!Functions.Empty(oData.ViewType))
			{
				Result = oData.ViewType;
			}
			else if ((int) oData.ParentLevelID == -1)
			{
				Result = string.Empty;
			}
			else
			{
				LevelData oParent;
				oParent = oLevelDataDict[oData.ParentLevelID];
				Result = FindViewTypeForLevel(oParent);
			}
			return Result;
		}

		private string GetViewTypeForArticleLevel(int nLevelID)
		{
			string Result = default;
			LevelData oData;
			if (!lLevelDataLoaded)
			{
				if (!LoadLevelData())
				{
					Result = "";
					return Result;
				}
			}
			// An unknown ID may belong to a level added since the last load, so one reload is
			// tried before throwing.
			if (!oLevelDataDict.ContainsKey(nLevelID))
			{
				LoadLevelData();
				if (!oLevelDataDict.ContainsKey(nLevelID))
				{
					throw new Exception(string.Format("Could not find level data for level with ID: {0}", nLevelID));
				}
			}
			oData = oLevelDataDict[nLevelID];
			Result = FindViewTypeForLevel(oData);
			return Result;
		}

		private bool LoadLevelData()
		{
			bool Result = default;
			string cSQL;
			SQLQuery oQuery;
			LevelData oData;
			// coalesce turns a NULL parent into -1, the root marker that FindViewTypeForLevel
			// stops at.
			cSQL = "SELECT level_id, coalesce(parent, -1) AS parent, view_type FROM article_func_structure";
			oQuery = new SQLQuery(oProject.Connection, cSQL, new __Array(), (__Usual) false);
			if (!oQuery.Success)
			{
				Result = false;
			}
			else
			{
				// Clearing happens only after a successful query, so a failed reload keeps the
				// previous rows; a duplicate level_id would throw from Add.
				oLevelDataDict.Clear();
				while (!oQuery.EOF)
				{
					oData = new LevelData((int) oQuery.FieldGetIntByName("level_id"), (int) oQuery.FieldGetIntByName("parent"), (string) oQuery.FieldGetStringByName("view_type"));
					oLevelDataDict.Add(oData.LevelID, oData);
					oQuery.Skip(1);
				}
				oQuery.Close();
				lLevelDataLoaded = true;
				Result = true;
			}
			return Result;
		}
	}
}
