using UnityEngine;

/// <summary>
/// Screen measures for the IMGUI layer.
/// </summary>
public static class MEUtilities
{
	/// <summary>
	/// The largest rect of the reference aspect ratio centred on the screen.
	/// </summary>
	public static Rect GetSafeFrame(Vector2 a_referenceResolution)
	{
		float width = Screen.width;
		float height = Screen.height;
		float ratio = a_referenceResolution.x / a_referenceResolution.y;
		if (width / height > ratio)
		{
			width = height * ratio;
		}
		else
		{
			height = width / ratio;
		}
		return new Rect((Screen.width - width) / 2f, (Screen.height - height) / 2f, width, height);
	}

	/// <summary>
	/// The diagonal, in inches, of a size in pixels at that DPI.
	/// </summary>
	public static float GetScreenDiagonal(Vector2 a_sizePixels, float a_dpi)
	{
		return a_dpi > 0 ? a_sizePixels.magnitude / a_dpi : 0f;
	}

	public static Vector2 GetScreenCenter()
	{
		return new Vector2(Screen.width / 2f, Screen.height / 2f);
	}

	public static Vector2 GetResolution()
	{
		return new Vector2(Screen.width, Screen.height);
	}
}
