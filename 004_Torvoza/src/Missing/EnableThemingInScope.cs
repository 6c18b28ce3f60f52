using System;

/// <summary>
/// Turns on the visual styles (themed common controls) for the WinForms windows created while the
/// object lives; Start creates it before the application object and lets it go after Exec.
/// </summary>
public class EnableThemingInScope : IDisposable
{
    private bool lEnabled;

    public EnableThemingInScope(bool lEnable)
    {
        // Visual styles can only be switched on before the first window is created; once on they
        // stay on for the process.
        if (lEnable && !System.Windows.Forms.Application.RenderWithVisualStyles)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
        }
        lEnabled = lEnable && System.Windows.Forms.Application.RenderWithVisualStyles;
    }

    public bool Enabled
    {
        get { return lEnabled; }
    }

    public void Dispose()
    {
        lEnabled = false;
        GC.SuppressFinalize(this);
    }
}
