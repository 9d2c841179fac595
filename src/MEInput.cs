/// <summary>
/// Whether the current IMGUI page or popup keeps touches from reaching the game behind it (GUIButton
/// ignores them while it is set).
/// </summary>
public static class MEInput
{
	public static bool Locked { get; private set; }

	public static void GUILockInputs()
	{
		Locked = true;
	}

	public static void GUIUnlockInputs()
	{
		Locked = false;
	}
}
