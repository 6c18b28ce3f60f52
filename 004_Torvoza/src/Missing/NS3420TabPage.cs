using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.GUI
{
    /// <summary>
    /// The NS 3420 page of an item (article, TIDA system): code, post number, text, sub text and
    /// revision of the item's NS 3420 description (its NS3420Code, NS3420PostNo, NS3420Text,
    /// NS3420SubText, NS3420Version). The page keeps the values in a manager (oManager, null while
    /// no item is shown); Save writes the edited values into the manager and the item and saves
    /// the item. The manager's TruncText is the text cut to its first line (the article page
    /// offers it as the article name). (oOwner)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class NS3420TabPage : TabDialogPage
    {
        /// <summary>The NS 3420 values of one item.</summary>
        public class NS3420Manager
        {
            protected object oItem;

            public NS3420Manager(object oItem)
            {
                this.oItem = oItem;
                NSCode = _Get("NS3420Code");
                PostNo = _Get("NS3420PostNo");
                Text = _Get("NS3420Text");
                SubText = _Get("NS3420SubText");
                Version = _Get("NS3420Version");
            }

            public object Item { get { return oItem; } }
            public string NSCode { get; set; }
            public string PostNo { get; set; }
            public string Text { get; set; }
            public string SubText { get; set; }
            public string Version { get; set; }

            /// <summary>The text up to its first line break, trimmed.</summary>
            public string TruncText
            {
                get
                {
                    string cText = Text ?? "";
                    int nBreak = cText.IndexOfAny(new char[] { '\r', '\n' });
                    return (nBreak < 0 ? cText : cText.Substring(0, nBreak)).Trim();
                }
            }

            protected string _Get(string cProperty)
            {
                return Functions.IsAccess(oItem, cProperty) ? Functions.AsString(Functions.IVarGet(oItem, cProperty)) : "";
            }

            /// <summary>Writes the values into the item and saves it.</summary>
            public bool Save()
            {
                Functions.IVarPut(oItem, "NS3420Code", NSCode ?? "");
                Functions.IVarPut(oItem, "NS3420Text", Text ?? "");
                Functions.IVarPut(oItem, "NS3420SubText", SubText ?? "");
                Functions.IVarPut(oItem, "NS3420Version", Version ?? "");
                int nPostNo;
                Functions.IVarPut(oItem, "NS3420PostNo", int.TryParse(PostNo, out nPostNo) ? nPostNo : 0);
                return !Functions.IsMethod(oItem, "SAVE") || (bool)Functions.__InternalSend(new __Usual(oItem), "Save");
            }
        }

        protected NS3420Manager oManager;
        protected SingleLineEdit oCodeSLE;
        protected SingleLineEdit oPostNoSLE;
        protected MultiLineEdit oTextMLE;
        protected MultiLineEdit oSubTextMLE;
        protected SingleLineEdit oVersionSLE;

        [ClipperCallingConvention(new string[] { "oOwner" })]
        public NS3420TabPage(params __Usual[] a) : base(a)
        {
            new FixedText(new __Usual[] { this, -1, new Point(new __Usual[] { 10, 260 }), new Dimension(new __Usual[] { 100, 20 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_CODE") });
            oCodeSLE = new SingleLineEdit(new __Usual[] { this, 201, new Point(new __Usual[] { 115, 260 }), new Dimension(new __Usual[] { 150, 20 }) });
            new FixedText(new __Usual[] { this, -1, new Point(new __Usual[] { 280, 260 }), new Dimension(new __Usual[] { 100, 20 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_NS_RUNNO") });
            oPostNoSLE = new SingleLineEdit(new __Usual[] { this, 202, new Point(new __Usual[] { 385, 260 }), new Dimension(new __Usual[] { 80, 20 }) });
            new FixedText(new __Usual[] { this, -1, new Point(new __Usual[] { 10, 235 }), new Dimension(new __Usual[] { 100, 20 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_NS_TEXT") });
            oTextMLE = new MultiLineEdit(new __Usual[] { this, 203, new Point(new __Usual[] { 115, 160 }), new Dimension(new __Usual[] { 400, 95 }) });
            new FixedText(new __Usual[] { this, -1, new Point(new __Usual[] { 10, 135 }), new Dimension(new __Usual[] { 100, 20 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_NS_SUB_TEXT") });
            oSubTextMLE = new MultiLineEdit(new __Usual[] { this, 204, new Point(new __Usual[] { 115, 60 }), new Dimension(new __Usual[] { 400, 95 }) });
            new FixedText(new __Usual[] { this, -1, new Point(new __Usual[] { 10, 30 }), new Dimension(new __Usual[] { 100, 20 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_REVISION") });
            oVersionSLE = new SingleLineEdit(new __Usual[] { this, 205, new Point(new __Usual[] { 115, 30 }), new Dimension(new __Usual[] { 150, 20 }) });
        }

        /// <summary>Shows the NS 3420 values of the manager's item.</summary>
        public override bool Load(Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager, bool lForceReload)
        {
            base.Load(oFieldDataManager, lForceReload);
            object oItem = oFieldDataManager == null ? null : oFieldDataManager.Item;
            if (oItem == null)
            {
                oManager = null;
                return false;
            }
            if (oManager != null && oManager.Item == oItem && !lForceReload)
                return true;
            oManager = new NS3420Manager(oItem);
            oCodeSLE.TextValue = oManager.NSCode;
            oPostNoSLE.TextValue = oManager.PostNo;
            oTextMLE.TextValue = oManager.Text;
            oSubTextMLE.TextValue = oManager.SubText;
            oVersionSLE.TextValue = oManager.Version;
            return true;
        }

        /// <summary>Writes the edited values into the item and saves it.</summary>
        [ClipperCallingConvention(new string[] { })]
        public override bool Save(params __Usual[] a)
        {
            if (oManager == null)
                return true;
            oManager.NSCode = oCodeSLE.TextValue;
            oManager.PostNo = oPostNoSLE.TextValue;
            oManager.Text = oTextMLE.TextValue;
            oManager.SubText = oSubTextMLE.TextValue;
            oManager.Version = oVersionSLE.TextValue;
            return oManager.Save();
        }
    }
}
