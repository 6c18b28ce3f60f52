/*
 * Indexes a document's spatial elements by the string value of a key attribute, gathering them
 * through the AllInSchedule filter with fresh RevitIdelingCommandData. GetDictionaryList keeps
 * every element id per key. GetUniqueDictionary keeps only keys held by exactly one element and
 * counts the elements it leaves out.
 */
using System.Collections.Generic;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.ViewModel;

using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RoomKeys
    {
        public Dictionary<string, List<ElementId>> GetDictionaryList<T>(Document doc, IExternalAttributeDefinition keyAttribute) where T : SpatialElement
        {
            Dictionary<string, List<ElementId>> keyDictionary = new Dictionary<string, List<ElementId>>();
            IList<T> rooms = RevitUtils.GetRevitElements<T>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, new RevitIdelingCommandData(doc));
            foreach (T item in rooms)
            {
                // Values are compared as strings after Convert.ToString, so values of different
                // types that print alike share one key.
                string keyValue = System.Convert.ToString(RevitUtils.GetElementValue(doc, item, keyAttribute));
                if (keyDictionary.ContainsKey(keyValue))
                {
                    keyDictionary[keyValue].Add(item.Id);
                }
                else
                {
                    keyDictionary.Add(keyValue, new List<ElementId>(){ item.Id });
                }
            }
            return keyDictionary;
        }

        /// <summary>
        /// duplicateRoomsCount is only added to, never reset, so the caller supplies its starting
        /// value and can add up over several calls.
        /// </summary>
        public Dictionary<string, ElementId> GetUniqueDictionary<T>(Document doc, IExternalAttributeDefinition keyAttribute, ref int duplicateRoomsCount) where T : SpatialElement
        {
            IList<T> rooms = RevitUtils.GetRevitElements<T>(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllInSchedule, new RevitIdelingCommandData(doc));
            Dictionary<string, ElementId> keyDictionary = new Dictionary<string, ElementId>();
            HashSet<string> duplicateKeys = new HashSet<string>();
            foreach (T item in rooms)
            {
                string keyValue = System.Convert.ToString(RevitUtils.GetElementValue(doc, item, keyAttribute));
                //handle duplicate cases
                if (duplicateKeys.Contains(keyValue))
                {
                    duplicateRoomsCount++;
                }
                else if (keyDictionary.ContainsKey(keyValue))
                {
                    duplicateKeys.Add(keyValue);
                    keyDictionary.Remove(keyValue);
                    duplicateRoomsCount += 2;
                }
                else
                {
                    keyDictionary.Add(keyValue, item.Id);
                }
            }
            return keyDictionary;
        }


    }
}
