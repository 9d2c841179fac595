/// <summary>
/// Opening until MyOnGUI first draws it, then Open; Closing once it starts closing.
/// </summary>
public enum MEPopupState
{
	Opening,
	Open,
	Closing
}
