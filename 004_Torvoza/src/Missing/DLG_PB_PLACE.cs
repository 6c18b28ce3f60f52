/// <summary>
/// The push buttons of a search dialog by their control ids (Library.Functions.DialogWindow_ChangeDefaultPB makes one
/// the default): OK (id 1, as the dialogs' OK button) once there are hits to choose, the search button (id 3, after
/// OK and Cancel) while the search field has the focus.
/// </summary>
public enum DLG_PB_PLACE : uint
{
    OK = 1,
    DEFAULT = 3
}
