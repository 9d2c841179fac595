/// <summary>
/// A font size as a name and an integer, serializable for Unity.
/// </summary>
[System.Serializable]
public class FontSize
{
	public string name;
	public int size;
}
