/*
 * Represents one node of the article function tree stored in article_func_structure, with a
 * number, name, parent id, view type and a count of the articles below it. Level captions come
 * from the project's ArticleManager.LevelNames array, indexed by this node's ClassDepth: TypeText
 * names the node's own level and ChildType names the level below it, which decides the
 * context-menu entries. Load fills the row fields from a query already positioned on a row. Save
 * inserts, updates or deletes according to lNew, lDeleted and lHasChanged, and clears those flags
 * on success. StrId and ParentStrId build the string keys that link nodes into the tree.
 */
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan;

using Library;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class ArticleLevel : Torvoza.Galtenix.Classes.LevelItem
    {
        /// <summary>Clipper form: nId, cName, oProject, cNumber, nParentID, nNoMembers.</summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "nId", "cName", "oProject", "cNumber", "nParentID", "nNoMembers" })]
        public ArticleLevel(params __Usual[] a) : base(a)
        {
            // The fourth Clipper argument is the level number; when fewer than four arguments are
            // passed or it is NIL, the number defaults to an empty string.
            this.cNumber = (a != null && a.Length > 3 && !a[3].IsNil) ? global::Library.Functions.FromDBToString(a[3]) : "";
        }

        public override string ChildType
        {
            	
            get
            {
                string result;
                __Array aLevelNames;
                aLevelNames = (__Array)VulcanRTFuncs.Functions.IVarGet(this.oProject.ArticleManager, "LevelNames");
                // ChildType needs the name one past this node's own level. With ClassDepth 1 and
                // three level names, 3 < 3 is false and the element at zero-based index 2 (the
                // third name) is returned. At ClassDepth 2 the test 3 < 4 holds, the result is
                // empty and no "new child" entry is offered.
                if (((int)VulcanRTFuncs.Functions.ALen(aLevelNames) < this.ClassDepth + 2))
                {
                    result = "";
                }
                else
                {
                    result = (string)aLevelNames.__GetElement(this.ClassDepth + 2 - 1);
                }
                return result;
            }
        }
        public override bool Save()
        {
            global::SQLQuery query;
            // An existing, non-deleted node with no pending change needs no SQL and reports
            // success at once.
            if (((this.lNew ? 0 : 1) != 0) && ((this.lDeleted ? 0 : 1) != 0))
            {
                if (this.lHasChanged == false)
                {
                    return true;
                }
            }
            if (this.lNew != false)
            {
                // A new level without a number is refused before any id is drawn from the
                // sequence.
                if (VulcanRTFuncs.Functions.Empty(this.cNumber))
                {
                    return false;
                }
                // The id is taken from the database sequence first, so the INSERT can write it
                // explicitly and nID is known without reading it back.
                query = new global::SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] {
                    new __Usual("article_func_structure_id_seq")
                }));
                if (query.Success == false)
                {
                    query.Close();
                    return false;
                }
                this.nID = global::Library.Functions.FromDBToInt(query.FieldGet(1));
                query.Close();
                // The INSERT does not include view_type, so a view type set before the first save
                // is stored only by a later UPDATE.
                query = new global::SQLQuery(this.oProject.Connection, "INSERT INTO article_func_structure (level_id, no, name, parent) "+
                                         "VALUES (?,?,?,?)", new __Array(new __Usual[] {
                    this.nID,
                    this.cNumber,
                    this.cName,
                    this.nParentID
                }), new __Array(new __Usual[] {
                    new __Usual(false),
                    new __Usual(true),
                    new __Usual(true),
                    new __Usual(true)
                }));
            }
            else
            {
                if (this.lDeleted != false)
                {
                    // Only this node's row is deleted, matched by level_id; child rows are not
                    // touched here.
                    query = new global::SQLQuery(this.oProject.Connection, "DELETE FROM article_func_structure "+
                                             "WHERE level_id = ?", new __Array(new __Usual[] {
                        this.nID
                    }));
                }
                else
                {
                    // The UPDATE writes the number, name and view type only; the parent column
                    // keeps the value stored at insert time.
                    query = new global::SQLQuery(this.oProject.Connection, "UPDATE article_func_structure SET "+
                                             "no = ?, name = ?, view_type=? "+
                                             "WHERE level_id = ?", new __Array(new __Usual[] {
                        this.cNumber,
                        this.cName,
                        this.cViewType,
                        this.nID
                    }), new __Array(new __Usual[] {
                        new __Usual(false),
                        new __Usual(false),
                        new __Usual(true),
                        new __Usual(false)
                    }));
                }
            }
            // On success all state flags are cleared, so a node that was deleted becomes a plain
            // stored record and a following Save with no edits returns true without SQL.
            if (query.Success != false)
            {
                this.lNew = false;
                this.lDeleted = false;
                this.lHasChanged = false;
                query.Close();
                return true;
            }
            // On failure the flags stay as they were, so calling Save again repeats the same
            // statement.
            query.Close();
            return false;
        }
        protected string cNumber;
        public virtual string Number
        {
            get
            {
                string result = this.cNumber;
                return result;
            }
            set
            {
                // The StrEquals check guards lHasChanged, so assigning the same number does not
                // trigger an UPDATE.
                if ((global::Library.Functions.StrEquals(value, this.cNumber) == false))
                {
                    this.cNumber = value;
                    this.lHasChanged = true;
                }
            }
        }
        public override __Array ContextMenuAIDs
        {
            
            get
            {
                __Array result;
                // Each menu entry is a three-element array: a numeric id, a caption built from a
                // language string plus the level name, and a boolean.
                result = new __Array(new __Usual[0]);
                string utypeOfChild = "";
                // The entry for a new child is added only when a level exists below this one, that
                // is, when ChildType is not empty.
                if (VulcanRTFuncs.Functions.Empty(this.ChildType) == false)
                {
                    utypeOfChild = global::Library.Functions.EscapeAmpersand(this.ChildType);
                    // In any UI language other than English, the level name is lower-cased before
                    // it is appended to the caption.
                    if (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "en")
                    {
                        utypeOfChild = VulcanRTFuncs.Functions.Lower(utypeOfChild);
                    }
                    VulcanRTFuncs.Functions.AAdd(result, new __Array(new __Usual[] {
                        1054,
                        Language.Language.GetLang("LANG_NEW") + " " + utypeOfChild,
                        true
                    }));
                }
                utypeOfChild = global::Library.Functions.EscapeAmpersand(this.TypeText);
                if (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "en")
                {
                    utypeOfChild = VulcanRTFuncs.Functions.Lower(utypeOfChild);
                }
                VulcanRTFuncs.Functions.AAdd(result, new __Array(new __Usual[] {
                    1063,
                    Language.Language.GetLang("LANG_EDIT") + " " + utypeOfChild,
                    true
                }));
                // Deleting is offered only for a node with no children, unless the user's
                // AdmRights equals 1.
                VulcanRTFuncs.Functions.AAdd(result, new __Array(new __Usual[] {
                    1064,
                    Language.Language.GetLang("LANG_DELETE") + " " + utypeOfChild,
                    (VulcanRTFuncs.Functions.ALen(this.aChildren) == 0u || this.oProject.User.AdmRights == 1)
                }));
                VulcanRTFuncs.Functions.AAdd(result, new __Array(new __Usual[] {
                    1145,
                    __Usual._NIL,
                    true
                }));
                return result;
            }
        }
        public override string TypeText
        {
        	
            get
            {
                string result;
                __Array aLevelNames;
                aLevelNames = (__Array)VulcanRTFuncs.Functions.IVarGet(this.oProject.ArticleManager, "LevelNames");
                // The node's own level name sits at zero-based index ClassDepth. With one name
                // defined, ClassDepth 0 returns that name, while ClassDepth 1 gives 1 < 2 and so
                // an empty result.
                if (((int)VulcanRTFuncs.Functions.ALen(aLevelNames) < this.ClassDepth + 1))
                {
                    result = "";
                }
                else
                {
                    result = (string)aLevelNames.__GetElement(this.ClassDepth + 1 - 1);
                }
                return result;
            }
        }
        public override string Label
        {
            
            get
            {
                // Only the number is trimmed; a number " 12 " and the name "Walls" give "12 -
                // Walls".
                string result = VulcanRTFuncs.Functions.AllTrim(this.cNumber) + " - " + this.cName;
                return result;
            }
        }
        public override bool Load(global::SQLQuery oQuery)
        {
            // The query must already sit on a row that carries the computed no_articles column, as
            // the factory's query does; an empty query returns false and leaves the fields
            // unchanged.
            if (VulcanRTFuncs.Functions.Empty(oQuery))
            {
                return false;
            }
            this.cNumber = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(oQuery.FieldGetByName("no")));
            this.nParentID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("parent"));
            this.nNoMembers = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("no_articles"));
            this.cViewType = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("view_type"));
            return true;
        }
        public override string ParentStrId
        {
        	
            get
            {
                // Top-level nodes (nParentID below 1) point to the root key "ArtcleRootItem",
                // which ArticleLevelTopItem also uses as its StrId; other nodes point to
                // "ArticleLevel" plus the parent id, so parent 7 gives "ArticleLevel7".
                string result = ((this.nParentID >= 1) ? ("ArticleLevel" + VulcanRTFuncs.Functions.AsString(this.nParentID)) : "ArtcleRootItem");
                return result;
            }
        }
        public override string StrId
        {
        	
            get
            {
                // It uses the same prefix and format as ParentStrId here and in ArticleLevelItem,
                // which is how children find this node.
                string result = "ArticleLevel" + VulcanRTFuncs.Functions.AsString(this.nID);
                return result;
            }
        }
        protected string cViewType;
        public virtual string ViewType
        {
            get
            {
                string result = this.cViewType;
                return result;
            }
            set
            {
                if ((global::Library.Functions.StrEquals(value, this.cViewType) == false))
                {
                    this.cViewType = value;
                    this.lHasChanged = true;
                }
            }
        }
    }
}
