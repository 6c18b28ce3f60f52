using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace Torvoza.Galtenix.Forms
{
    /// <summary>
    /// The tool bar of the article window (ArticleWindow): previous/next article (1092/1091),
    /// copy the specification from/to other articles (1115/1116, enabled when the user may write
    /// the article's responsibility), the yellow note (1125, pressed while it is open), the parent
    /// article (1378, enabled when the article has one), the article log (1056) and print (1090).
    /// The items take their texts and rights from the project's actions. (oOwner, oProject, oMenu)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ArticleToolBar : _ToolBar
    {
        protected _Menu oMenu;

        [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oMenu" })]
        public ArticleToolBar(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
        {
            oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
            oMenu = a != null && a.Length > 2 ? __Usual.ToObject(a[2]) as _Menu : null;
            Populate();
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void Populate(params __Usual[] a)
        {
            foreach (int nAID in new int[] { 1092, 1091, 1115, 1116, 1125, 1378, 1056 })
            {
                if (oMenu != null)
                    AppendItemAndRegister(nAID, oMenu);
                else
                    AppendItem(nAID);
            }
            AppendItem(1090);
        }
    }
}
