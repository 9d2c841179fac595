/*
 * Thin wrappers over Unity's Debug output: important messages get a "[!]" prefix, and a failed
 * Assert logs an error with the current stack trace but does not throw or stop execution.
 */
using UnityEngine;

/// <summary>
/// The game's log: every message goes to the engine's console.
/// </summary>
public static class BEDebug
{
	public static void Log(object a_msg, bool a_important = false)
	{
		Debug.Log(a_important ? "[!] " + a_msg : a_msg);
	}

	public static void LogError(string a_msg)
	{
		Debug.LogError(a_msg);
	}

	public static void LogWarning(string a_msg)
	{
		Debug.LogWarning(a_msg);
	}

	public static void Assert(bool a_condition, string a_msg = "")
	{
		if (!a_condition)
		{
			Debug.LogError("Assertion failed: " + a_msg + "\n" + System.Environment.StackTrace);
		}
	}

	public static void PrintStack()
	{
		Debug.Log(System.Environment.StackTrace);
	}
}
