using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace Torvoza.Galtenix.GUI
{
    /// <summary>
    /// A module window with a level tree beside a list (the articles module), over
    /// SplitWindowWithIfcPane: the kinds create the tree (oTreeLevelWindow) and take its new
    /// selection in LevelItemChanged; a search's result is shown as a #SEARCH node at the top of the
    /// tree (_AddSearchLevel); a menu item of an equipment list type runs the window's method with
    /// the type (MenuCommand). The tree's focus notice (TreeWindowGotFocus) asks nothing here.
    /// (oOwner, oProject)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class AbstractViewWindow : SplitWindowWithIfcPane
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public AbstractViewWindow(params __Usual[] a) : base(a)
        {
        }

        /// <summary>The level tree got the focus (ArticleLevelTreeWindow tells it); nothing to do here.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void TreeWindowGotFocus(params __Usual[] a)
        {
        }

        /// <summary>The level tree of the window (the kinds create it in their constructors).</summary>
        protected AbstractLevelItemTreeWindow oTreeLevelWindow;

        /// <summary>The tree's selection changed: oLI is the selected level (null on a node that is no level).</summary>
        public virtual void LevelItemChanged(LevelItem oLI, TreeViewItem oOldItem, TreeViewItem oNewItem)
        {
        }

        /// <summary>
        /// Shows a search's result as the temporary node #SEARCH at the top of the tree (named after
        /// the search) and selects it; a second search renames the node. The kinds take the node
        /// away when another node is selected.
        /// </summary>
        public virtual void _AddSearchLevel(AbstractLevelItemTreeWindow oTree, string cName)
        {
            __Symbol symSearch = new __Symbol("SEARCH");
            TreeView oTreeView = oTree.TreeView;
            TreeViewItem oItem = __Usual.ToObject(oTreeView.GetItemAttributes(symSearch)) as TreeViewItem;
            string cText = Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH") + ": " + cName;
            if (oItem == null)
            {
                oItem = new TreeViewItem(new __Usual[] { symSearch, cText });
                oItem.NameSym = symSearch;
                oItem.TextValue = cText;
                oTreeView.AddItem(__Usual._NIL, oItem);
            }
            else
            {
                oItem.TextValue = cText;
                oTreeView.SetItemAttributes(oItem);
            }
            oTreeView.SelectItem(symSearch);
        }

        /// <summary>
        /// A menu item of an equipment list type (its hyper label carries the type; the command is named with LISTTYPE
        /// appended, _Menu.AppendItemFor) runs the window's method of the command without LISTTYPE with the type, e.g.
        /// ADDTOROOMLISTTYPE → AddToRoom(type). Other commands go on as VO sends them.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual MenuCommand(params __Usual[] a)
        {
            MenuCommandEvent oEvent = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as MenuCommandEvent : null;
            HyperLabelWithCargo oLabel = oEvent == null ? null : __Usual.ToObject(oEvent.HyperLabel) as HyperLabelWithCargo;
            if (oLabel != null && oLabel.Cargo is EquipmentListType)
            {
                string cCommand = oLabel.NameSym.ToString();
                string cMethod = cCommand.EndsWith("LISTTYPE") ? cCommand.Substring(0, cCommand.Length - 8) : "";
                if (cMethod.Length > 0 && VulcanRTFuncs.Functions.IsMethod(this, cMethod))
                {
                    VulcanRTFuncs.Functions.Send(new __Usual(this), new __Symbol(cMethod), new __Usual(oLabel.Cargo));
                    return __Usual._NIL;
                }
            }
            return base.MenuCommand(a);
        }
    }
}
