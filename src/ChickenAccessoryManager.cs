using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The accessories of the game, read from Resources/data/accessories.xml.
/// </summary>
public static class ChickenAccessoryManager
{
	private const string IMAGE = "accessories/accessory";

	private static Dictionary<int, ChickenAccessory> m_accessories;

	/// <summary>
	/// The accessory of that id (null when unknown), with its image when a_withImage.
	/// </summary>
	public static ChickenAccessory GetAccessory(int a_id, bool a_withImage)
	{
		if (m_accessories == null)
		{
			m_accessories = new Dictionary<int, ChickenAccessory>();
			TextAsset data = Resources.Load("data/accessories") as TextAsset;
			foreach (XmlNode node in MEData.LoadXML(data.text).DocumentElement.ChildNodes)
			{
				ChickenAccessory accessory = new ChickenAccessory(node);
				m_accessories[accessory.m_id] = accessory;
			}
		}
		ChickenAccessory found;
		if (!m_accessories.TryGetValue(a_id, out found))
		{
			return null;
		}
		if (a_withImage && found.m_image == null)
		{
			found.m_image = Resources.Load(IMAGE) as Texture2D;
		}
		return found;
	}

	/// <summary>
	/// The frame showing that accessory, -1 for none.
	/// </summary>
	public static int GetFrameForAccessorieById(int a_id)
	{
		ChickenAccessory accessory = GetAccessory(a_id, false);
		return accessory != null ? accessory.m_frame : -1;
	}
}
