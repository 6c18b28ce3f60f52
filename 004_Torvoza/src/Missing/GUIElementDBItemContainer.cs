using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// Binds dynamic GUI elements to the properties of one item (a DBRecord): bind(oElement,
/// #ControlProperty, #ItemProperty) shows the item's property in the element's control and
/// writes it back on save; bindOnlyRead shows it read-only and never writes it. The controls
/// exist once the drawer has drawn the elements; setting Item (or ReLoad) fills them.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GUIElementDBItemContainer
{
    protected sealed class Binding
    {
        public GUIElement oElement;
        public string cControlProperty;
        public string cItemProperty;
        public bool lReadOnly;
    }

    protected List<Binding> aBindings = new List<Binding>();
    protected object oItem;

    public GUIElementDBItemContainer()
    {
    }

    /// <summary>The bound item; setting it fills the drawn controls from it.</summary>
    public virtual object Item
    {
        get { return oItem; }
        set
        {
            oItem = value;
            ReLoad();
        }
    }

    protected virtual __Usual _Add(__Usual uElement, __Symbol symControlProperty, __Symbol symItemProperty, bool lReadOnly)
    {
        GUIElement oElement = __Usual.ToObject(uElement) as GUIElement;
        if (oElement != null)
        {
            aBindings.Add(new Binding { oElement = oElement, cControlProperty = symControlProperty.ToString(), cItemProperty = symItemProperty.ToString(), lReadOnly = lReadOnly });
            if (lReadOnly)
                oElement.SetReadOnly(true);
            if (oItem != null && Functions.IsAccess(oItem, symItemProperty.ToString()))
                oElement.DefaultVal = Functions.IVarGet(oItem, symItemProperty.ToString());
        }
        return uElement;
    }

    public virtual __Usual bind(__Usual uElement, __Symbol symControlProperty, __Symbol symItemProperty)
    {
        return _Add(uElement, symControlProperty, symItemProperty, false);
    }

    public virtual __Usual bind(GUIElement oElement, __Symbol symControlProperty, __Symbol symItemProperty)
    {
        return _Add(new __Usual(oElement), symControlProperty, symItemProperty, false);
    }

    public virtual __Usual bind(GUIElement oElement, string cControlProperty, string cItemProperty)
    {
        return _Add(new __Usual(oElement), new __Symbol(cControlProperty), new __Symbol(cItemProperty), false);
    }

    public virtual __Usual bindOnlyRead(__Usual uElement, __Symbol symControlProperty, __Symbol symItemProperty)
    {
        return _Add(uElement, symControlProperty, symItemProperty, true);
    }

    public virtual __Usual bindOnlyRead(GUIElement oElement, __Symbol symControlProperty, __Symbol symItemProperty)
    {
        return _Add(new __Usual(oElement), symControlProperty, symItemProperty, true);
    }

    /// <summary>Shows the item's current value of one bound property again.</summary>
    public virtual void ReLoadProperty(__Symbol symItemProperty)
    {
        foreach (Binding oBinding in aBindings)
        {
            if (string.Equals(oBinding.cItemProperty, symItemProperty.ToString(), StringComparison.OrdinalIgnoreCase))
                _Show(oBinding);
        }
    }

    /// <summary>Shows all bound properties of the item.</summary>
    public virtual void ReLoad()
    {
        foreach (Binding oBinding in aBindings)
            _Show(oBinding);
        _ShowMethodBindings();
    }

    /// <summary>Shows all bound properties of the item again (ReLoad).</summary>
    public virtual void Load()
    {
        ReLoad();
    }

    protected virtual void _Show(Binding oBinding)
    {
        if (oItem == null || !Functions.IsAccess(oItem, oBinding.cItemProperty))
            return;
        __Usual uValue = Functions.IVarGet(oItem, oBinding.cItemProperty);
        Control oControl = oBinding.oElement.Control;
        if (oControl == null)
            oBinding.oElement.DefaultVal = uValue;
        else
            Functions.IVarPut(oControl, oBinding.cControlProperty, uValue);
    }

    /// <summary>Writes the values of the writable bindings into oTarget (its ASSIGNs and exported variables).</summary>
    public virtual void SaveToItem(object oTarget)
    {
        if (oTarget == null)
            return;
        _SaveMethodBindings(oTarget);
        foreach (Binding oBinding in aBindings)
        {
            // an ASSIGN or an exported variable (a public field: the search filters' criteria)
            if (oBinding.lReadOnly || !(Functions.IsAssign(oTarget, oBinding.cItemProperty) || oTarget.GetType().GetField(oBinding.cItemProperty, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase) != null))
                continue;
            Control oControl = oBinding.oElement.Control;
            __Usual uValue = oControl == null ? oBinding.oElement.DefaultVal : Functions.IVarGet(oControl, oBinding.cControlProperty);
            if (oControl != null && oBinding.oElement is GUIElementNumeric && string.Equals(oBinding.cControlProperty, "VALUE", StringComparison.OrdinalIgnoreCase))
                uValue = oBinding.oElement.Value; // the edit holds text; the element gives the number typed
            Functions.IVarPut(oTarget, oBinding.cItemProperty, uValue);
        }
    }

    /// <summary>Writes the values of the writable bindings into Item.</summary>
    public virtual void _SaveBindings()
    {
        SaveToItem(oItem);
    }

    /// <summary>Writes the bindings into Item and saves it; false when there is no item or its Save fails.</summary>
    public virtual bool Save()
    {
        if (oItem == null)
            return false;
        _SaveBindings();
        return !Functions.IsMethod(oItem, "SAVE") || (bool)Functions.__InternalSend(new __Usual(oItem), "Save");
    }
    /// <summary>
    /// Shows the value of one bound property taken from oSource, not from Item (a pasted copy); a
    /// later save writes it into Item.
    /// </summary>
    public virtual void ReLoadPropertyFromItem(object oSource, __Symbol symItemProperty)
    {
        if (oSource == null || !Functions.IsAccess(oSource, symItemProperty.ToString()))
            return;
        foreach (Binding oBinding in aBindings)
        {
            if (!string.Equals(oBinding.cItemProperty, symItemProperty.ToString(), StringComparison.OrdinalIgnoreCase))
                continue;
            __Usual uValue = Functions.IVarGet(oSource, oBinding.cItemProperty);
            Control oControl = oBinding.oElement.Control;
            if (oControl == null)
                oBinding.oElement.DefaultVal = uValue;
            else
                Functions.IVarPut(oControl, oBinding.cControlProperty, uValue);
        }
    }
    protected List<Binding> aMethodBindings = new List<Binding>();
    protected List<__Usual> aMethodParams = new List<__Usual>();

    /// <summary>
    /// Binds an element to a pair of methods of the item taking uParam: Get&lt;cMethod&gt;(uParam) gives
    /// the value shown, Set&lt;cMethod&gt;(uParam, value) takes the value saved (e.g. the cost of one
    /// cost type of a lifetime cost year: "CostForType", type).
    /// </summary>
    public virtual __Usual bindMethod(__Usual uElement, __Symbol symControlProperty, string cMethod, __Usual uParam)
    {
        GUIElement oElement = __Usual.ToObject(uElement) as GUIElement;
        if (oElement != null)
        {
            aMethodBindings.Add(new Binding { oElement = oElement, cControlProperty = symControlProperty.ToString(), cItemProperty = cMethod });
            aMethodParams.Add(uParam);
        }
        return uElement;
    }

    protected virtual void _ShowMethodBindings()
    {
        for (int i = 0; i < aMethodBindings.Count; i++)
        {
            Binding oBinding = aMethodBindings[i];
            if (oItem == null || !Functions.IsMethod(oItem, "Get" + oBinding.cItemProperty))
                continue;
            __Usual uValue = Functions.Send(new __Usual(oItem), new __Symbol("Get" + oBinding.cItemProperty), aMethodParams[i]);
            if (oBinding.oElement.Control == null)
                oBinding.oElement.DefaultVal = uValue;
            else
                oBinding.oElement.Value = uValue;
        }
    }

    protected virtual void _SaveMethodBindings(object oTarget)
    {
        for (int i = 0; i < aMethodBindings.Count; i++)
        {
            Binding oBinding = aMethodBindings[i];
            if (!Functions.IsMethod(oTarget, "Set" + oBinding.cItemProperty))
                continue;
            __Usual uValue = oBinding.oElement.Control == null ? oBinding.oElement.DefaultVal : oBinding.oElement.Value;
            Functions.Send(new __Usual(oTarget), new __Symbol("Set" + oBinding.cItemProperty), aMethodParams[i], uValue);
        }
    }
}
