/// <summary>
/// Whether the current IMGUI page keeps touches from reaching the game behind it.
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
