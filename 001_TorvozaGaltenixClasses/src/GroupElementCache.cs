/*
 * Holds the FieldCache objects of one group element in aFields, under a parent GroupCache, and
 * sets lHasChanged when an edited property really changes. NewChild appends a field with a
 * position one past the highest one present. CopyFrom and CopyCache clone every field and point
 * calculated-field references at the clones. SetNewParent moves the element's database row to
 * another group, choosing a new element number when the current one is taken there. After the
 * update succeeds, it changes the in-memory number and parent and gives each field the old key.
 */
using System;
using System.Collections.Generic;
using Vulcan.Internal;
using Vulcan;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes {
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class GroupElementCache : WindowCacheObject {
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[0])]
        public GroupElementCache(params __Usual[] args) : base(args) {
        }
        protected string cGroupElementNo;
        protected string cHelpText;
        protected string cTemplate;
        protected ElementType oElementType;
        protected uint nOwnerAlignment;
        protected GroupCache oGroupCache;
        /// <summary>
        /// The checked cast throws OverflowException instead of wrapping if the array length does
        /// not fit in an int.
        /// </summary>
        public virtual int FieldCount {
        	get {
        		int nReturn = checked((int) VulcanRTFuncs.Functions.ALen(aFields));
        		return nReturn;
        	}
        }
        public virtual ElementType ElementType { 
        	get {
        		ElementType element_typeReturn = oElementType;
        		return element_typeReturn;
        	}
        	// The setter sets lHasChanged only when the value differs, so assigning the same type
        	// again does not mark the element as changed.
        	set {
        		if (oElementType != value)
        		{
        			oElementType = value;
        			lHasChanged = true;
        		}
        	}
        }
        /// <summary>
        /// Fields and Children both return this same array reference, so changes made through them
        /// act on the element's own list. NewChild appends to it and RemoveChild shrinks it.
        /// </summary>
        public __Array aFields = null;
        public virtual Vulcan.__Array Fields {
        	get {
        		 __Array aReturn = aFields;
        		return aReturn;
        	}
        }
        public override Vulcan.__Array Children {
        	get {
        		 __Array aReturn = aFields;
        		return aReturn;
        	}
        }
        /// <summary>
        /// Creates the new element through the parent group and fills it with CopyFrom. A non-empty
        /// label gets the copy index appended: label "Address" with nCopyIndex 2 becomes "Address
        /// 2". An empty label gives the copy an empty label.
        /// </summary>
        public override WindowCacheObject CopyCache(uint nCopyIndex, DynamicCacheManager oManager) {
        	WindowCacheObject oReturn = null;
        	GroupElementCache oGECTarget = null;
        	string cLabelTemp = "";
        	oGECTarget= oGroupCache.NewGroupElement();
        	oGECTarget.CopyFrom((WindowCacheObject) this, oManager);
        	cLabelTemp= cLabel;
        	oGECTarget.Label = !VulcanRTFuncs.Functions.Empty((__Usual) cLabelTemp) ? cLabelTemp + " " + nCopyIndex.ToString() : "";
        	oReturn= oGECTarget;
        	return oReturn;
        }
        public override void CopyFrom(WindowCacheObject oCache, DynamicCacheManager oManager) {
        	// A source that is not a GroupElementCache only produces a debug message, and this
        	// element stays unchanged.
        	if (!(oCache is GroupElementCache)) {
        		global::Library.Functions.DebugOutput(new __Usual[] {(__Usual) "ERROR: Empty cache - unable to copy from"});
        	} else {
        		GroupElementCache oGEC = null;
        		oGEC= (GroupElementCache) oCache;
        		cLabel= oGEC.Label;
        		cHelpText= oGEC.HelpText;
        		cTemplate= oGEC.Template;
        		oElementType= oGEC.ElementType;
        		__Array aF = null;
        		aF= oGEC.Fields;
        		uint uFC = 0;
        		uFC= VulcanRTFuncs.Functions.ALen(aF);
        		uint uIndex = 0;
        		FieldCache oField = null;
        		FieldCache oNewField = null;
        		// Maps each source field to its clone, so the second loop can turn references
        		// between source fields into references between clones. Add throws if the same
        		// FieldCache appears twice in the source array.
        		Dictionary<FieldCache, FieldCache> dctFCache = new Dictionary<FieldCache, FieldCache>();
        		// First pass: NewField appends each clone to this element's aFields and gives it
        		// the next position before the content is copied in.
        		for (uIndex= 1;uIndex <= uFC;uIndex += 1){
        			oField= (FieldCache) __Usual.ToObject(aF.__GetElement((int) uIndex - 1));
        			oNewField= this.NewField();
        			oNewField.CopyFrom(oField, oManager);
        			dctFCache.Add(oField, oNewField);
        		};
        		// Second pass runs only after every clone exists, so a calculated field may refer
        		// to a field that comes later in the array.
        		for (uIndex= 1; uIndex <= uFC;uIndex += 1){
        			oField= (FieldCache) __Usual.ToObject(aF.__GetElement((int) uIndex - 1));
        			if (!VulcanRTFuncs.Functions.Empty((__Usual) oField.CalculateField)) {
        				FieldCache oCalculateField = null;
        				oCalculateField= null;
        				uint uIndex2 = 0;
        				// Linear search that stops at the first source field whose FieldNo equals
        				// CalculateField. Example: a field whose CalculateField is "20" finds the
        				// field with FieldNo "20", and its clone's CopiedCalculateFieldRef then
        				// points at that field's clone.
        				for (uIndex2= 1; uIndex2 <= uFC;uIndex2 += 1){
        					FieldCache oTempField = null;
        					oTempField= (FieldCache) __Usual.ToObject(aF.__GetElement((int) uIndex2 - 1));
        					if (oTempField.FieldNo==oField.CalculateField)
        					{
        						oCalculateField = oTempField;
        					}
        					else
        						continue;
        					break;
        				};
        				// When no field in this element matches the CalculateField number, the
        				// clone gets no CopiedCalculateFieldRef.
        				if (oCalculateField != null) {
        					FieldCache oFTemp1 = null;
        					FieldCache oFTemp2 = null;
        					oFTemp1 = dctFCache[oField];
        					oFTemp2 = dctFCache[oCalculateField];
        					oFTemp1.CopiedCalculateFieldRef = oFTemp2;
        				}
        			}
        		};
        	}
        }
        public virtual string HelpText { 
        	get {
        		string cReturn = cHelpText;
        		return cReturn;
        	}
        	// Compares with StrEquals and sets lHasChanged only when the help text actually
        	// changes.
        	set {
        		if (!global::Library.Functions.StrEquals(value, cHelpText)) {
        			cHelpText = value;
        			lHasChanged = true;
        		}
        	}
        }
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[0])]
        public virtual void debug(params Vulcan.__Usual[] args) {
        	uint uFieldCache = 0;
        	uFieldCache = VulcanRTFuncs.Functions.ALen(aFields);
        	for (uint i = 1; i <= uFieldCache; i += 1)
        	{
        		VulcanRTFuncs.Functions.__InternalSend(aFields.__GetElement((int) i - 1), "debug", new __Usual[0]);
        	}
        }
        public virtual object[] FieldsAsArray {
        	get {
        		 object[] aReturn = global::Library.Functions.ToDotNetArray(aFields);
        		return aReturn;
        	}
        }
        /// <summary>
        /// Joins the flag name, the group label and this label with " / " and skips the empty
        /// parts. Each non-empty part adds at least four characters, so the under-3 branch is
        /// reached only when all parts are empty and the result is "".
        /// </summary>
        public virtual string FullName {
        	get {
        		string cReturn = "";
        		GroupCache oEleGroup = null;
        		oEleGroup = this.Group;
        		FlagCache oEleFlag = null;
        		// Requires Group and its Flag to be set; otherwise this dereference throws.
        		oEleFlag = oEleGroup.Flag;
        		if (!VulcanRTFuncs.Functions.Empty((__Usual) oEleFlag.Name)) {
        			cReturn += oEleFlag.Name + " / ";
        		}
        		if (!VulcanRTFuncs.Functions.Empty((__Usual) oEleGroup.Label)) {
        			cReturn += oEleGroup.Label + " / ";
        		}
        		if (!VulcanRTFuncs.Functions.Empty((__Usual) Label)) {
        			cReturn += Label + " / ";
        		}
        		if (cReturn.Length<3) {
        			return cReturn;
        		} else {
        			// SubStr is called with a count of Length-2 to cut away the end of the
        			// trailing separator.
        			cReturn= VulcanRTFuncs.Functions.SubStr(new __Usual[] {(__Usual) cReturn, (__Usual) 0, (__Usual) (uint) (cReturn.Length-2)});
        		}
        		return cReturn;
        	}
        }
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[0])]
        public override void SortChildren(params Vulcan.__Usual[] args) {
        	// Sorts only when lMustSort is set, then clears the flag so repeated calls do nothing
        	// until it is set again.
        	if (lMustSort) {
        		base.SortCacheObjectsArray(aFields);
        		lMustSort = false;
        	}
        }
        public virtual GroupCache Group { 
        	get {
        		GroupCache group_cacheReturn = oGroupCache;
        		return group_cacheReturn;
        	}
        	set {
        		oGroupCache = value;
        	}
        }
        public virtual string GroupElementNo { 
        	get {
        		string cReturn = cGroupElementNo;
        		return cReturn;
        	}
        	set {
        		cGroupElementNo = value;
        	}
        }
        public virtual FieldCache NewField() {
        	FieldCache oReturn = (FieldCache) this.NewChild();
        	return oReturn;
        }
        /// <summary>
        /// Builds a blank FieldCache owned by this element, with type "l" and marked as new, and
        /// appends it at the end of aFields.
        /// </summary>
        public override WindowCacheObject NewChild() {
        	WindowCacheObject oReturn = null;
        	FieldCache oFieldNew = null;
        	oFieldNew= new FieldCache(this, "", "", "", 0, (__Usual) false, "", (__Array) null, new string[0], 0, false, "", false, false, "", 0, 0, "field", "", "", "", "", 0, 0, 0u, "", 0);
        	oFieldNew.Type = "l";
        	oFieldNew.IsNew = true;
        	FieldCache oFTemp = null;
        	uint uFields = 0, uIndex = 0, uPosMax = 0;
        	uFields= VulcanRTFuncs.Functions.ALen(aFields);
        	uPosMax = 0;
        	for (uIndex= 1;uIndex <= uFields;uIndex += 1){
        		oFTemp= (FieldCache) __Usual.ToObject(aFields.__GetElement((int) uIndex - 1));
        		// Math.Max works in long here, so negative positions never lower uPosMax below its
        		// starting 0. Example: positions 1, 4 and 2 give 4, so the new field gets position
        		// 5. With no fields the new field gets 1.
        		uPosMax= (uint) Math.Max(uPosMax, oFTemp.Position);
        	};
        	oFieldNew.Position = (int) (uPosMax + 1);
        	VulcanRTFuncs.Functions.AAdd(aFields, oFieldNew);
        	oReturn = oFieldNew;
        	return oReturn;
        }
        public override string No {
        	get {
        		string cReturn = "";
        		// Concatenates the flag, group and element numbers without separators. Example:
        		// "1", "20" and "10" give "12010". Needs oGroupCache and its Flag to be set.
        		cReturn= oGroupCache.Flag.FlagNo + oGroupCache.GroupNo + cGroupElementNo;
        		return cReturn;
        	}
        }
        public virtual uint OwnerAlignment { 
        	get {
        		uint n_owner_alignmentReturn = nOwnerAlignment;
        		return n_owner_alignmentReturn;
        	}
        	set {
        		// Sets lHasChanged only when the alignment value differs.
        		if (value!=nOwnerAlignment) {
        			lHasChanged = true;
        			nOwnerAlignment = value;
        		}
        	}
        }
        public override WindowCacheObject Parent {
        	get {
        		WindowCacheObject oReturn = oGroupCache;
        		return oReturn;
        	}
        }
        public override void RemoveChild(WindowCacheObject oChild) {
        	uint uPos = 0;
        	// AScan returns the 1-based index of the first matching entry, or 0 when the child is
        	// absent, which makes the call a no-op. ADel shifts the later entries left, and ASize
        	// then drops the leftover last slot.
        	uPos= VulcanRTFuncs.Functions.AScan(new __Usual[] {(__Usual) aFields, new __Usual(oChild)});
        	if (uPos != 0) {
        		VulcanRTFuncs.Functions.ADel(aFields, uPos);
        		VulcanRTFuncs.Functions.ASize(aFields, VulcanRTFuncs.Functions.ALen(aFields)-1);
        	}
        }
        public override void SetNewParent(WindowCacheObject oNewParent, DynamicCacheManager oManager, Project oProject) {
        	SQLQuery sqlGEC = null;
        	GroupCache oNewGroupCache = null;
        	int nCountGEs = 0;
        	string cNewFlagNo = "", cNewGroupNo = "", cNewGENoTemp = "", cOldGeNo = "", cOldGePK = "", cOldFieldPK = "";
        	oNewGroupCache= (GroupCache)oNewParent;
        	cNewFlagNo= oNewGroupCache.Flag.FlagNo;
        	cNewGroupNo= oNewGroupCache.GroupNo;
        	// First checks whether the target group already has a row with this element number.
        	sqlGEC= new SQLQuery(oProject.Connection, "SELECT * FROM " + oManager.GroupElementRelation + " WHERE flag_no=? AND group_no=? AND group_element_no=?", new __Array(new __Usual[] {cNewFlagNo, cNewGroupNo, cGroupElementNo}), false);
        	// On any failed query the method closes the query and returns, leaving both the
        	// database and the cache as they were.
        	if (!(sqlGEC.Success)) {
        		sqlGEC.Close();
        		return;
        	} else {
        		nCountGEs= sqlGEC.RowCount;
        	}
        	sqlGEC.Close();
        	if (nCountGEs>0) {
        		// Picks the next free number as the numeric maximum plus one. Example: existing
        		// element numbers "10" and "20" give "21".
        		sqlGEC= new SQLQuery(oProject.Connection, "SELECT COALESCE(MAX(group_element_no::integer)+1,10)::text AS group_element_no FROM " + oManager.GroupElementRelation + " WHERE flag_no=? AND group_no=?", new __Array(new __Usual[] {cNewFlagNo, cNewGroupNo}), false);
        		if (!(sqlGEC.Success)) {
        			sqlGEC.Close();
        			return;
        		}
        		cNewGENoTemp= (string) sqlGEC.FieldGetByName("group_element_no");
        		sqlGEC.Close();
        	} else {
        		cNewGENoTemp= cGroupElementNo;
        	}
        	// The old key must be read before oGroupCache is replaced, because the UPDATE's WHERE
        	// clause and the field notifications both need it.
        	cOldGeNo= oGroupCache.Flag.FlagNo;
        	cOldGePK= oGroupCache.GroupNo;
        	cOldFieldPK= cGroupElementNo;
        	sqlGEC= new SQLQuery(oProject.Connection, "UPDATE " + oManager.GroupElementRelation + " SET flag_no=?, group_no=?, group_element_no=? WHERE flag_no=? AND group_no=? AND group_element_no=?", new __Array(new __Usual[] {cNewFlagNo, cNewGroupNo, cNewGENoTemp, cOldGeNo, cOldGePK, cOldFieldPK}), false);
        	if (!(sqlGEC.Success)) {
        		sqlGEC.Close();
        		return;
        	} else {
        		sqlGEC.Close();
        		// The in-memory number and parent change only after the UPDATE succeeds, so a
        		// failure leaves the cache consistent with the table.
        		cGroupElementNo= cNewGENoTemp;
        		oGroupCache= oNewGroupCache;
        		uint uIndex = 0, uMax = 0;
        		uMax= VulcanRTFuncs.Functions.ALen(aFields);
        		for (uIndex= 1; uIndex <= uMax;uIndex += 1){
        			FieldCache oFCTemp = null;
        			oFCTemp= (FieldCache) __Usual.ToObject(aFields.__GetElement((int) uIndex - 1));
        			// Each field gets the old flag, group and element numbers so it can update its
        			// own records to the new key.
        			oFCTemp.NotifyIdToChanged(cOldGeNo, cOldGePK, cOldFieldPK, oManager);
        		};
        	}
        }
        public virtual string Template { 
        	get {
        		string cReturn = cTemplate;
        		return cReturn;
        	}
        	set {
        		// Compares with StrEquals and sets lHasChanged only when the template actually
        		// changes.
        		if (!global::Library.Functions.StrEquals(value, cTemplate)) {
        			cTemplate = value;
        			lHasChanged = true;
        		}
        	}
        }
    }
}
