/*
 * Wraps one database level item as a tree node. DataObject exposes the item itself, and Label
 * reads the string value of the attribute whose key was passed in, looking it up on every read.
 */
using Torvoza.Galtenix.Classes.Item;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.ViewModel
{
   public class DbLevelItemViewModel<TLevelItem> : TreeViewItemViewModel where TLevelItem:DbItem, new()
   {
      private readonly TLevelItem levelItem;
      private readonly string levelNameDbKey;

      public DbLevelItemViewModel(TLevelItem level, string lvlNameAttributeKey)
      {
         this.levelItem = level;
         this.levelNameDbKey = lvlNameAttributeKey;
      }
      public override object DataObject { get { return levelItem; } }
      public override string Label
      {
         get { return levelItem.GetAttribute(levelNameDbKey).StrValue; }
      }
   }
}
