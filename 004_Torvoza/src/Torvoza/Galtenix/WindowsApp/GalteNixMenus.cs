/*
 * Builds two context menus used with article quantities, and each one attaches the article behind
 * an item as Cargo on a HyperLabelWithCargo. ArticleQuantitySwitchSubMenu.Recreate queries
 * articles related to an occurrence's article. It appends a switch item for each one the user may
 * see, then adds fixed items whose enabling depends on the user's permission on the root article.
 * ArticleQuantityMenuExistingEquipment starts with two fixed entries and a separator.
 * RebuildFromArray then swaps the equipment entries below them, using aIds to find the previous
 * ones. Both menus number their dynamic items from an incrementing nMenuIDCount.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.Windows;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using VulcanRTFuncs;
using Colle = System.Collections.Generic;
using Action = Torvoza.Galtenix.Classes.Action;

namespace Torvoza.Galtenix.WindowsApp
{
    /// <summary>The ArticleQuantitySwitchSubMenu class.</summary>
    public class ArticleQuantitySwitchSubMenu : DynamicMenu
    {
        /// <summary>
        /// Source of IDs for switch items, incremented before each use and not reset by Recreate,
        /// so IDs keep growing across calls.
        /// </summary>
        protected int nMenuIDCount;

        [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
        public ArticleQuantitySwitchSubMenu(params __Usual[] a) : base(a)
        {
        }

		public virtual void Recreate(ArticleOccurrence oAO)
		{
			SQLQuery oQuery;
			Article oRootArticle;
			string cAdditionalWhereClause;
			__Array aQueryParams;
			bool lAppend;
			oRootArticle = oAO.Article;
			cAdditionalWhereClause = "";
			lAppend = false;
			// True only for a RoomArticleOccurrence whose SubArticle is set; this picks both the
			// query and whether the fixed items are added.
			var IsArticleOccurrenceWithSubArticle = Functions.IsInstanceOf(oAO, "ROOMARTICLEOCCURRENCE") && ((RoomArticleOccurrence) oAO).SubArticle;
			if (IsArticleOccurrenceWithSubArticle)
			{
				// Selects the children of the original article's parent, or of the article itself
				// when it has no parent, plus the original article. Both placeholders get the
				// occurrence ID.
				cAdditionalWhereClause = " WHERE article_id IN (SELECT child_id FROM article_children WHERE parent_id = (SELECT COALESCE(parent_id, article_id) FROM article WHERE article_id=get_original_article_id(?))) OR article_id = get_original_article_id(?) ORDER BY article_func_no";
				aQueryParams = new __Array(((RoomArticleOccurrence) oAO).OccurrenceID, ((RoomArticleOccurrence) oAO).OccurrenceID);
			}
			else
			{
				// Selects the root article's parents and children; both placeholders get the root
				// article ID.
				cAdditionalWhereClause = " WHERE article_id IN (SELECT parent_id FROM article_children WHERE child_id = ? UNION SELECT child_id FROM article_children WHERE parent_id = ?) ORDER BY article_func_no";
				aQueryParams = new __Array(oRootArticle.ID, oRootArticle.ID);
			}
			oQuery = new SQLQuery(oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " + " FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " + cAdditionalWhereClause, aQueryParams, (__Usual) false);
			if (oQuery.Success)
			{
				while (!oQuery.EOF)
				{
					// Set for any returned row, even one filtered out below, so the separator can
					// appear without switch items above it.
					lAppend = true;
					Article art = new Article((int) oQuery.FieldGetIntByName("article_id"), oProject);
					art.Load(oQuery);
					// Requires responsibility permission level 2 and leaves out the root article,
					// since switching to itself is not offered.
					if (oProject.User.HasResponsibilityPermission(art.Responsibility, 2) && art.ID != oRootArticle.ID)
					{
						AppendSwitchArticleItem(art);
					}
					oQuery.Skip(1);
				}
			}
			// Fixed items are added only outside the sub-article case, with a separator above them
			// only when the query returned rows.
			if (!IsArticleOccurrenceWithSubArticle)
			{
				if (lAppend)
				{
					AppendItem(-1, (__Usual) 2);
				}
				AppendItem((__Usual) 1389);
				AppendItem(-1, (__Usual) 2);
				AppendItem((__Usual) 1373);
				// Items 1373 and 1389 are always appended in this branch, but they are enabled
				// only with level 1 permission on the root article.
				if (oProject.User.HasResponsibilityPermission(oRootArticle.Responsibility, 1))
				{
					EnableItem((__Usual) 1373);
					EnableItem((__Usual) 1389);
				}
			}
		}

		public virtual void AppendSwitchArticleItem(Article oArticle)
		{
			// Incremented before use, so starting from 0 the first switch item gets ID 1.
			nMenuIDCount = (int) (checked((__Usual) (nMenuIDCount + 1)));
			Action oAction;
			string cSwitch = "";
			cSwitch = oArticle.ArticleNumber + " - " + oArticle.Name;
			// Example caption: "A100 - Pump", or "A100 - Pump - X1" when the BIM ID is X1.
			if (!Functions.Empty(oArticle._BimID))
			{
				cSwitch += " - " + oArticle._BimID;
			}
			var oLabel = new HyperLabelWithCargo(Functions.String2Symbol("SwitchArticleWith"), cSwitch, __Usual._NIL, cSwitch) { Cargo = oArticle };
			oAction = new Action(nMenuIDCount, 132, 0, "", 3, nPermissionGroup, oLabel);
			this.AppendItem(oAction);
			this.EnableItem(nMenuIDCount);
		}
    }

    /// <summary>The ArticleQuantityMenuExistingEquipment class.</summary>
    public class ArticleQuantityMenuExistingEquipment : _Menu
    {
        /// <summary>
        /// IDs of the entries added by RebuildFromArray, read by the next rebuild to delete them;
        /// the constructor's fixed entries are not in it.
        /// </summary>
        protected __Array aIds;

        protected int nMenuIDCount;

        /// <summary>
        /// The occurrence's existing equipment: register new equipment on it, assign existing equipment to it, and below
        /// them the equipment RebuildFromArray lists. (oProject, nPermissionGroup)
        /// </summary>
        [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
        public ArticleQuantityMenuExistingEquipment(params __Usual[] a) : base(a)
        {
            aIds = new __Array();
            Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_REGISTER_NEW"), new __Symbol("ASSIGNNEWEXISTINGEQUIPEMENTTOOCCURRENCE"), (__Usual) 3, true, (__Usual) 3);
            Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_ASSIGN_TO_EXISTING"), new __Symbol("ASSIGNEXISTINGEQUIPMENTTOOCCURRENCE"), (__Usual) 3, true, (__Usual) 3);
            // This separator splits the fixed entries from the equipment list that
            // RebuildFromArray manages.
            AppendItem(new __Usual(-1));
        }

		public virtual void RebuildFromArray(__Array a)
		{
		    uint i;
		    // Removes the entries from the previous rebuild; i is 1-based and converted to a
		    // 0-based index.
		    for (i = 1u; i <= Functions.ALen(aIds); ++i)
		    {
		        DeleteItem(aIds.__GetElement((int) (checked((int) i - 1))));
		    }
		    uint j;
		    j = Functions.ALen(a);
		    // An empty array still shows one placeholder entry, and its ID goes into aIds so the
		    // next rebuild removes it.
		    if ((int) j == 0)
		    {
		        Functions.AAdd(aIds, Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_NON_CHOOSEN"), new __Symbol("FOO"), (__Usual) 3, false, (__Usual) 3));
		    }
		    for (i = 1u; i <= j; ++i)
		    {
		        ExistingArticle oArticle;
		        string cManufactureModel = "";
		        // Each element must hold an ExistingArticle, or the cast fails.
		        oArticle = (ExistingArticle) __Usual.ToObject(a.__GetElement((int) (checked((int) i - 1))));
		        nMenuIDCount = (int) (checked((__Usual) (nMenuIDCount + 1)));
		        // Manufacture "Alpha" and Model "X2" give "Alpha/X2"; if either is empty, only the
		        // other is used, with no slash.
		        cManufactureModel = string.Concat(oArticle.Manufacture, (object) (!Functions.Empty(oArticle.Manufacture) && !Functions.Empty(oArticle.Model) ? "/" : ""), oArticle.Model);
		        // Example caption: "Pump (Alpha/X2)[R-17]", or "Pump[R-17]" when both manufacture
		        // and model are empty.
		        __Usual[] aLabelArgs = new __Usual[4]
		        {
                    new __Symbol("OPENEXISTINGARTICLE"),
                    oArticle.Name + (!Functions.Empty(cManufactureModel) ? " (" + cManufactureModel + ")" : "") + "[" + oArticle.RegistrationNo + "]", 
                    __Usual._NIL, 
                    oArticle.Name
		        };
		        HyperLabelWithCargo oLabel;
		        oLabel = new HyperLabelWithCargo(aLabelArgs)
		        {
		            Cargo = oArticle
		        };
		        
		        // Same argument layout as the switch menu's Action, except the permission group is
		        // fixed at 3 rather than taken from nPermissionGroup.
		        var aActionArgs = new __Usual[7]
		        {
                    nMenuIDCount,
                    132,
                    0,
                    "",
                    3,
                    3,
                    oLabel
		        };
		        var oAction = new Action(aActionArgs);
		        
		        AppendItem(oAction);
		        __Usual[] aEnableArgs = new __Usual[1]
		        {
                    nMenuIDCount
		        };
		        EnableItem(aEnableArgs);

		        // Recorded so the next RebuildFromArray deletes this entry.
		        Functions.AAdd(aIds, nMenuIDCount);
		    }
		}
    }
}
