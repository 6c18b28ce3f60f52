/*
 * Revit-specific sync managers pair Revit elements with Galtenix database items. The abstract
 * generic base reports "Revit" as the linked application and reads key attribute values from each
 * item's underlying element through RevitUtils. Three concrete managers handle family symbols as
 * articles, element types as articles, and spatial elements as spatial database items. Each wraps
 * raw Revit objects in its item class and hands them to the inherited SyncMatch. The spatial
 * manager can reload zone lists when it is built, and it clears values either without or with the
 * model-name attribute.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// TRevitExternalItem must be a class implementing IRevitExternalItem, so both key lookups can
    /// reach RevitBaseElement.
    /// </summary>
    public abstract class RevitSyncManager<TRevitExternalItem, TDbItem> : SyncManagerBase<TRevitExternalItem, TDbItem>
        where TRevitExternalItem : class, IRevitExternalItem
        where TDbItem : IDbItem
    {
        protected RevitSyncManager
            (AttributeConfiguration config) :
            base (config)
        {

        }

        public override string ExternalLinkedApplicationName
        {
            get { return "Revit"; }
        }

        public override string GetElementKeyValueAsString(IExternalItem externalItem, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            // An item of another type throws InvalidCastException, and a null item passes the cast
            // but fails on RevitBaseElement. The element's own Document is passed rather than any
            // shared one.
            TRevitExternalItem xe = (TRevitExternalItem)externalItem;
            return RevitUtils.GetElementKeyValueAsString(
                revitItem: xe.RevitBaseElement,
                attributeKeyDefinition: externalAttributeKeyDefinition,
                document: xe.RevitBaseElement.Document
                );
        }

        public override object GetElementKeyValue(IExternalItem externalItem, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            TRevitExternalItem xe = (TRevitExternalItem)externalItem;
            return RevitUtils.GetElementKeyValue(
                revitItem: xe.RevitBaseElement,
                attributeKeyDefinition: externalAttributeKeyDefinition,
                document: xe.RevitBaseElement.Document
                );
        }
    }

    /// <summary>
    /// Matches Article items against Revit family symbols, each wrapped in a RevitArticle.
    /// </summary>
    public class RevitArticleSyncManager : RevitSyncManager<RevitArticle, Article>
    {
        public RevitArticleSyncManager(AttributeConfiguration config) : base(config)
        {
        }

        /// <summary>
        /// Matches Revit elements (e.g. Windows, Doors) to given GaltenixItems.
        /// </summary>
        /// <param name="galtenixItems"></param>
        /// <param name="symbols"></param>
        /// <param name="data"></param>
        /// <param name="oneToMany"></param>
        /// <returns></returns>
        public SyncMatchResultBase<RevitArticle, Article> SyncMatch(IEnumerable<Article> galtenixItems, IEnumerable<FamilySymbol> symbols, IRevitCommandData data, bool oneToMany = false)
        {
            IEnumerable<RevitArticle> creator = new List<RevitArticle>();
            // Null symbols leave the empty list, so matching runs against no Revit elements.
            // Select is deferred, so wrappers are built only when the inherited SyncMatch
            // enumerates the sequence, and anew on every enumeration.
            if (symbols != null)
            {
                creator = symbols.Select(sym => new RevitArticle(sym));
            }
            return SyncMatch(galtenixItems, creator, oneToMany);

        }
    }

        /// <summary>
        /// Same pattern as RevitArticleSyncManager, but for any ElementType wrapped in a
        /// RevitElementType.
        /// </summary>
        public class RevitElementTypeSyncManager : RevitSyncManager<RevitElementType, Article>
        {
            public RevitElementTypeSyncManager(AttributeConfiguration config) : base(config)
            {
            }

            /// <summary>
            /// Matches Revit elements (e.g. Windows, Doors) to given GaltenixItems.
            /// </summary>
            /// <param name="galtenixItems"></param>
            /// <param name="symbols"></param>
            /// <param name="data"></param>
            /// <param name="oneToMany"></param>
            /// <returns></returns>
            public SyncMatchResultBase<RevitElementType, Article> SyncMatch(IEnumerable<Article> galtenixItems, IEnumerable<ElementType> symbols, IRevitCommandData data, bool oneToMany = false)
            {
                IEnumerable<RevitElementType> creator = new List<RevitElementType>();
                if (symbols != null)
                {
                    creator = symbols.Select(sym => new RevitElementType(sym));
                }
                return SyncMatch(galtenixItems, creator, oneToMany);

            }
        }

    /// <summary>
    /// Matches Revit spatial elements, wrapped as RevitSpatialElement, to any SpatialDbItem
    /// subtype.
    /// </summary>
    public class RevitSpatialElementSyncManager<TSpatialDbItem> : RevitSyncManager<RevitSpatialElement, TSpatialDbItem>
        where TSpatialDbItem : SpatialDbItem
    {
        public RevitSpatialElementSyncManager(AttributeConfiguration config, bool reloadZones = false) : base(config)
        {
            // Reload all zones to prevent delays while browsing
            if (reloadZones)
            {
                // Picks config elements whose Galtenix definition is a
                // RoomZoneAttributeDefinition. Each one's value definition is then cast to
                // ZoneValueAttributeDefinition, which throws if it is any other type.
                IEnumerable<RoomZoneAttributeDefinition> roomZoneDefinitions = config.Elements
                    .Where(e => e.GaltenixAttributeDefinition is RoomZoneAttributeDefinition)
                    .Select(e => e.GaltenixAttributeDefinition).Cast<RoomZoneAttributeDefinition>();

                roomZoneDefinitions.ForEach(def =>
                {
                    ((ZoneValueAttributeDefinition)def.ValueAttributeDefinition).ReloadZones();
                });
            }
        }
        public SyncMatchResultBase<RevitSpatialElement, TSpatialDbItem> SyncMatch(IEnumerable<TSpatialDbItem> galtenixItems, IEnumerable<SpatialElement> spatialElements, IRevitCommandData data, bool oneToMany = false)
        {

            // As in the other managers, a null list yields an empty sequence, and wrapping is
            // deferred until enumeration.
            IEnumerable<RevitSpatialElement> creator = new List<RevitSpatialElement>();
            if(spatialElements != null)
            {
                creator = spatialElements.Select(elem => new RevitSpatialElement(elem));
            }

            return base.SyncMatch(galtenixItems, creator, oneToMany);
        }

        /// <summary>
        /// Clears every configured attribute except those whose external definition is a
        /// ModelNameAttribute, so the model name is kept.
        /// </summary>
        public override void ClearValues(IDbItem galtenixItem)
        {
            base.ClearValues(galtenixItem, this.Configuration.Elements
                .Where(e => !(e.ExternalAttributeDefinition is ModelNameAttribute)));
        }

        /// <summary>
        /// Unlike ClearValues, this also clears ModelNameAttribute values, and it accepts only a
        /// DbItem.
        /// </summary>
        public void ClearAllValues(DbItem galtenixItem)
        {
            base.ClearValues(galtenixItem, this.Configuration.Elements);
        }
    }
}
