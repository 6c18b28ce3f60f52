/// <summary>
/// Forwards only read-only requests, and only when the user's RoomRights exceed 2; every other call
/// does nothing.
/// </summary>
public class RoomPictureAndDocumentsTabPage : PictureAndDocumentsTabPage
{
	public RoomPictureAndDocumentsTabPage(Vulcan.__Usual oOwner, Vulcan.__Usual oProject) : base(oOwner, oProject)
	{
	}

	public override void SetReadOnly(bool lValue)
	{
		if (lValue)
		{
			if (oProject.User.RoomRights > 2)
			{
				base.SetReadOnly(lValue);
			}
		}
	}
}
