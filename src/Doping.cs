/*
 * Holds one doping item read from an XML node: id, name and frame attributes are required, while
 * category, price and highPrice default to 0. Child boost nodes fill a stat-to-value table and
 * child bonus nodes fill a type-to-value table.
 */
using UnityEngine;
using System.Xml;

using System.Collections.Generic;


public class Doping
{
  public int m_id;

  public string m_name;

  public int m_price;
  public int m_highPrice;

  public Texture2D m_image;

  public int m_frame;

  public int m_category;

  public ChickenStat m_link;
  /// <summary>
  /// Created with the object and only appended to, so calling SetFromXmlNode twice with the same
  /// stats throws on Dictionary.Add.
  /// </summary>
  public Dictionary<ChickenStat, int> m_boosts = new Dictionary<ChickenStat, int>();
  public Dictionary<int, int> m_bonus = new Dictionary<int, int>();

  public Doping()
  {
  }

  public Doping(XmlNode a_node)
  {
    this.SetFromXmlNode(a_node);
  }
  
  public void SetFromXmlNode(XmlNode a_node)
  {
    // A missing required attribute gives a null attribute and throws before any later field is
    // set.
    this.m_id = int.Parse(a_node.Attributes["id"].Value);
    this.m_name = a_node.Attributes["name"].Value;
    this.m_frame = int.Parse(a_node.Attributes["frame"].Value);

    if (a_node.Attributes["category"] != null)
    {
      this.m_category = int.Parse(a_node.Attributes["category"].Value);
    }
    else
      this.m_category = 0;

    {
      XmlAttribute xmlAttr = a_node.Attributes["price"];
      this.m_price = xmlAttr!=null?int.Parse(xmlAttr.Value):0;
    }

    {
      XmlAttribute xmlAttr = a_node.Attributes["highPrice"];
      this.m_highPrice = xmlAttr!=null?int.Parse(xmlAttr.Value):0;
    }

    // m_link takes the stat of the first child node only; if that child is neither boost nor
    // bonus, it stays strength even when later children name another stat.
    bool b_first = true;
    this.m_link = ChickenStat.strength;
    foreach(XmlNode node in a_node.ChildNodes)
    {
      ChickenStat a_stat = ChickenStat.strength;
      if (node.Name == "boost")
      {
        a_stat = (ChickenStat)System.Enum.Parse(typeof(ChickenStat), node.Attributes["stat"].Value);
        int a_boost = int.Parse(node.Attributes["value"].Value);
        this.m_boosts.Add(a_stat, a_boost);
      }
      if (node.Name == "bonus")
      {
        a_stat = (ChickenStat)System.Enum.Parse(typeof(ChickenStat), node.Attributes["stat"].Value);
        int a_bonusCoinType = int.Parse(node.Attributes["type"].Value);
        int a_bonusValue = int.Parse(node.Attributes["value"].Value);
        // Bonuses are keyed by type and the parsed stat is used only for m_link, so two bonuses
        // with the same type throw.
        this.m_bonus.Add(a_bonusCoinType, a_bonusValue);
      }
      if (b_first)
      {
        this.m_link = a_stat;
        b_first = false;
      }
    }
  }
}
