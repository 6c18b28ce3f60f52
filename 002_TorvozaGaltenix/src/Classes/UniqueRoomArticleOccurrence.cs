/*
 * An article occurrence in a unique room, saved to article_room_quantity. It adds planned and real
 * existing quantities and a planned sub-article count. Only the planned existing quantity can be
 * set, and each getter here throws when its attribute holds null.
 */
using System;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public class UniqueRoomArticleOccurrence : RoomArticleOccurrence
    {
        public override string SaveToTableName
        {
            get
            {
                return "article_room_quantity";
            }
        }

        public Int32 PlannedExistingQuantity
        {
            get
            {
                return (Int32)this.GetAttribute("existing_quantity").Value;
            }
            set
            {
                this.GetAttribute("existing_quantity").Value = value;
            }
        }

        public Int32 RealExistingQuantity
        {
            get
            {
                return (Int32)this.GetAttribute("real_existing_quantity").Value;
            }
        }

        public Int32 SubArticlesCount
        {
            get
            {
                return (Int32)this.GetAttribute("planned_no_subarticle").Value;
            }
        }
    }
}
