/*
 * Holds the settings of one field in a cache tree of flag, group, group element and field, and
 * tracks whether they were edited. Most setters compare the incoming value with the stored one and
 * only on a difference set the inherited lHasChanged flag and store it, so assigning an equal
 * value leaves the object unmodified. The Type and GuiNum setters also keep the value from before
 * the first edit of an object that is not new. CopyFrom and NotifyIdToChanged register fields of
 * type "l", and fields with a non-empty disabled-by list, with a DynamicCacheManager. SetNewParent
 * moves the field's database row to another group element and only then relinks the object.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A leaf in the cache tree: NewChild gives no children, Parent is the owning group element,
    /// and No, FlagNo, GroupNo and GroupElementNo are read through that element, so they need a
    /// non-null oGroupElementCache.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class FieldCache : WindowCacheObject
    {
        /// <summary>
        /// Backing store for CopiedCalculateFieldRef; nothing else in this class reads or writes
        /// it, and assigning it does not set lHasChanged.
        /// </summary>
        private FieldCache fb;
        protected double nDefaultNum;
        protected double nGuiNum;
        /// <summary>
        /// Value of nGuiNum before the first change on an object that is not new; 0 means nothing
        /// has been recorded yet.
        /// </summary>
        protected double nOldGuiNum;
        protected uint nOwnerAlignment;
        protected bool lDefaultLogic;
        protected bool lGuiLogic;
        protected bool lIsGui;
        protected bool lReadOnly;
        /// <summary>
        /// Enumeration values as a runtime array; the DataEnum setter compares them element by
        /// element before replacing the reference.
        /// </summary>
        protected __Array aDataEnum;
        /// <summary>
        /// Stored and returned as given; no setter in this class compares it or marks the object
        /// changed.
        /// </summary>
        protected __Array aOriginalDataEnum;
        /// <summary>
        /// Entries that disable this field; null and a zero-length array are treated the same by
        /// the DisabledBy setter and by CopyFrom.
        /// </summary>
        private string[] aDisabledBy;
        /// <summary>
        /// Owning group element; it is the route to the group and flag numbers, and SetNewParent
        /// replaces it only after the database update succeeds.
        /// </summary>
        protected GroupElementCache oGroupElementCache;
        protected int nlabelShow;
        protected int nWidth;
        protected int nHeight;
        protected int nDataType;

        protected string cFieldNo = "";
        protected string cDescription = "";
        protected string cType = "";
        /// <summary>
        /// Value of cType before the first change on an object that is not new; an empty string
        /// means nothing has been recorded yet.
        /// </summary>
        protected string cOldType = "";
        protected string cDefaultChar = "";
        protected string cGuiChar = "";
        protected string cTemplate = "";
        protected string cIfcProperty = "";
        protected string cIfcPropertySet = "";
        /// <summary>
        /// Together with cCalculateField, names a calculation that reads another field; Delete
        /// clears both on sibling fields that point at a deleted field.
        /// </summary>
        protected string cCalculateFunction = "";
        /// <summary>
        /// Holds the FieldNo of the field this one is calculated from, within the same group
        /// element.
        /// </summary>
        protected string cCalculateField = "";
        protected string cGUID = "";

        public virtual FieldCache CopiedCalculateFieldRef
        {
            get
            {
                return this.fb;
            }
            set
            {
                this.fb = value;
            }
        }
        /// <summary>
        /// Converts aDataEnum on every read, so changing the returned object[] does not change the
        /// cache.
        /// </summary>
        public virtual object[] DataEnumAsArray
        {
            get
            {
                object[] dotNetArray = global::Library.Functions.ToDotNetArray(this.aDataEnum);
                return dotNetArray;
            }
        }
        public virtual uint OwnerAlignment
        {
            get
            {
                return this.nOwnerAlignment;
            }
            set
            {
                // The XOR of the equality result with 1 gives true exactly when the values differ;
                // the other value-type setters use the same idiom.
                bool flag = ((value == this.nOwnerAlignment ? 1 : 0) ^ 1) != 0;
                if (flag)
                {
                    this.lHasChanged = true;
                    this.nOwnerAlignment = value;
                }
            }
        }

        /// <summary>
        /// Writes only the field type to the console through QOut; the arguments are ignored.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Debug(params __Usual[] a)
        {
            Functions.QOut((__Usual)("         - Type: " + (string)this.cType));
        }

        /// <summary>
        /// After the base deletion, scans the sibling fields of the same group element and unlinks
        /// any whose CalculateField equals this field's number, clearing both calculation strings
        /// so no sibling refers to a field that is gone. With no siblings the loop is skipped.
        /// </summary>
        public override void Delete()
        {
            base.Delete();
            __Array fields = this.oGroupElementCache.Fields;
            bool flag = Functions.Empty((__Usual)fields);
            if (!flag)
            {
                // The runtime arrays are 1-based for ALen, while __GetElement takes a 0-based
                // index, hence i - 1.
                for (int i = 1; i <= (int)Functions.ALen(fields); i++)
                {
                    FieldCache field = (FieldCache)(object)__Usual.ToObject(fields.__GetElement(i - 1));
                    // The null check comes before the comparison; an empty CalculateField matches
                    // only if FieldNo is also empty.
                    if (field.CalculateField != null && field.CalculateField == this.FieldNo)
                    {
                        field.CalculateField = "";
                        field.CalculateFunction = "";
                    }
                }
            }
        }
        /// <summary>
        /// Passes the flag name, group label, group element label and this field's label, in that
        /// order, together with the "-" separator, to Array2String3; it walks three parent links,
        /// so each of them has to be set.
        /// </summary>
        public virtual string FieldGroupFlagName
        {
            get
            {
                string result;
                GroupElementCache groupElementCache = this.oGroupElementCache;
                GroupCache group = groupElementCache.Group;
                FlagCache flag = group.Flag;
                result = global::Library.Functions.Array2String3(new __Array(new __Usual[]
                {
                    (__Usual)flag.Name,
                    (__Usual)group.Label,
                    (__Usual)groupElementCache.Label,
                    (__Usual)this.cLabel
                }), "-");
                return result;
            }
        }
        public virtual string CalculateField
        {
            get
            {
                string result;
                result = (string)this.cCalculateField;
                return result;
            }
            set
            {
                // StrEquals from the shared library decides equality, and the same check guards
                // every string setter here.
                bool changed = !global::Library.Functions.StrEquals(value, this.cCalculateField);
                if (changed)
                {
                    this.lHasChanged = true;
                    this.cCalculateField = value;
                }
            }
        }
        public virtual string CalculateFunction
        {
            get
            {
                string result;
                result = (string)this.cCalculateFunction;
                return result;
            }
            set
            {
                bool changed = !global::Library.Functions.StrEquals(value, this.cCalculateFunction);
                if (changed)
                {
                    this.lHasChanged = true;
                    this.cCalculateFunction = value;
                }
            }
        }
        /// <summary>
        /// Appends the localised type name in brackets to Label. The match is case-sensitive, so
        /// "d" and "D" give different texts; a type outside the nine listed gives an empty string
        /// even when Label is set. Example: Label "Width" with Type "N" gives "Width (" +
        /// LANG_FIELDTYPES_N text + ")".
        /// </summary>
        public virtual string LabelAndType
        {
            get
            {
                string result;
                if (this.Type == "l")
                {
                    result = (string)this.Label + " (" + Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_L") + ")";
                }
                else if (this.Type == "d")
                {
                    result = (string)this.Label + " (" + Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_D_SMALL") + ")";
                }
                else if (this.Type == "N")
                {
                    result = (string)this.Label + " (" + Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_N") + ")";
                }
                else if (this.Type == "D")
                {
                    result = (string)this.Label + " (" + Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_D") + ")";
                }
                else if (this.Type == "C")
                {
                    result = (string)this.Label + " (" + Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_C") + ")";
                }
                else if (this.Type == "X")
                {
                    result = (string)this.Label + " (" + Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_X") + ")";
                }
                else if (this.Type == "R")
                {
                    result = (string)this.Label + " (" + Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_R") + ")";
                }
                else if (this.Type == "B")
                {
                    result = (string)this.Label + " (" + Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_B") + ")";
                }
                else if (this.Type == "P")
                {
                    result = (string)this.Label + " (" + Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_P") + ")";
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// The new field comes from the owning group element's NewField and is then filled by
        /// CopyFrom, so it belongs to this field's element and not to the source's.
        /// </summary>
        public override WindowCacheObject CopyCache(uint nCopyIndex, DynamicCacheManager oManager)
        {
            FieldCache fieldCache = this.oGroupElementCache.NewField();
            fieldCache.CopyFrom((WindowCacheObject)this, oManager);
            return fieldCache;
        }

        public virtual int Width
        {
            get
            {
                return this.nWidth;
            }
            set
            {
                bool changed = ((value == this.nWidth ? 1 : 0) ^ 1) != 0;
                if (changed)
                {
                    this.lHasChanged = true;
                    this.nWidth = value;
                }
            }
        }

        /// <summary>
        /// Copies the editable settings into this object by writing the fields directly, so
        /// CopyFrom does not set lHasChanged through the setters. FieldNo, GUID, the IFC property
        /// values and the position are not copied. A source that is not a FIELDCACHE only triggers
        /// a debug message and leaves this object untouched.
        /// </summary>
        public override void CopyFrom(WindowCacheObject oCache, DynamicCacheManager oManager)
        {
            bool notField = !Functions.IsInstanceOfUsual(new __Usual(oCache), "FIELDCACHE");
            if (notField)
            {
                global::Library.Functions.DebugOutput((__Usual)"ERROR: empty field - unable to copy from");
            }
            else
            {
                FieldCache fieldCache = (FieldCache)oCache;
                this.cDescription = fieldCache.Description;
                this.cType = fieldCache.Type;
                this.nDefaultNum = fieldCache.DefaultNum;
                this.lDefaultLogic = fieldCache.DefaultLogic;
                this.cDefaultChar = fieldCache.DefaultChar;
                // AClone gives this copy its own enumeration array, so later edits to either
                // field's DataEnum do not reach the other.
                this.aDataEnum = Functions.AClone(fieldCache.DataEnum);
                // Copies all entries into a new array, so the copy does not share the
                // source's DisabledBy array.
                if (fieldCache.DisabledBy != null && fieldCache.DisabledBy.Length > 0)
                {
                    this.aDisabledBy = (string[])fieldCache.DisabledBy.Clone();
                }
                // If the source has no disabled-by entries, this object's aDisabledBy keeps
                // whatever it held before the copy.
                this.nGuiNum = fieldCache.GuiNum;
                this.lGuiLogic = fieldCache.GuiLogic;
                this.cGuiChar = fieldCache.GuiChar;
                this.lIsGui = fieldCache.IsGui;
                this.lReadOnly = fieldCache.ReadOnly;
                this.cLabel = fieldCache.Label;
                this.nlabelShow = fieldCache.LabelShow;
                this.cTemplate = fieldCache.Template;
                this.cCalculateField = fieldCache.CalculateField;
                this.cCalculateFunction = fieldCache.CalculateFunction;
                this.nWidth = fieldCache.Width;
                this.nHeight = fieldCache.Height;
                this.nOwnerAlignment = fieldCache.OwnerAlignment;
                this.nDataType = fieldCache.DataType;
                // A boolean field is registered under the source's flag, group, group element and
                // field numbers together with the new copy, so the manager can link the old
                // identity to this object.
                if (this.cType == "l")
                {
                    oManager.AddEnableDisableIdPair(fieldCache.FlagNo, fieldCache.GroupNo, fieldCache.GroupElementNo, fieldCache.FieldNo, this);
                }
                // Checks the copied or kept aDisabledBy, not the source's, and registers the field
                // under the source's flag number.
                bool hasDisabledBy = !Functions.Empty(new __Usual(this.aDisabledBy)) && this.aDisabledBy.Length > 0;
                if (hasDisabledBy)
                {
                    oManager.AddEnableDisableElement(fieldCache.FlagNo, this);
                }
            }
        }
        public virtual __Array DataEnum
        {
            get
            {
                __Array aDataEnum;
                aDataEnum = (__Array)this.aDataEnum;
                return aDataEnum;
            }
            // Decides "changed" in steps: exactly one side empty means changed; both empty means
            // unchanged; a different ALen means changed; otherwise the first element that differs
            // in being an array, or under inexact comparison, counts as changed. Example: old
            // {"a","b"} and new {"a","b"} keep the old reference and leave lHasChanged as it was,
            // while new {"a","c"} stops at element 2 and replaces the array.
            set
            {
                bool changed = false;
                bool newEmpty = Functions.Empty((__Usual)value);
                bool oldEmpty = Functions.Empty((__Usual)this.aDataEnum);
                if ((newEmpty && !oldEmpty) || (!newEmpty && oldEmpty))
                {
                    changed = true;
                }
                else if (newEmpty && oldEmpty)
                {
                    changed = false;
                }
                else if (Functions.ALen(value) != Functions.ALen(this.aDataEnum))
                {
                    changed = true;
                }
                else
                {
                    uint length = Functions.ALen(value);
                    for (uint i = 1; i <= length; i++)
                    {
                        __Usual newElement = value.__GetElement((int)i - 1);
                        __Usual oldElement = this.aDataEnum.__GetElement((int)i - 1);
                        if (Functions.IsArray(newElement) != Functions.IsArray(oldElement) || __Usual.__InexactNotEquals(newElement, oldElement))
                        {
                            changed = true;
                            break;
                        }
                    }
                }
                if (changed)
                {
                    this.lHasChanged = true;
                    this.aDataEnum = value;
                }
            }
        }
        public virtual GroupElementCache GroupElement
        {
            get
            {
                GroupElementCache oGroupElementCache;
                oGroupElementCache = (GroupElementCache)this.oGroupElementCache;
                return oGroupElementCache;
            }
        }
        public virtual string DefaultChar
        {
            get
            {
                string cDefaultChar;
                cDefaultChar = (string)this.cDefaultChar;
                return cDefaultChar;
            }
            set
            {
                bool changed = !global::Library.Functions.StrEquals(value, this.cDefaultChar);
                if (changed)
                {
                    this.lHasChanged = true;
                    this.cDefaultChar = value;
                }
            }
        }
        public virtual double GuiNum
        {
            get
            {
                double nGuiNum;
                nGuiNum = (double)this.nGuiNum;
                return nGuiNum;
            }
            // Changing the value of an object that is not new saves the previous value into
            // nOldGuiNum, but only while that slot is still zero. Example: GuiNum 1, OldGuiNum 0,
            // set to 4 gives OldGuiNum 1; setting 2 afterwards keeps OldGuiNum 1. If the starting
            // value was 0 the slot stays 0, so the next change records the value current at that
            // time.
            set
            {
                if (value != this.nGuiNum)
                {
                    this.lHasChanged = true;
                    if (!this.lNew && Functions.Empty((__Usual)this.nOldGuiNum))
                    {
                        this.nOldGuiNum = this.nGuiNum;
                    }
                    this.nGuiNum = value;
                }
            }
        }
        /// <summary>
        /// Stored without a change check, so setting it does not mark the object as edited.
        /// </summary>
        public virtual __Array OriginalDataEnum
        {
            get
            {
                __Array aOriginalDataEnum;
                aOriginalDataEnum = (__Array)this.aOriginalDataEnum;
                return aOriginalDataEnum;
            }
            set
            {
                this.aOriginalDataEnum = value;
            }
        }

        public virtual int LabelShow
        {
            get
            {
                int nLabelShow;
                nLabelShow = (int)this.nlabelShow;
                return nLabelShow;
            }
            set
            {
                bool changed = ((value == this.nlabelShow ? 1 : 0) ^ 1) != 0;
                if (changed)
                {
                    this.lHasChanged = true;
                    this.nlabelShow = value;
                }
            }
        }

        public virtual bool DefaultLogic
        {
            get
            {
                bool lDefaultLogic;
                lDefaultLogic = (bool)this.lDefaultLogic;
                return lDefaultLogic;
            }
            set
            {
                bool changed = ((value == this.lDefaultLogic ? 1 : 0) ^ 1) != 0;
                if (changed)
                {
                    this.lHasChanged = true;
                    this.lDefaultLogic = value;
                }
            }
        }
        public virtual double DefaultNum
        {
            get
            {
                double nDefaultNum;
                nDefaultNum = (double)this.nDefaultNum;
                return nDefaultNum;
            }
            set
            {
                bool changed = ((value == this.nDefaultNum ? 1 : 0) ^ 1) != 0;
                if (changed)
                {
                    this.lHasChanged = true;
                    this.nDefaultNum = value;
                }
            }
        }
        /// <summary>
        /// Read from the owning group element each time, so it follows SetNewParent once the parent
        /// link has been replaced.
        /// </summary>
        public virtual string GroupElementNo
        {
            get
            {
                string result;
                result = (string)this.oGroupElementCache.GroupElementNo;
                return result;
            }
        }
        public virtual string IfcProperty
        {
            get
            {
                string result;
                result = (string)this.cIfcProperty;
                return result;
            }
            set
            {
                bool changed = !global::Library.Functions.StrEquals(value, this.cIfcProperty);
                if (changed)
                {
                    this.lHasChanged = true;
                    this.cIfcProperty = value;
                }
            }
        }
        public virtual string Description
        {
            get
            {
                string cDescription;
                cDescription = (string)this.cDescription;
                return cDescription;
            }
            set
            {
                bool changed = !global::Library.Functions.StrEquals(value, this.cDescription);
                if (changed)
                {
                    this.lHasChanged = true;
                    this.cDescription = value;
                }
            }
        }
        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        public virtual string[] DisabledBy
        {
            get
            {
                string[] aDisabledBy;
                aDisabledBy = (string[])this.aDisabledBy;
                return aDisabledBy;
            }
            // Null and a zero-length array count as the same "empty" state, so replacing one with
            // the other neither marks a change nor stores the new value. Two filled arrays count
            // as equal only with the same length and ordinally equal strings at every index. When
            // a change is found, the reference is stored as given.
            set
            {
                bool changed = false;
                bool newFilled = value != null && value.Length > 0;
                bool oldFilled = this.aDisabledBy != null && this.aDisabledBy.Length > 0;
                if ((newFilled && !oldFilled) || (oldFilled && !newFilled))
                {
                    changed = true;
                }
                else if (value != null && this.aDisabledBy != null)
                {
                    if (value.Length != this.aDisabledBy.Length)
                    {
                        changed = true;
                    }
                    else
                    {
                        for (int i = 0; i < value.Length; i++)
                        {
                            if (value[i] != this.aDisabledBy[i])
                            {
                                changed = true;
                                break;
                            }
                        }
                    }
                }
                if (changed)
                {
                    this.lHasChanged = true;
                    this.aDisabledBy = value;
                }
            }
        }
        /// <summary>
        /// With a non-empty Label, returns it unchanged. With an empty one, returns a bracketed
        /// text chosen by type: "l" gives LANG_YESNO, "N" the numeric type name, "C" and "D" both
        /// the LANG_FIELDTYPES_C text, "R" its own name and "P" LANG_DATETIME. Any other type, such
        /// as "d", "X" or "B", returns the empty label.
        /// </summary>
        public virtual string LabelWithPostfix
        {
            get
            {
                string result;
                string label = "";
                string postfix = "";
                label = (string)this.Label;
                bool flag = Functions.Empty((__Usual)label);
                if (flag)
                {
                    if (this.Type == "l")
                    {
                        postfix = Torvoza.Galtenix.Language.Language.GetLang("LANG_YESNO");
                    }
                    else
                    {
                        if (this.Type == "N")
                        {
                            postfix = Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_N");
                        }
                        else
                        {
                            if (this.Type == "C" || this.Type == "D")
                            {
                                postfix = Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_C");
                            }
                            else
                            {
                                if (this.Type == "R")
                                {
                                    postfix = Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_R");
                                }
                                else
                                {
                                    // For types outside the listed ones, leave right away with the
                                    // empty label rather than building "()".
                                    if (this.Type != "P")
                                    {
                                        result = label;
                                        return result;
                                    }
                                    postfix = Torvoza.Galtenix.Language.Language.GetLang("LANG_DATETIME");
                                }
                            }
                        }
                    }
                    label = "(" + postfix + ")";
                }
                result = (label);
                return result;
            }
        }

        /// <summary>
        /// Only links the parent; every string field starts empty and every number or flag starts
        /// at its default, and nothing is marked as changed.
        /// </summary>
        public FieldCache(GroupElementCache oGroupElementCache) : base(new __Usual[0])
        {
            this.oGroupElementCache = oGroupElementCache;
        }

        /// <summary>
        /// Fills every setting straight from the arguments without going through the setters, so
        /// loading a field does not set lHasChanged or record old values; cLabel and nPosition go
        /// into inherited fields.
        /// </summary>
        public FieldCache(GroupElementCache oGroupElementCache, string cFieldNo, string cDescription, string cType, double nDefaultNum, __Usual lDefaultLogic, string cDefaultChar, __Array aDataEnum, string[] aDisabledBy, double nGuiNum, bool lGuiLogic, string cGuiChar, bool lIsGui, bool lReadOnly, string cLabel, int nPosition, int nlabelShow, string cTemplate, string cCalculateFunc, string cCalculateField, string cIfcPropertySet, string cIfcProperty, int nWidth, int nHeight, uint nOwnerAlignment, string cGuid, int nDataType) : base(new __Usual[0])
        {
            this.oGroupElementCache = oGroupElementCache;
            this.cFieldNo = cFieldNo;
            this.cDescription = cDescription;
            this.cType = cType;
            this.nDefaultNum = nDefaultNum;
            // lDefaultLogic comes in as a runtime __Usual and is converted to bool here.
            this.lDefaultLogic = (bool)lDefaultLogic;
            this.cDefaultChar = cDefaultChar;
            this.aDataEnum = aDataEnum;
            this.aDisabledBy = aDisabledBy;
            this.nGuiNum = nGuiNum;
            this.lGuiLogic = lGuiLogic;
            this.cGuiChar = cGuiChar;
            this.lIsGui = lIsGui;
            this.lReadOnly = lReadOnly;
            this.cLabel = cLabel;
            this.nPosition = nPosition;
            this.nlabelShow = nlabelShow;
            this.cTemplate = cTemplate;
            this.cCalculateField = cCalculateField;
            this.cCalculateFunction = cCalculateFunc;
            this.cIfcPropertySet = cIfcPropertySet;
            this.cIfcProperty = cIfcProperty;
            this.nWidth = nWidth;
            this.nHeight = nHeight;
            this.nOwnerAlignment = nOwnerAlignment;
            this.cGUID = cGuid;
            this.nDataType = nDataType;
        }

        /// <summary>
        /// Reads group.GroupNo through the owning element, so it needs both links set.
        /// </summary>
        public virtual string GroupNo
        {
            get
            {
                string result;
                result = (string)this.oGroupElementCache.Group.GroupNo;
                return result;
            }
        }
        /// <summary>
        /// Builds "group label - element label - field part - " from the non-empty labels. When the
        /// field label is empty, "N" and "P" fields use their bracketed type name in its place. An
        /// "l" field always gets "(yes/no text) - " added, even when it has a label. Each added
        /// part brings at least four characters, so a length under 3 only happens when nothing was
        /// added, and then the empty string is returned.
        /// </summary>
        public virtual string FieldGroupName
        {
            get
            {
                string result;
                GroupElementCache groupElementCache = this.oGroupElementCache;
                GroupCache group = groupElementCache.Group;
                string empty = "";
                bool flag = !Functions.Empty((__Usual)group.Label);
                if (flag)
                {
                    empty += group.Label + " - ";
                }
                if (!Functions.Empty((__Usual)groupElementCache.Label))
                {
                    empty += groupElementCache.Label + " - ";
                }
                if (!Functions.Empty((__Usual)this.cLabel))
                {
                    empty += this.cLabel + " - ";
                }
                else
                {
                    if (this.Type == "N")
                    {
                        empty = empty + "(" + Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_N") + ") - ";
                    }
                    else
                    {
                        if (this.Type == "P")
                        {
                            empty = empty + "(" + Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELDTYPES_P") + ") - ";
                        }
                    }
                }
                if (Functions.__StringEquals(this.Type, "l"))
                {
                    empty = empty + "(" + Torvoza.Galtenix.Language.Language.GetLang("LANG_YESNO") + ") - ";
                }
                if (Functions.Len((__Usual)empty) < 3u)
                {
                    result = empty;
                }
                else
                {
                    // Asks SubStr for the length minus 2 characters, starting at 0, to cut back
                    // the trailing separator; for "Wall - Width - " (15 characters) that asks for
                    // 13.
                    result = Functions.SubStr((__Usual)empty, (__Usual)0, (__Usual)checked(Functions.Len((__Usual)empty) - 2u));
                }
                return result;
            }
        }
        public virtual string FieldNo
        {
            get
            {
                string result;
                result = (string)this.cFieldNo;
                return result;
            }
            // No change check here, unlike the other setters: renumbering does not mark the object
            // as edited.
            set
            {
                this.cFieldNo = value;
            }
        }

        public virtual string FlagNo
        {
            get
            {
                string result;
                result = (string)this.oGroupElementCache.Group.Flag.FlagNo;
                return result;
            }
        }

        public virtual string GuiChar
        {
            get
            {
                string result;
                result = (string)this.cGuiChar;
                return result;
            }
            set
            {
                bool changed = !global::Library.Functions.StrEquals(value, this.cGuiChar);
                if (changed)
                {
                    this.lHasChanged = true;
                    this.cGuiChar = value;
                }
            }
        }

        /// <summary>
        /// Repeats the registration that CopyFrom does, but under the flag, group and element
        /// numbers passed in and this field's own number, so the manager can link a previous
        /// identity to this object.
        /// </summary>
        public virtual void NotifyIdToChanged(string cOldFlagNo, string cOldGroupNo, string cOldGroupElementNo, DynamicCacheManager oManager)
        {
            if (this.cType == "l")
            {
                oManager.AddEnableDisableIdPair(cOldFlagNo, cOldGroupNo, cOldGroupElementNo, this.cFieldNo, this);
            }
            // Empty is tested on the wrapped array first, so Length is only read when the array is
            // not empty.
            bool hasDisabledBy = !Functions.Empty(new __Usual(this.aDisabledBy)) && this.aDisabledBy.Length > 0;
            if (hasDisabledBy)
            {
                oManager.AddEnableDisableElement(cOldFlagNo, this);
            }
        }

        public virtual string GUID
        {
            get
            {
                string cGUID;
                cGUID = (string)this.cGUID;
                return cGUID;
            }
            set
            {
                bool changed = !global::Library.Functions.StrEquals(value, this.cGUID);
                if (changed)
                {
                    this.lHasChanged = true;
                    this.cGUID = value;
                }
            }
        }
        public virtual bool GuiLogic
        {
            get
            {
                bool lGuiLogic;
                lGuiLogic = (bool)this.lGuiLogic;
                return lGuiLogic;
            }
            set
            {
                bool changed = ((value == this.lGuiLogic ? 1 : 0) ^ 1) != 0;
                if (changed)
                {
                    this.lHasChanged = true;
                    this.lGuiLogic = value;
                }
            }
        }
        public virtual int Height
        {
            get
            {
                int nHeight;
                nHeight = (int)this.nHeight;
                return nHeight;
            }
            set
            {
                bool changed = ((value == this.nHeight ? 1 : 0) ^ 1) != 0;
                if (changed)
                {
                    this.lHasChanged = true;
                    this.nHeight = value;
                }
            }
        }
        public virtual bool IsGui
        {
            get
            {
                bool lIsGui;
                lIsGui = (bool)this.lIsGui;
                return lIsGui;
            }
            set
            {
                bool changed = ((value == this.lIsGui ? 1 : 0) ^ 1) != 0;
                if (changed)
                {
                    this.lHasChanged = true;
                    this.lIsGui = value;
                }
            }
        }
        public virtual bool ReadOnly
        {
            get
            {
                bool lReadOnly;
                lReadOnly = (bool)this.lReadOnly;
                return lReadOnly;
            }
            set
            {
                bool changed = ((value == this.lReadOnly ? 1 : 0) ^ 1) != 0;
                if (changed)
                {
                    this.lHasChanged = true;
                    this.lReadOnly = value;
                }
            }
        }
        /// <summary>
        /// Stored without a change check; the GuiNum setter uses 0 here as "no old value recorded
        /// yet".
        /// </summary>
        public virtual double OldGuiNum
        {
            get
            {
                double nOldGuiNum;
                nOldGuiNum = (double)this.nOldGuiNum;
                return nOldGuiNum;
            }
            set
            {
                this.nOldGuiNum = value;
            }
        }
        /// <summary>
        /// Maps GuiNum 1, 2, 3, 4 and 6 to their localised style names; any other number, including
        /// 0 and 5, gives an empty string.
        /// </summary>
        public virtual string GuiNumForComboBox
        {
            get
            {
                string result;
                bool flag = this.nGuiNum == 1.0;
                if (flag)
                {
                    result = Torvoza.Galtenix.Language.Language.GetLang("LANG_RADIOGROUP_STYLE1");
                }
                else
                {
                    if (this.nGuiNum == 2.0)
                    {
                        result = Torvoza.Galtenix.Language.Language.GetLang("LANG_RADIOGROUP_STYLE2");
                    }
                    else
                    {
                        if (this.nGuiNum == 3.0)
                        {
                            result = Torvoza.Galtenix.Language.Language.GetLang("LANG_RADIOGROUP_STYLE3");
                        }
                        else
                        {
                            if (this.nGuiNum == 4.0)
                            {
                                result = Torvoza.Galtenix.Language.Language.GetLang("LANG_RADIOGROUP_STYLE4_COMBOBOX");
                            }
                            else
                            {
                                if (this.nGuiNum == 6.0)
                                {
                                    result = Torvoza.Galtenix.Language.Language.GetLang("LANG_RADIOGROUP_STYLE4_COMBOBOX2");
                                }
                                else
                                {
                                    result = "";
                                }
                            }
                        }
                    }
                }
                return result;
            }
            // An empty text sets GuiNum to 0; a text matching one of the five style names sets its
            // number; any other text leaves GuiNum as it was. It writes through the GuiNum
            // property, so the change check and the old-value recording apply.
            set
            {
                bool flag = Functions.Empty((__Usual)value);
                if (flag)
                {
                    this.GuiNum = 0.0;
                }
                else
                {
                    if (value == Torvoza.Galtenix.Language.Language.GetLang("LANG_RADIOGROUP_STYLE1"))
                    {
                        this.GuiNum = 1.0;
                    }
                    else
                    {
                        if (value == Torvoza.Galtenix.Language.Language.GetLang("LANG_RADIOGROUP_STYLE2"))
                        {
                            this.GuiNum = 2.0;
                        }
                        else
                        {
                            if (value == Torvoza.Galtenix.Language.Language.GetLang("LANG_RADIOGROUP_STYLE3"))
                            {
                                this.GuiNum = 3.0;
                            }
                            else
                            {
                                if (value == Torvoza.Galtenix.Language.Language.GetLang("LANG_RADIOGROUP_STYLE4_COMBOBOX"))
                                {
                                    this.GuiNum = 4.0;
                                }
                                else
                                {
                                    if (value == Torvoza.Galtenix.Language.Language.GetLang("LANG_RADIOGROUP_STYLE4_COMBOBOX2"))
                                    {
                                        this.GuiNum = 6.0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        public virtual string Type
        {
            get
            {
                string cType;
                cType = (string)this.cType;
                return cType;
            }
            // Like the GuiNum setter, this saves the first previous type of an object that is not
            // new into cOldType while that slot is empty. Every real type change also sets IsGui
            // through its setter: true only for "d", false for every other type, which can mark
            // the object as changed a second time.
            set
            {
                bool flag = !global::Library.Functions.StrEquals(value, this.cType);
                if (flag)
                {
                    this.lHasChanged = true;
                    if (!this.lNew && Functions.Empty((__Usual)this.cOldType))
                    {
                        this.cOldType = this.cType;
                    }
                    this.cType = value;
                    if (this.cType == "d")
                    {
                        this.IsGui = true;
                    }
                    else
                    {
                        this.IsGui = false;
                    }
                }
            }
        }
        public virtual string IfcPropertySet
        {
            get
            {
                string cIfcPropertySet;
                cIfcPropertySet = (string)this.cIfcPropertySet;
                return cIfcPropertySet;
            }
            set
            {
                bool changed = !global::Library.Functions.StrEquals(value, this.cIfcPropertySet);
                if (changed)
                {
                    this.lHasChanged = true;
                    this.cIfcPropertySet = value;
                }
            }
        }

        /// <summary>
        /// Fields are the lowest level of the cache tree, so they never create children.
        /// </summary>
        public override WindowCacheObject NewChild()
        {
            WindowCacheObject result;
            result = null;
            return result;
        }

        /// <summary>
        /// Joins the four numbers with no separator. Example: flag "1", group "2", element "3" and
        /// field "10" give "12310".
        /// </summary>
        public override string No
        {
            get
            {
                string result;
                result = this.oGroupElementCache.Group.Flag.FlagNo + this.oGroupElementCache.Group.GroupNo + this.oGroupElementCache.GroupElementNo + this.cFieldNo;
                return result;
            }
        }

        public override WindowCacheObject Parent
        {
            get
            {
                WindowCacheObject result;
                result = this.oGroupElementCache;
                return result;
            }
        }

        public override int Position
        {
            get
            {
                int result;
                result = (int)this.nPosition;
                return result;
            }
        }

        /// <summary>
        /// Moves the field's row in the FieldRelation table from the current parent to oNewParent,
        /// and changes the in-memory field number and parent only once the UPDATE succeeds. Any
        /// failed query closes it and leaves the object unchanged. The variables named cOld* hold
        /// the new parent's numbers.
        /// </summary>
        public override void SetNewParent(WindowCacheObject oNewParent, DynamicCacheManager oManager, Project oProject)
        {
            string cOldFlagNo = "";
            string cOldGroupNo = "";
            string cOldGroupElementNo = "";
            string cNewFieldNo = "";
            SQLQuery query;
            GroupElementCache groupElementCache = (GroupElementCache)oNewParent;
            cOldFlagNo = (string)groupElementCache.Group.Flag.FlagNo;
            cOldGroupNo = (string)groupElementCache.Group.GroupNo;
            cOldGroupElementNo = (string)groupElementCache.GroupElementNo;
            // First checks whether the target group element already has a row with this field
            // number.
            query = new SQLQuery(oProject.Connection, "SELECT * FROM " + oManager.FieldRelation + " WHERE flag_no=? AND group_no=? AND group_element_no=? AND field_no=?", new __Array(new __Usual[]
            {
                cOldFlagNo,
                cOldGroupNo,
                cOldGroupElementNo,
                this.cFieldNo
            }), false);
            int nRowCount;
            if (!query.Success)
            {
                query.Close();
            }
            else
            {
                // RowCount is read before Close, because the result is no longer used after
                // closing.
                nRowCount = (int)query.RowCount;
                query.Close();
                if (nRowCount > 0)
                {
                    // On a clash, takes the highest numeric field_no in the target group element
                    // plus one, as text, or "10" when MAX yields null. Example: existing numbers
                    // "10" and "11" give "12". The field_no::integer cast needs every field_no in
                    // that group element to be numeric text.
                    query = new SQLQuery(oProject.Connection, "SELECT COALESCE(MAX(field_no::integer)+1,10)::text AS field_no FROM " + oManager.FieldRelation + " WHERE flag_no=? AND group_no=? AND group_element_no=?", new __Array(new __Usual[]
                    {
                        cOldFlagNo,
                        cOldGroupNo,
                        cOldGroupElementNo
                    }), false);
                    if (!query.Success)
                    {
                        query.Close();
                        return;
                    }
                    cNewFieldNo = (string)query.FieldGetByName("field_no");
                    query.Close();
                }
                else
                {
                    // No clash, so the field keeps its number under the new parent.
                    cNewFieldNo = this.cFieldNo;
                }
                // The WHERE values come from this.FlagNo, GroupNo and GroupElementNo, which still
                // read through the old parent; this only works because oGroupElementCache is
                // replaced afterwards.
                query = new SQLQuery(oProject.Connection, "UPDATE " + oManager.FieldRelation + " SET flag_no=?, group_no=?, group_element_no=?, field_no=? WHERE flag_no=? AND group_no=? AND group_element_no=? AND field_no=?", new __Array(new __Usual[]
                {
                    cOldFlagNo,
                    cOldGroupNo,
                    cOldGroupElementNo,
                    cNewFieldNo,
                    this.FlagNo,
                    this.GroupNo,
                    this.GroupElementNo,
                    this.cFieldNo
                }), false);
                if (!query.Success)
                {
                    query.Close();
                }
                else
                {
                    // Only now are the new number and parent applied, so after a failed UPDATE the
                    // cache still matches the row that was left in place.
                    query.Close();
                    this.cFieldNo = cNewFieldNo;
                    this.oGroupElementCache = groupElementCache;
                }
            }
        }
        public virtual string Template
        {
            get
            {
                string cTemplate;
                cTemplate = (string)this.cTemplate;
                return cTemplate;
            }
            set
            {
                bool changed = !global::Library.Functions.StrEquals(value, this.cTemplate);
                if (changed)
                {
                    this.lHasChanged = true;
                    this.cTemplate = value;
                }
            }
        }
        /// <summary>
        /// Stored without a change check; the Type setter uses an empty string here as "no old type
        /// recorded yet".
        /// </summary>
        public virtual string OldType
        {
            get
            {
                string cOldType;
                cOldType = (string)this.cOldType;
                return cOldType;
            }
            set
            {
                this.cOldType = value;
            }
        }
        public virtual int DataType
        {
            get
            {
                int nDataType;
                nDataType = (int)this.nDataType;
                return nDataType;
            }
            set
            {
                bool changed = ((this.nDataType == value ? 1 : 0) ^ 1) != 0;
                if (changed)
                {
                    this.lHasChanged = true;
                    this.nDataType = value;
                }
            }
        }
    
        /// <summary>A field outside any window cache (e.g. the extra options of a report's option window); set Label, Type.</summary>
        public FieldCache() : this((GroupElementCache)null)
        {
        }
    }
}
