/*
 * Holds one accessory's id, type, subtype and frame parsed from its XML attributes, and writes
 * them back in that same element shape.
 */
using System.Xml;
using UnityEngine;

/// <summary>
/// An accessory a chicken can wear: &lt;accessory id="" type="" subtype="" frame=""/&gt;.
/// </summary>
public class ChickenAccessory
{
	public int m_id;
	public typeAccessory m_type;
	public int m_subType;
	public int m_frame;
	/// <summary>
	/// Stays null until ChickenAccessoryManager.GetAccessory is asked for the image.
	/// </summary>
	public Texture2D m_image;

	public ChickenAccessory(XmlNode a_node)
	{
		m_id = int.Parse(a_node.Attributes["id"].Value);
		// The type is stored as the enum's integer value, and generateXML casts it back the same
		// way.
		m_type = (typeAccessory)int.Parse(a_node.Attributes["type"].Value);
		m_subType = int.Parse(a_node.Attributes["subtype"].Value);
		m_frame = int.Parse(a_node.Attributes["frame"].Value);
	}

	public void generateXML(XmlWriter a_writer)
	{
		a_writer.WriteStartElement("accessory");
		a_writer.WriteAttributeString("id", m_id.ToString());
		a_writer.WriteAttributeString("type", ((int)m_type).ToString());
		a_writer.WriteAttributeString("subtype", m_subType.ToString());
		a_writer.WriteAttributeString("frame", m_frame.ToString());
		a_writer.WriteEndElement();
	}
}
