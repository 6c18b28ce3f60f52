using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// A menu built anew each time it opens (MenuInit clears it and calls BuildMenu): by default the
/// actions aAIDs (or those it was made with); the kinds build theirs from data (zones, articles
/// to switch to …). (oProject, nPermissionGroup, aAIDs)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DynamicMenu : ContextMenu
{
    protected __Array aAIDs;

    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup", "aAIDs" })]
    public DynamicMenu(params __Usual[] a) : base(__Usual._NIL, a != null && a.Length > 0 ? a[0] : __Usual._NIL, a != null && a.Length > 1 ? a[1] : __Usual._NIL)
    {
        aAIDs = a != null && a.Length > 2 && VulcanRTFuncs.Functions.IsArray(a[2]) ? (__Array)a[2] : new __Array();
    }

    /// <summary>Appends the actions aAIDs (null: the menu's own).</summary>
    public virtual void BuildMenu(__Array aAIDs)
    {
        foreach (__Usual uAID in aAIDs ?? this.aAIDs)
        {
            AppendItem(uAID);
        }
    }
}
