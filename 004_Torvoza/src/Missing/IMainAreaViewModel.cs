
/// <summary>
/// The view model of a main area (the room level area list) that its row view models tell when
/// the selected level items change.
/// </summary>
public interface IMainAreaViewModel
{
    void HandleSelectedLevelItemsChanged();

    /// <summary>All rows of the area list (ZoneTypeViewModel sums the zone rows).</summary>
    System.Collections.ArrayList LevelItemVMs { get; }
}
