/*
 * Extends an article occurrence with room data: priority, owner, comment, an extra status text and
 * flags for standard-room origin and sub-article rows. The Owner, Priority and Comment setters
 * raise the inherited lHasChanged flag only when the value really differs, so assigning the same
 * text does not mark the occurrence as modified. The read accessors derive display values from the
 * wrapped item. Name and ArticleNumber fall back to an empty string when no item or article is
 * set, and Status joins the inherited status with the local one. The containing object is exposed
 * as an AbstractRoom by casting oOccursIn.
 */
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan;

using Library;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class AbstractRoomArticleOccurrence : Torvoza.Galtenix.Classes.ArticleOccurrence
    {
    	/// <summary>
    	/// Sort key that is only assigned from outside; as a string field with no initializer it is
    	/// null until OrderString is set.
    	/// </summary>
    	private string cOrderString;
        
        protected string cPriority = "";
        protected string cOwner = "";
        protected string cComment = "";
        /// <summary>
        /// Local part of the status; the Status getter appends it to the inherited status instead
        /// of replacing it.
        /// </summary>
        protected string cStatus = "";
        
        /// <summary>
        /// These flags are stored as given; unlike Owner or Priority, setting them does not mark
        /// the occurrence as changed.
        /// </summary>
        protected bool lFromStandardRoom;
        protected bool lSubArticle;
        
        public AbstractRoomArticleOccurrence(DBItem oItem, DBItem oOccursIn, EquipmentListType oListType, Project oProject) : base(oItem, oOccursIn, oListType, oProject)
        {
            
            // Priority starts as the text "0", not an empty string, so an unedited occurrence
            // already carries a priority value.
            this.cPriority = "0";
            this.cOwner = "";
            this.cComment = "";
            // These assignments run after the base constructor, so they override any values it
            // left in nID and lToTender.
            this.nID = 0;
            this.lFromStandardRoom = false;
            this.lSubArticle = false;
            this.lToTender = false;
        }
        public virtual bool FromStandardRoom
        {
            get
            {
                bool result = this.lFromStandardRoom;
                return result;
            }
            set
            {
                this.lFromStandardRoom = value;
            }
        }
        public override string Name
        {
            get
            {
                string result;
                int hasItem;
                // Empty() is used rather than a plain null test, so any item the runtime treats as
                // empty gives the "" fallback.
                if (VulcanRTFuncs.Functions.Empty(this.oItem) == false)
                {
                    hasItem = 1;
                }
                else
                {
                    hasItem = 0;
                }
                if (hasItem != 0)
                {
                    result = this.oItem.Name;
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }
        public virtual string ArticleNumber
        {
            get
            {
                int hasArticle;
                if (VulcanRTFuncs.Functions.Empty(this.Article) == false)
                {
                    hasArticle = 1;
                }
                else
                {
                    hasArticle = 0;
                }
                string result;
                if (hasArticle != 0)
                {
                    // Sub-article rows get four leading spaces so their numbers show indented,
                    // e.g. "1234" becomes "    1234".
                    if (this.SubArticle)
                    {
                        result = VulcanRTFuncs.Functions.PadL("", 4) + this.Article.ArticleNumber;
                    }
                    else
                    {
                        result = this.Article.ArticleNumber;
                    }
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }
        public virtual string OrderString
        {
        	
            get
            {
                string result = this.cOrderString;
                return result;
            }
            set
            {
                this.cOrderString = value;
            }
        }
        public virtual string Owner
        {
        	
            get
            {
                string result = this.cOwner;
                return result;
            }
            set
            {
                if ((global::Library.Functions.StrEquals(value, this.cOwner) == false))
                {
                    this.cOwner = value;
                    this.lHasChanged = true;
                }
            }
        }
        public virtual string Priority
        {
            get
            {
                string result = this.cPriority;
                return result;
            }
            set
            {
            	
                // Input is trimmed before the comparison, so with a stored "2" an assignment of "
                // 2 " is equal after trimming and does not raise lHasChanged.
                value = VulcanRTFuncs.Functions.AllTrim(value);
                if (value != this.cPriority)
                {
                    this.cPriority = value;
                    this.lHasChanged = true;
                }
            }
        }
        public override string Status
        {
        	
            set
            {
                this.cStatus = value;
            }
            get
            {
                // Both status texts are combined through AppendTextWithComma; the setter writes
                // only cStatus, so the inherited part cannot be changed through this property.
                string result = global::Library.Functions.AppendTextWithComma(base.Status, this.cStatus);
                return result;
            }
        }
        public bool SubArticle
        {
            get
            {
                bool result = this.lSubArticle;
                return result;
            }
            set
            {
                this.lSubArticle = value;
            }
        }
        public virtual string Comment
        {
        	
            get
            {
                string result = this.cComment;
                return result;
            }
            set
            {
            	
                // This is a plain ordinal comparison, while Owner uses StrEquals; any difference
                // here, including case, marks the occurrence changed.
                if (value != this.cComment)
                {
                	
                    this.cComment = value;
                    this.lHasChanged = true;
                }
            }
        }
        public virtual AbstractRoom Room
        {
            get
            {
                // This is a direct cast, so a non-null oOccursIn of another type throws
                // InvalidCastException instead of giving null.
                AbstractRoom result = (AbstractRoom)this.oOccursIn;
                return result;
            }
        }
        public virtual __Usual GetArticleAttribute(__Symbol symAccess)
        {
            __Usual result;
            
            // Only items that are runtime instances of ARTICLE are queried; for any other item the
            // method returns an empty string.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(this.oItem), "ARTICLE") != false)
            {
                // When the article has no access of that name, a debug line naming the symbol is
                // written and control falls through to the empty result.
                if (VulcanRTFuncs.Functions.IsAccess(this.oItem, symAccess) != false)
                {
                    result = VulcanRTFuncs.Functions.IVarGet(this.oItem, symAccess);
                    return result;
                }
                __Usual[] debugArgs = new __Usual[2];
                debugArgs[0] = "ERROR: no access in article: ";
                debugArgs[1] = symAccess;
                global::Library.Functions.DebugOutput(debugArgs);
            }
            result = "";
            return result;
        }
        public override bool Load(global::SQLQuery oQuery)
        {
            bool result = false;
            return result;
        }
    }
}
