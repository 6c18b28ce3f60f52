using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Keeps the GrossNetAreaData of every room level of a project in the same tree as the
    /// levels, found by level id; the top item has id 0.
    /// </summary>
    public class GrossNetAreaManager
    {
        private readonly Dictionary<int, GrossNetAreaData> _areaData = new Dictionary<int, GrossNetAreaData>();

        /// <summary>
        /// Builds the area data for the top item and all levels below it. The totals are worked
        /// out by calling ComputeAreaData on the top item's data afterwards.
        /// </summary>
        public void Load(RoomLevelTopItem topItem)
        {
            _areaData.Clear();
            Add(topItem, null);
        }

        /// <summary>
        /// The area data of a level, or null for a level that is not known.
        /// </summary>
        public GrossNetAreaData GetAreaData(int levelID)
        {
            GrossNetAreaData data;
            return _areaData.TryGetValue(levelID, out data) ? data : null;
        }

        /// <summary>
        /// Adds area data for a level just created (saved, so it has its id) under its parent.
        /// </summary>
        public GrossNetAreaData CreateAreaData(RoomLevel level)
        {
            GrossNetAreaData data = new GrossNetAreaData(level, GetAreaData(level.ParentID));
            _areaData[level.ID] = data;
            data.Reload();
            return data;
        }

        /// <summary>
        /// Removes the area data of a level and of the levels below it; the parent's totals are
        /// worked out again.
        /// </summary>
        public void RemoveAreaData(RoomLevel level)
        {
            GrossNetAreaData data = GetAreaData(level.ID);
            if (data == null) return;
            data.Detach();
            Forget(data);
        }

        private void Add(AbstractRoomLevel level, GrossNetAreaData parent)
        {
            GrossNetAreaData data = new GrossNetAreaData(level, parent);
            _areaData[level.ID] = data;
            foreach (Vulcan.__Usual child in level.Children)
            {
                RoomLevel childLevel = Vulcan.__Usual.ToObject(child) as RoomLevel;
                if (childLevel != null)
                {
                    Add(childLevel, data);
                }
            }
        }

        private void Forget(GrossNetAreaData data)
        {
            _areaData.Remove(data.LevelID);
            foreach (GrossNetAreaData child in data.Children)
            {
                Forget(child);
            }
        }
    }
}
