using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>The context menu of the rule run list; RuleRunWindow fills it from the selected row each time it opens.</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RuleRunWindowMenu : _Menu
{
    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public RuleRunWindowMenu(params __Usual[] a) : base(a)
    {
    }
}
