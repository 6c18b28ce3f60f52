/// <summary>
/// A progress dialog that shows the step under way (AgreementArticleAggregatedOccurrenceWindow
/// writes each saved occurrence's name through it): ProgressBarDialog is one.
/// </summary>
public interface ProgressDialog
{
    void AppendProgress(string cText);
}

public partial class ProgressBarDialog : ProgressDialog
{
}
