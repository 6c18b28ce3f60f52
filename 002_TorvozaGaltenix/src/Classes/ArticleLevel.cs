/*
 * Represents one node of the article function structure, read from article_func_structure, with
 * its id, parent id, name and number. A missing parent reads as 0. SubLevels is only a settable
 * list here and is filled from outside this class.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Classes.Item;
using Npgsql;

namespace Torvoza.Galtenix.Classes.Item
{
    public class ArticleLevel : DbItem, ILevelItem
    {
        public int Id { get { return (int)GetAttribute("level_id").Value; } }
        public int ParentId { get { return (int)(GetAttribute("parent").Value ?? 0); } }
        public string Name { get { return GetAttribute("name").StrValue; } }
        public string Number { get { return GetAttribute("no").StrValue; } }

        public IList<ArticleLevel> SubLevels { get; set; }

        public override bool IsEditable
        {
            get
            {
                // EquipmentRights is the minimum of the user's default rights and every
                // per-responsibility permission, so that minimum must be exactly 1.
                return CSProject.CurrentInstance.CurrentUser.EquipmentRights == 1;
            }
        }

        protected override string DbRelationName { get { return "article_func_structure"; } }
    }
}
