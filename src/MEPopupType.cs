/// <summary>
/// Kinds of MEMenu popup: distinct bits, so a menu allows or disallows several at once.
/// </summary>
[System.Flags]
public enum MEPopupType
{
	Alert = 1,
	Confirm = 2,
	Ask = 4,
	Notif = 8,
	Load = 16,
	Transition = 32,
	Tuto = 64
}
