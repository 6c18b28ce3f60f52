/*
 * Serves as the fixed root of the article level tree, using the key "ArtcleRootItem" that
 * ArticleLevel.ParentStrId gives to first-level nodes. Its child type and its only context-menu
 * entry come from the first entry of ArticleManager.LevelNames, lower-cased. Save and Load both
 * just return false.
 */
using Vulcan;
using VulcanRTFuncs;
using Library;
using System.Runtime.InteropServices;


namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class ArticleLevelTopItem : LevelItem
    {
        public ArticleLevelTopItem(params __Usual[] args) : base(args)
        {
        }

        public override string ChildType
        {
            get
            {
                string result;
                __Array aaa = (__Array)VulcanRTFuncs.Functions.IVarGet(this.oProject.ArticleManager, "LevelNames");
                // When no level names are defined, the root has no child type.
                if ((VulcanRTFuncs.Functions.ALen(aaa) != 0))
                {
                    result = VulcanRTFuncs.Functions.Lower((string)aaa.__GetElement(0));
                }
                else
                {
                    result = ("");
                }
                return result;
            }
        }
        public override bool Save()
        {
            bool result = false;
            return result;
        }
        public override __Array ContextMenuAIDs
        {
            get
            {
                __Array result;
                __Array aaa;
                result = new __Array(new __Usual[0]);
                aaa = (__Array)VulcanRTFuncs.Functions.IVarGet(this.oProject.ArticleManager, "LevelNames");
                if ((VulcanRTFuncs.Functions.ALen(aaa) != 0))
                {
                    VulcanRTFuncs.Functions.AAdd(result, new __Array(new __Usual[] {
                        1054,
                        Language.Language.GetLang("LANG_NEW") + " " + VulcanRTFuncs.Functions.Lower((string)aaa.__GetElement(0)),
                        true
                    }));
                }
                else
                {
                    // Reading ContextMenuAIDs while LevelNames is empty shows this message box on
                    // every read and returns an empty menu.
                    global::Library.Functions.InformationBox("No levels defined", "System administrator needs to define article levels", null);
                }
                return result;
            }
        }
        
        public override string StrId
        {
            get
            {
                string result = "ArtcleRootItem";
                return result;
            }
        }
        public override string Label
        {
            get
            {
                string result = this.cName;
                return result;
            }
        }
        public override bool Load(global::SQLQuery oQuery)
        {
            bool result = false;
            return result;
        }
    }
}
