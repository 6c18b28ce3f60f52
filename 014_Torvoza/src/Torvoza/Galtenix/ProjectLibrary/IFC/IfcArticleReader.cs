using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Vulcan;
using Torvoza.Galtenix.Library;
using Functions = VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary.IFC;

namespace Torvoza.Galtenix.ProjectLibrary.ArticleVisitor
{
    /// <summary>
    /// Reads the equipment of the project's model for the equipment lists: a room's planned
    /// equipment merged with the elements the model places in it (the room's IFC tab).
    /// </summary>
    public class IfcArticleReader : IfcReader
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public IfcArticleReader(params __Usual[] aArgs) : base(aArgs)
        {
        }

        /// <summary>
        /// One IfcRoomArticleOccurrence per article of the room: the planned ones (their quantity)
        /// with the model's elements of that article in the room (drawn), then the articles the
        /// model has in the room without a planned occurrence.
        /// </summary>
        public virtual __Array GetRoomArticleOccurrence(DBItem oRoom)
        {
            __Array aDbResult = _GetDbIfcEquipmentInRoom(oRoom as Room, null, false, false);
            __Array aModelResult = _GetIfcEquipmentInRoom(oRoom, null);
            return _MergeIfcArticleOccurrences(aDbResult, aModelResult);
        }

        /// <summary>
        /// The rooms an article (or the article of an IFC element type) is planned in, one
        /// IfcRoomArticleOccurrence per room with the room's IFC space read, merged with the
        /// model's elements of the article or type (drawn) — the article module's IFC views.
        /// </summary>
        public virtual __Array GetArticleOccurrencePlanned(DBItem oItem)
        {
            Article oArticle = oItem as Article;
            if (oArticle == null && oItem is IfcElementType)
            {
                oArticle = ((IfcElementType)oItem).Article;
            }
            __Array aDbResult = oArticle == null ? new __Array() : _GetDbIfcEquipmentInRoom(null, oArticle, false, true);
            __Array aModelResult = oConnection == null || oItem == null ? new __Array() : _GetIfcEquipmentInRoom(null, oItem);
            return _MergeIfcArticleOccurrences(aDbResult, aModelResult);
        }

        /// <summary>
        /// The element types of the model of the IFC type cType (a node of the article tree's
        /// "articles in BIM" level): GlobalId, name and BIM id (the configured IfcElementType
        /// BimID), each with the article of the same BIM id when the database has one.
        /// </summary>
        public virtual __Array GetAllIfcElementType(string cType)
        {
            __Array aRes = new __Array();
            if (oConnection == null || oConnection.Configuration == null || string.IsNullOrEmpty(cType))
            {
                return aRes;
            }
            IfcConfigurationAttribute oBimId = oConnection.Configuration.GetAttribute("IfcElementType", "BimID");
            string cSelect = "GlobalId, Name->element_name" + (oBimId == null ? "" : ", " + oBimId.GetEdmiSelect(""));
            edmiNET.edmiCOM.QueryResult oQ = oConnection.Query.SelectInstances(cType, cSelect, "", 0, 0, "", "", "", 32768);
            if (!oConnection.Success() || oQ.NumberOfRows == 0)
            {
                return aRes;
            }
            Dictionary<string, IfcElementType> oByBimId = new Dictionary<string, IfcElementType>();
            for (long n = 0; n < oQ.NumberOfRows; n++)
            {
                IfcElementType oType = new IfcElementType(oQ.RowInstanceId(n), oProject);
                oType.GUID = oQ.CellTextByName(n, "GlobalId");
                oType.Name = oQ.CellTextByName(n, "element_name");
                oType._BIMID = oBimId == null ? oType.GUID : oQ.CellTextByName(n, oBimId.SelectAs);
                if (!string.IsNullOrEmpty(oType._BIMID))
                {
                    oByBimId[oType._BIMID] = oType;
                }
                Functions.AAdd(aRes, new __Usual(oType));
            }
            if (oByBimId.Count > 0)
            {
                __Array aParams = new __Array();
                StringBuilder cIn = new StringBuilder();
                foreach (string cBimId in oByBimId.Keys)
                {
                    Functions.AAdd(aParams, cBimId);
                    cIn.Append(cIn.Length == 0 ? "?" : ", ?");
                }
                // the columns the article is loaded from (as _MergeIfcArticleOccurrences reads them)
                SQLQuery oDb = new SQLQuery(oProject.Connection,
                    "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " +
                    " FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code WHERE COALESCE(a.bim_id,a.article_func_no) IN (" + cIn + ")", aParams, false);
                while (oDb.Success && !oDb.EOF)
                {
                    Article oArticle = new Article((int)oDb.FieldGetByName("article_id"), oProject, oDb, true);
                    IfcElementType oType;
                    if (oByBimId.TryGetValue(oArticle.BimID, out oType) && oType.Article == null)
                    {
                        oType.Article = oArticle;
                    }
                    oDb.Skip(1);
                }
                oDb.Close();
            }
            return aRes;
        }

        /// <summary>
        /// Makes an article in level nLevel for each element type (IFC...TYPE entity) of the IFC
        /// STEP files that the level has no article of yet (same BIM id = the type's GlobalId):
        /// name = the type's name (its GlobalId when it has none), BIM id = its GlobalId, with the
        /// first budget group and responsibility of the project's lists. Returns the number made.
        /// </summary>
        public virtual int ImportArticles(int nLevel, __Array aFilePaths, object oOwner, __Array aBudgetGroups, __Array aResponsibilities)
        {
            int nCount = 0;
            Regex oTypeLine = new Regex(@"^#\d+\s*=\s*IFC(?!REL)\w*TYPE\s*\(\s*'([^']*)'\s*,[^,]*,\s*(?:'([^']*)'|\$)", RegexOptions.IgnoreCase);
            string cBudgetGroup = _FirstCode(aBudgetGroups);
            string cResponsibility = _FirstCode(aResponsibilities);
            HashSet<string> oKnown = new HashSet<string>();
            SQLQuery oDb = new SQLQuery(oProject.Connection, "SELECT bim_id FROM article WHERE level_id = ? AND bim_id IS NOT NULL",
                new __Array(new __Usual[] { nLevel }), false);
            while (oDb.Success && !oDb.EOF)
            {
                oKnown.Add(oDb.FieldGetStringByName("bim_id"));
                oDb.Skip(1);
            }
            oDb.Close();
            for (int i = 0; i < (aFilePaths == null ? 0 : aFilePaths.Length); i++)
            {
                string cFile = (string)aFilePaths.__GetElement(i);
                if (!File.Exists(cFile))
                {
                    continue;
                }
                foreach (string cLine in File.ReadLines(cFile))
                {
                    Match oMatch = oTypeLine.Match(cLine.Trim());
                    if (!oMatch.Success || oKnown.Contains(oMatch.Groups[1].Value))
                    {
                        continue;
                    }
                    Article oArticle = new Article(0, oProject);
                    oArticle.ArticleFuncLevel = nLevel;
                    oArticle.Name = oMatch.Groups[2].Success && oMatch.Groups[2].Value.Length > 0 ? oMatch.Groups[2].Value : oMatch.Groups[1].Value;
                    oArticle._BimID = oMatch.Groups[1].Value;
                    oArticle.BudgetGroup = cBudgetGroup;
                    oArticle.Responsibility = cResponsibility;
                    if (oArticle.Save())
                    {
                        oKnown.Add(oArticle._BimID);
                        nCount++;
                    }
                }
            }
            return nCount;
        }

        /// <summary>The code of the first entry of a { {"code - name", "code"}, … } list ("" when empty).</summary>
        private static string _FirstCode(__Array aList)
        {
            if (aList == null || aList.Length == 0)
            {
                return "";
            }
            __Usual uFirst = aList.__GetElement(0);
            if (Functions.IsArray(uFirst))
            {
                __Array aEntry = (__Array)uFirst;
                return aEntry.Length > 1 ? Functions.AsString(aEntry.__GetElement(1)) : Functions.AsString(aEntry.__GetElement(0));
            }
            return Functions.AsString(uFirst);
        }
    }
}
