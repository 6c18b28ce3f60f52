/*
 * Serves as the root of a cache tree: flags in aFlags, each flag's Groups, each group's Elements
 * and each element's Fields. Number-based lookups chain together: GetField uses GetGroupElement,
 * which uses GetGroup. Each level is searched with AScan and a PropertyEqualsBlock, which reads a
 * named property by late binding and compares it with a string. The root has no parent, and its
 * label holds the window type. NewChild appends a flag positioned after the current maximum.
 * SortChildren orders the flags and then asks each flag to sort its own children.
 */
using System;
using Vulcan.Internal;
using Vulcan;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes {
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class WindowCache : WindowCacheObject {
        /// <summary>An empty cache of the window type cType (kept in the label), drawn with tabs when lDrawTabs.</summary>
        public WindowCache(string cType, bool lDrawTabs) : base(new __Usual[0]) {
        	this.cLabel = cType;
        	this.lDrawTabs = lDrawTabs;
        	// The flag list starts as an empty array rather than null, so ALen and AAdd can be
        	// used on it straight away.
        	this.aFlags = new __Array();
        }
        public virtual Vulcan.__Array Flags {
        	get {
        		 __Array aReturn = aFlags;
        		return aReturn;
        	}
        }
        public override Vulcan.__Array Children {
        	get {
        		 __Array aReturn = aFlags;
        		return aReturn;
        	}
        }
        /// <summary>
        /// Walks every flag, group, element and field in array order and returns the first field
        /// whose GUID equals cGUID by ordinal, case-sensitive string equality. It returns null when
        /// no field matches. Each ALen bound is read again on every loop pass.
        /// </summary>
        public virtual FieldCache GetFieldByGUID(string cGUID) {
        	uint uIndex = 0, uIndex2 = 0, uIndex3 = 0, uIndex4 = 0;
        	for (uIndex= 1;uIndex <= VulcanRTFuncs.Functions.ALen(aFlags);uIndex += 1){
        		FlagCache oFlag = null;
        		oFlag= (FlagCache) __Usual.ToObject(aFlags.__GetElement((int) uIndex - 1));
        		for (uIndex2= 1;uIndex2 <= VulcanRTFuncs.Functions.ALen(oFlag.Groups);uIndex2 += 1){
        			GroupCache oGroup = null;
        			oGroup= (GroupCache) __Usual.ToObject(oFlag.Groups.__GetElement((int) uIndex2 - 1));
        			for (uIndex3= 1;uIndex3 <= VulcanRTFuncs.Functions.ALen(oGroup.Elements);uIndex3 += 1){
        				GroupElementCache oGroupElement = null;
        				oGroupElement= (GroupElementCache) __Usual.ToObject(oGroup.Elements.__GetElement((int) uIndex3 - 1));
        				for (uIndex4= 1;uIndex4 <= VulcanRTFuncs.Functions.ALen(oGroupElement.Fields);uIndex4 += 1){
        					FieldCache oField = null;
        					oField= (FieldCache) __Usual.ToObject(oGroupElement.Fields.__GetElement((int) uIndex4 - 1));
        					if (oField.GUID==cGUID)
        					{
        						return oField;
        					}
        				}
        			}
        		}
        	};
        	return null;
        }
        public virtual FlagCache NewFlag() {
        	FlagCache oReturn = (FlagCache) this.NewChild();
        	return oReturn;
        }
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[0])]
        public virtual void debug(params Vulcan.__Usual[] args) {
        	uint uFlagCache = 0;
        	uFlagCache = VulcanRTFuncs.Functions.ALen(aFlags);
        	VulcanRTFuncs.Functions.QOut((__Usual) "***************");
        	for (uint i = 1; i <= uFlagCache; i += 1)
        	{
        		VulcanRTFuncs.Functions.QOut((__Usual) ("Flag # " + VulcanRTFuncs.Functions.AsString((__Usual) i)));
        		VulcanRTFuncs.Functions.__InternalSend(aFlags.__GetElement((int) i - 1), "debug", new __Usual[0]);
        	}
        	VulcanRTFuncs.Functions.QOut((__Usual) "***************");
        }
        public virtual bool DrawTabs {
        	get {
        		bool l_draw_tabsReturn = lDrawTabs;
        		return l_draw_tabsReturn;
        	}
        }
        public __Array aFlags = null;
        public virtual object[] FlagsAsArray {
        	get {
        		 object[] aReturn = global::Library.Functions.ToDotNetArray(aFlags);
        		return aReturn;
        	}
        }
        /// <summary>
        /// AScan returns a 1-based index, with 0 meaning no flag has this FlagNo. That is why the
        /// element is read at index minus one and null is returned for 0.
        /// </summary>
        public virtual FlagCache GetFlag(string cFlagNo) {
        	FlagCache oReturn = null;
        	uint uIndex = 0;
        	uIndex= VulcanRTFuncs.Functions.AScan(new __Usual[] {(__Usual) aFlags, (__Usual) (Vulcan.Codeblock) new PropertyEqualsBlock("FlagNo", cFlagNo)});
        	if (uIndex!=0) {
        		oReturn= (FlagCache) __Usual.ToObject(aFlags.__GetElement((int) uIndex - 1));
        	} else {
        		oReturn= null;
        	}
        	return oReturn;
        }
        /// <summary>
        /// Returns null when the flag, the group, the element or the field cannot be found. Only
        /// the first field with a matching FieldNo is returned.
        /// </summary>
        public virtual FieldCache GetField(string FlagNo, string GroupNo, string GroupElementNo, string FieldNo) {
        	FieldCache oReturn = null;
        	GroupElementCache oGroupElementCache = null;
        	oGroupElementCache= GetGroupElement(FlagNo, GroupNo, GroupElementNo);
        	if (oGroupElementCache == null) {
        		return oReturn;
        	}
        	uint uIndex = 0;
        	uIndex= VulcanRTFuncs.Functions.AScan(new __Usual[] {(__Usual) oGroupElementCache.aFields, (__Usual) (Vulcan.Codeblock) new PropertyEqualsBlock("FieldNo", FieldNo)});
        	if (uIndex!=0) {
        		oReturn= (FieldCache) __Usual.ToObject(oGroupElementCache.aFields.__GetElement((int) uIndex - 1));
        	} else {
        		oReturn= null;
        	}
        	return oReturn;
        }
        /// <summary>
        /// Collects the flags whose Placement equals cPlacement, in aFlags order, into a new array.
        /// When none match it returns an empty array, not null.
        /// </summary>
        public virtual __Array GetFlagsFromPlacement(string cPlacement) {
        	__Array aReturn = null;
        	__Array aFlagsToAdd = null;
        	uint uIndex = 0, uMax = 0;
        	aFlagsToAdd= new __Array(new __Usual[0]);
        	uMax= VulcanRTFuncs.Functions.ALen(aFlags);
        	for (uIndex= 1; uIndex <= uMax;uIndex += 1){
        		FlagCache oFCTemp = null;
        		oFCTemp= (FlagCache) __Usual.ToObject(aFlags.__GetElement((int) uIndex - 1));
        		if (oFCTemp.Placement==cPlacement) {
        			VulcanRTFuncs.Functions.AAdd(aFlagsToAdd, oFCTemp);
        		}
        	};
        	aReturn= aFlagsToAdd;
        	return aReturn;
        }
        /// <summary>
        /// Two-step lookup: the first flag with a matching FlagNo, then the first group inside that
        /// flag with a matching GroupNo. A miss at either step gives null.
        /// </summary>
        public virtual GroupCache GetGroup(string cFlagNo, string cGroupNo) {
        	GroupCache oGroupReturn = null;
        	__Array aGroups = null;
        	FlagCache oFlagCache = null;
        	uint uIndex = 0;
        	uIndex= VulcanRTFuncs.Functions.AScan(
        		new __Usual[] {(__Usual) aFlags, (__Usual) (Vulcan.Codeblock) new PropertyEqualsBlock("FlagNo", cFlagNo)}
        	);
        	if (uIndex != 0) {
        		oFlagCache= (FlagCache) __Usual.ToObject(aFlags.__GetElement((int) uIndex - 1));
        	} else {
        		oGroupReturn= null;
        		return oGroupReturn;
        	}
        	aGroups= oFlagCache.Groups;
        	uIndex= VulcanRTFuncs.Functions.AScan(
        		new __Usual[] {(__Usual) aGroups, (__Usual) (Vulcan.Codeblock) new PropertyEqualsBlock("GroupNo", cGroupNo)}
        	);
        	if (uIndex!=0) {
        		oGroupReturn= (GroupCache) __Usual.ToObject(aGroups.__GetElement((int) uIndex - 1));
        	} else {
        		oGroupReturn= null;
        	}
        	return oGroupReturn;
        }
        /// <summary>
        /// Relies on GetGroup for the first two levels and then scans that group's elements by
        /// GroupElementNo. A miss at any level gives null.
        /// </summary>
        public virtual GroupElementCache GetGroupElement(string FlagNo, string GroupNo, string GroupElementNo) {
        	GroupElementCache oReturn = null;
        	GroupCache oGroupCache = null;
        	oGroupCache= GetGroup(FlagNo, GroupNo);
        	if (oGroupCache == null) {
        		return oReturn;
        	}
        	uint uIndex = 0;
        	uIndex= VulcanRTFuncs.Functions.AScan(
        		new __Usual[] {(__Usual) oGroupCache.Elements, (__Usual) (Vulcan.Codeblock) new PropertyEqualsBlock("GroupElementNo", GroupElementNo)}
        	);
        	if (uIndex!=0) {
        		oReturn= (GroupElementCache) __Usual.ToObject(oGroupCache.aElements.__GetElement((int) uIndex - 1));
        	} else {
        		oReturn= null;
        	}
        	return oReturn;
        }
        /// <summary>
        /// Builds a blank flag owned by this window, marks it as new, and gives it a position one
        /// past the highest existing one. Example: positions 2 and 3 give 4, and an empty list
        /// gives 1.
        /// </summary>
        public override WindowCacheObject NewChild() {
        	WindowCacheObject oReturn = null;
        	FlagCache oNewFlag = null;
        	oNewFlag= new FlagCache(this, "", "", false, 0, "flag");
        	oNewFlag.IsNew = true;
        	uint nFlags = 0, nIndex = 0, uPosMax = 0;
        	FlagCache oFlagTemp = null;
        	nFlags= VulcanRTFuncs.Functions.ALen(aFlags);
        	uPosMax = 0;
        	for (nIndex= 1;nIndex <= nFlags;nIndex += 1){
        		oFlagTemp= (FlagCache) __Usual.ToObject(aFlags.__GetElement((int) nIndex - 1));
        		uPosMax= (uint) Math.Max(uPosMax, oFlagTemp.Position);
        	};
        	oNewFlag.Position = (int) (uPosMax + 1);
        	VulcanRTFuncs.Functions.AAdd(aFlags, oNewFlag);
        	oReturn = oNewFlag;
        	return oReturn;
        }
        /// <summary>
        /// Always null, because the window cache is the root of the tree.
        /// </summary>
        public override WindowCacheObject Parent {
        	get {
        		WindowCacheObject oReturn = null;
        		return oReturn;
        	}
        }
        public override void RemoveChild(WindowCacheObject oChild) {
        	uint uCount = 0;
        	// The index is 0 when oChild is not in the list, which makes the call a no-op.
        	// Otherwise ADel shifts the later flags left and ASize drops the leftover last slot.
        	uCount = VulcanRTFuncs.Functions.AScan(new __Usual[] {(__Usual) aFlags, new __Usual(oChild)});
        	bool bFound = (uCount!=0);
        	if (bFound) {
        		VulcanRTFuncs.Functions.ADel(aFlags, uCount);
        		VulcanRTFuncs.Functions.ASize(aFlags, VulcanRTFuncs.Functions.ALen(aFlags)-1);
        	}
        }
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[0])]
        public override void SortChildren(params Vulcan.__Usual[] args) {
        	// The flags are sorted only when lMustSort is set. AEval still runs every time, so
        	// each flag sorts its own children even when the flag order has not changed.
        	if (lMustSort) {
        		base.SortCacheObjectsArray(aFlags);
        		lMustSort = false;
        	}
        	VulcanRTFuncs.Functions.AEval(aFlags, (Vulcan.Codeblock) new SortChildrenBlock());
        }
        /// <summary>
        /// Returns cLabel, which the constructor fills with the window type.
        /// </summary>
        public virtual string Type {
        	get {
        		string cReturn = cLabel;
        		return cReturn;
        	}
        }
        protected bool lDrawTabs;
        /// <summary>
        /// One-argument codeblock used as an AScan predicate. Eval reads the property named
        /// cPropertyName from the element by late-bound IVarGet and returns a logical value saying
        /// whether it equals cValue.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        private sealed class PropertyEqualsBlock : Vulcan.Codeblock {
        	private string cPropertyName;
        	private string cValue;
        	internal PropertyEqualsBlock(string cPropertyName, string cValue) : base(1) {
        		this.cPropertyName = cPropertyName;
        		this.cValue = cValue;
        	}
        	public override __Usual Eval(params __Usual[] args) {
        		object oElement = __Usual.ToObject(Vulcan.Codeblock._BlockArg(args, 0));
        		return (__Usual) (VulcanRTFuncs.Functions.IVarGet(oElement, cPropertyName) == (__Usual) cValue);
        	}
        }
        /// <summary>
        /// One-argument codeblock for AEval that sends "SortChildren" to each element, which
        /// carries the sort down one more level of the tree.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        private sealed class SortChildrenBlock : Vulcan.Codeblock {
        	internal SortChildrenBlock() : base(1) {
        	}
        	public override __Usual Eval(params __Usual[] args) {
        		return VulcanRTFuncs.Functions.__InternalSend(Vulcan.Codeblock._BlockArg(args, 0), "SortChildren", new __Usual[0]);
        	}
        }
    }
}
