using Vulcan;
using Vulcan.Internal;

/// <summary>
/// What a tree filler is told about an item row that shows a function number (articles, rooms):
/// the row's type as in TreeItemDesc and the item's function number (FuncNo).
/// </summary>
public class TreeItemFuncNoDesc : TreeItemDesc
{
    protected string cFuncNo = "";

    [ClipperCallingConvention(new string[] { "nType" })]
    public TreeItemFuncNoDesc(params __Usual[] args) : base(args)
    {
    }

    public virtual string FuncNo
    {
        get
        {
            return cFuncNo;
        }
        set
        {
            cFuncNo = value ?? "";
        }
    }
}
