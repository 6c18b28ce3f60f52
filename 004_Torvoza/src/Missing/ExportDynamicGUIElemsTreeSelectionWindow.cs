using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Lang = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Excel
{
    /// <summary>
    /// The dialog of an Excel export in which the user ticks the dynamic fields to export: the
    /// kind's field tree (oFieldTree, with check boxes) in the left half, its heading (cHeader) and
    /// explanation (cDescription) in the right half over OK and Cancel. After OK (Result 1)
    /// SelectedFields holds the ticked fields in tree order. (oOwner, oProject)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ExportDynamicGUIElemsTreeSelectionWindow : DialogWindow
    {
        protected Project oProject;
        protected FieldTreeWindow oFieldTree;
        protected string cHeader = "";
        protected string cDescription = "";
        protected __Array aSelectedFields = new __Array();
        private bool lDrawn;

        public ExportDynamicGUIElemsTreeSelectionWindow(Window oOwner, Project oProject) : base(new __Usual[] { oOwner })
        {
            this.oProject = oProject;
            this.Caption = Lang.GetLang("LANG_EXPORT_TO_EXCEL");
            this.Form.ClientSize = new System.Drawing.Size(600, 400);
        }

        /// <summary>Draws the right half (heading, explanation, buttons) once and shows the dialog.</summary>
        [ClipperCallingConvention(new string[] { "kShowState" })]
        public override __Usual Show(params __Usual[] a)
        {
            if (!lDrawn)
            {
                lDrawn = true;
                int nWidth = (int)this.CanvasArea.Width, nHeight = (int)this.CanvasArea.Height, nLeft = nWidth / 2;
                new FixedText(new __Usual[] { this, 101, new Point(nLeft, nHeight - 30), new Dimension(nWidth - nLeft - 10, 20), cHeader });
                new FixedText(new __Usual[] { this, 102, new Point(nLeft, 50), new Dimension(nWidth - nLeft - 10, nHeight - 90), cDescription });
                PushButton oOK = new PushButton(new __Usual[] { this, 103, new Point(nWidth - 180, 10), new Dimension(80, 24), Lang.GetLang("LANG_OK") });
                oOK.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("OKBUTTON"), Lang.GetLang("LANG_OK") });
                PushButton oCancel = new PushButton(new __Usual[] { this, 104, new Point(nWidth - 90, 10), new Dimension(80, 24), Lang.GetLang("LANG_CANCEL") });
                oCancel.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CANCELBUTTON"), Lang.GetLang("LANG_CANCEL") });
                if (oFieldTree != null)
                    oFieldTree.EnableCheckBoxes();
            }
            return base.Show(a);
        }

        /// <summary>The fields ticked when OK was pressed.</summary>
        public virtual __Array SelectedFields
        {
            get { return aSelectedFields; }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void OKButton(params __Usual[] a)
        {
            aSelectedFields = oFieldTree == null ? new __Array() : oFieldTree.CheckedFields;
            this.EndDialog(1);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void CancelButton(params __Usual[] a)
        {
            this.EndDialog(0);
        }
    }
}
