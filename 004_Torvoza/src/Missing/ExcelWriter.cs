using System;
using System.IO;

/// <summary>
/// An Excel export to a new file (PurchaseExportSplitWindow.Export2Excel): Start names the file,
/// the windows write their lists into it (ExcelListWriter), Show saves it and opens it in the
/// program registered for it.
/// </summary>
public class ExcelWriter : ExcelListWriter
{
    protected string cFileName = "";

    /// <summary>A new file in the temporary folder; false when there is none to write to.</summary>
    public virtual bool Start()
    {
        cFileName = Path.Combine(Path.GetTempPath(), "Galtenix_" + DateTime.Now.Ticks + ".csv");
        return Directory.Exists(Path.GetTempPath());
    }

    public virtual string FileName
    {
        get { return cFileName; }
    }

    public virtual void Show()
    {
        File.WriteAllText(cFileName, Text, System.Text.Encoding.UTF8);
        System.Diagnostics.Process.Start(cFileName);
    }
}
