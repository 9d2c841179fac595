using System.IO;
using System.Xml;

public static class MEData
{
	/// <summary>
	/// Parses XML text; a_trim drops the blanks around it first.
	/// </summary>
	public static XmlDocument LoadXML(string a_xml, bool a_trim = false)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(a_trim ? a_xml.Trim() : a_xml);
		return doc;
	}

	public static string GetXMLAsString(XmlDocument a_doc)
	{
		StringWriter text = new StringWriter();
		a_doc.Save(text);
		return text.ToString();
	}
}
