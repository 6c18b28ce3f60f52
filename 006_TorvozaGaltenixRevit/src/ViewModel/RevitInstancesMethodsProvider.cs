using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// The model side of the occurrence sync in Revit: new instances of an item's type are placed in
    /// the room (at its location point, on its level; the type activated first), instances without
    /// an occurrence are deleted. Runs inside the sync's transaction.
    /// </summary>
    public class RevitInstancesMethodsProvider : IModelInstancesMethodsProvider<RevitInstance, RevitArticle, RevitSpatialElement>
    {
        private readonly IRevitCommandData data;

        public RevitInstancesMethodsProvider(IRevitCommandData data)
        {
            this.data = data;
        }

        public bool AddExternalInstance(RevitSpatialElement room, RevitArticle article, int count, out IEnumerable<RevitInstance> addedInstances, out string errorDescription)
        {
            addedInstances = Enumerable.Empty<RevitInstance>();
            var location = room.RevitElement.Location as LocationPoint;
            var level = data.Document.GetElement(room.RevitElement.LevelId) as Level;
            if (location == null || level == null)
            {
                errorDescription = string.Format("The room \"{0}\" is not placed on a level; no instance of \"{1}\" was placed.", room.Label, article.Label);
                return false;
            }
            var symbol = article.RevitElement;
            if (!symbol.IsActive) symbol.Activate();
            var added = new List<RevitInstance>();
            for (var i = 0; i < count; i++)
                added.Add(new RevitInstance(data.Document.Create.NewFamilyInstance(location.Point, symbol, null, level, StructuralType.NonStructural)));
            addedInstances = added;
            errorDescription = string.Empty;
            return true;
        }

        public bool DeleteExternalInstance(RevitInstance instanceToBeDeleted)
        {
            try
            {
                return data.Document.Delete(instanceToBeDeleted.RevitElement.Id).Count > 0;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                return false;
            }
        }
    }
}
