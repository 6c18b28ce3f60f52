using Torvoza.Galtenix.Classes;

public partial class ReportTreeWindow
{
    /// <summary>A new report folder (1365 on the custom PDF reports or on a folder, AddLevel) is saved under the selected level with the name its factory gives; one the save refuses is not shown.</summary>
    protected override bool _CompleteNewLevel(LevelItem oChild)
    {
        return oChild.Save();
    }
}
