/*
 * Adds article data to an occurrence: a quantity, tender flags, a colour that sums up the edit
 * state, and a per-occurrence dictionary of extra field values keyed by FieldCache. The Article
 * property treats the wrapped oItem as an Article only when it is one. Changing the article or the
 * quantity raises lHasChanged so the occurrence counts as modified. AddDynData creates the
 * dictionary on first use, and GetDynData returns a default value for fields never added, so
 * callers need no setup first.
 */
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan;

using System.Collections.Generic;
using Library;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class ArticleOccurrence : Torvoza.Galtenix.Classes.Occurrence
    {
        private Dictionary<Torvoza.Galtenix.Classes.FieldCache, __Usual> oDynData;
        protected int nQuantity;
        protected bool lToTender;
        protected bool lTenderLocked;
        
        public ArticleOccurrence(DBItem oItem, DBItem oOccursIn, EquipmentListType oListType, Project oProject) : base(oItem, oOccursIn, oListType, oProject)
        {
        	
        }
        public virtual bool TenderLocked
        {
            get
            {
                bool result = this.lTenderLocked;
                return result;
            }
            set
            {
                this.lTenderLocked = value;
            }
        }
        public virtual OccurrenceStatusColor StatusColor
        {
            get
            {
                OccurrenceStatusColor result;
                
                // The checks run in order. A non-editable, unchanged occurrence is grey; a stored,
                // non-deleted, unchanged one is black; anything else (new, deleted or changed) is
                // red. An editable new occurrence therefore fails both tests and is red.
                if (((this.Editable ? 0 : 1) != 0) && (this.HasChanged == false))
                {
                    result = OccurrenceStatusColor.Grey;
                    return result;
                }
                if (this.IsNew == false)
                {
                    if ((this.IsDeleted == false) && (this.HasChanged == false))
                    {
                        result = OccurrenceStatusColor.Black;
                        return result;
                    }
                }
                result = OccurrenceStatusColor.Red;
                return result;
            }
        }
        public virtual Article Article
        {
            get
            {
                Article result;
                int notArticle;
                // When oItem is some other kind of item, the result is null rather than an
                // exception.
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(this.oItem), "ARTICLE") == false)
                {
                    notArticle = 1;
                }
                else
                {
                    notArticle = 0;
                }
                if (notArticle != 0)
                {
                    result = null;
                    return result;
                }
                result = (Article)this.oItem;
                return result;
            }
            set
            {
                // Articles are compared by ID, so assigning another instance with the same ID
                // neither counts as a change nor replaces oItem.
                if ((this.oItem.ID == value.ID) == false)
                {
                    this.lHasChanged = true;
                    this.oItem = value;
                }
            }
        }
        public virtual int Quantity
        {
            get
            {
                int result = this.nQuantity;
                return result;
            }
            set
            {
                // Assigning the quantity already stored leaves lHasChanged untouched.
                if ((value == this.nQuantity) == false)
                {
                    this.nQuantity = value;
                    this.lHasChanged = true;
                }
            }
        }
        public virtual bool ToTender
        {
            get
            {
                bool result = this.lToTender;
                return result;
            }
            set
            {
                // Unlike Quantity, the tender flags do not raise lHasChanged.
                this.lToTender = value;
            }
        }
        public virtual void AddDynData(FieldCache oField, __Usual oValue)
        {
            
            // The dictionary is created on the first add; GetDynData checks for null, so reading
            // before any add is allowed.
            if (VulcanRTFuncs.Functions.Empty(this.oDynData) != false)
            {
                this.oDynData = new Dictionary<FieldCache, __Usual>();
            }
            // An existing key is overwritten, so each field holds at most one value.
            if (this.oDynData.ContainsKey(oField) != false)
            {
                this.oDynData[oField] = oValue;
            }
            else
            {
                this.oDynData.Add(oField, oValue);
            }
        }
        public virtual __Usual GetDynData(FieldCache oField)
        {
            __Usual result;
            
            int notFound;
            if (this.oDynData != null)
            {
                notFound = ((this.oDynData.ContainsKey(oField) == false) ? 1 : 0);
            }
            else
            {
                notFound = 1;
            }
            if (notFound != 0)
            {
                // A field never added yields default(__Usual) rather than an exception.
                result = default;
            }
            else
            {
                result = this.oDynData[oField];
            }
            return result;
        }
    }
}
