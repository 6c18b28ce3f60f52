/*
 * Picture window that, after each image is added or deleted through it, writes whether any images
 * remain into the edited level's HasImages. It then sends the owner NOTIFY with
 * #UPDATETREELEVELITEM and that level.
 */
using System.Windows.Forms;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;

public class FunctionProgramPictureWindow : PictureWindow
{
    public FunctionProgramPictureWindow(Window oOwner, Project oProject) : base(new __Usual(oOwner), new __Usual(oProject)) { }

    [ClipperCallingConvention(new string[] { })]
    public override void _UpdateImageStatusInTree(params __Usual[] args)
    {

        // Does nothing unless the owner has a NOTIFY method and the loaded item is a
        // GroupElementCacheContainerLevel.
        if (Functions.IsMethod(this.Owner, "NOTIFY") && Functions.IsInstanceOfUsual(new __Usual(oItem), "GROUPELEMENTCACHECONTAINERLEVEL"))
        {
            GroupElementCacheContainerLevel oGELCItem = (GroupElementCacheContainerLevel)oItem;
            oGELCItem.HasImages = Functions.ALen(aImages) != 0;
            Functions.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("UPDATETREELEVELITEM"), new __Usual(oGELCItem));
        }


    }

    public override void DeleteImage()
    {
        base.DeleteImage();
        _UpdateImageStatusInTree();
    }

    [ClipperCallingConvention(new string[] { })]
    public override void AddImage(params __Usual[] args)
    {
        base.AddImage();
        _UpdateImageStatusInTree();
    }


}
