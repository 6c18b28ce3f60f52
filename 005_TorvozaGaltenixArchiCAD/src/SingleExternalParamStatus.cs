namespace Torvoza.Galtenix.ArchiCAD
{
    /// <summary>
    /// What setting a single parameter changed in the model (ACCallbackHandler.SetSingleParameter).
    /// </summary>
    public enum SingleExternalParamStatus
    {
        NothingChanged,
        ValueChanged,
        TypeChanged
    }
}
