/*
 * Binds the generic picture record to one table: after DBItemPicture stores the ID and metadata,
 * the constructor names the table and item-key column that all its SQL statements are built from.
 */
using Vulcan;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Library;
using Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class ArticlePicture : DBItemPicture
    {
        public ArticlePicture(Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition, bool lEditable)
            : base(oProject, nID, cTime, cUser, cNote, nPosition)
        {
            _cTable = "article_image";
            _cItemAtt = "article_id";
            this.lEditable = lEditable ? false : true;
        }
    }
}
