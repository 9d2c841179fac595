/// <summary>
/// Framework log, tagged with the part of the game that logs.
/// </summary>
public static class MELogs
{
	public static void Log(string a_msg, string a_tag, bool a_important)
	{
		BEDebug.Log(string.IsNullOrEmpty(a_tag) ? a_msg : "[" + a_tag + "] " + a_msg, a_important);
	}
}
