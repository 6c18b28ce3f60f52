using System;
using System.IO;

/// <summary>
/// A Word export to a new document (PurchaseExportSplitWindow.Export2Word): Start names the
/// file, the windows write their lists into it (WordListWriter), Show saves it and opens it in
/// the program registered for it.
/// </summary>
public class WordWriter : WordListWriter
{
    protected string cFileName = "";

    /// <summary>A new document in the temporary folder; false when there is none to write to.</summary>
    public virtual bool Start()
    {
        cFileName = Path.Combine(Path.GetTempPath(), "Galtenix_" + DateTime.Now.Ticks + ".doc");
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
