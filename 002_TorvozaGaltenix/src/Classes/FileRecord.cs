/*
 * Generic row of the file relation, always editable, used to read stored file metadata.
 */
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes.Item
{
    public class FileRecord : DbItem
    {
        public override bool IsEditable
        {
            get { return true; }
        }

        protected override string DbRelationName
        {
            get
            {
                return "file";
            }
        }
    }
}
