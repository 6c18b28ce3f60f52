/*
 * Points the generic item-picture logic at the existing_article_image table, keyed by
 * existing_article_id. The base constructor receives every argument unchanged, and the table names
 * are set afterwards.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class ExistingArticlePicture : DBItemPicture
    {
        public ExistingArticlePicture(Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition)
            : base(oProject, nID, cTime, cUser, cNote, nPosition)
        {
            _cTable = "existing_article_image";
            _cItemAtt = "existing_article_id";
        }
        
        
    }
    
}
