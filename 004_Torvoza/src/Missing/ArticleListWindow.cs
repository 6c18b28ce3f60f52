using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The list of articles in the articles module (ArticleViewWindow): one row per article; the
/// article window steps through it and writes a saved article's row again
/// (UpdateSelectedItems). (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleListWindow : DBRecordListWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public ArticleListWindow(params __Usual[] a) : base(a)
    {
    }
}
