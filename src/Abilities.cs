/*
 * Builds ability data from XML and applies it to chickens during a fight. A ChickenAbility reads
 * an ability node and turns each child into an AbilityTrigger, which turns each of its own
 * children into an AbilityModifier. At the start of a fight, Activate resets the counters and
 * rolls random occurrence counts. Trigger then applies the modifiers to the chicken, the opponent
 * or both once its condition holds, and Continue reapplies them on later turns. Untrigger reverts
 * condition-based effects and counts occurrences until the trigger deactivates.
 */
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Traits spï¿½ciale
/// </summary>
public class AbilityTrigger
{
    // declenchement
    public AbilityLife m_life;// type de triggerrement
    public bool m_afterDamage = false;//le trait se declenche apres l'attaque
    public AbilityTarget m_target;
    public int m_nbTurnTriggered = 0; // nb de fois ou elle a ï¿½tï¿½ dï¿½clenchï¿½ depuis son activation
    public int m_nbTurnOccured = 0;// nb de fois ou elle a ï¿½tï¿½ declenchï¿½, sans compter ses rï¿½activations


	/// <summary>
	/// Stays -1 for BEGINNING triggers, because only the other types read the ratio attribute.
	/// </summary>
	public float m_ratio = -1f;

    // duration
    public AbilityDuration m_duration = AbilityDuration.NONE;// duree d'application dans un combat
	/// <summary>
	/// Only read for PROBABILITY and BEGINNING triggers; every other type keeps these -1 defaults.
	/// </summary>
	public int m_nbTurn = -1;// nb de tours d'application ou le nb min de tour d'application (si l'indï¿½terminï¿½ est activï¿½)
	public int m_minRangeD = -1;// valeur min pour le nb de tours random
	public int m_maxRangeD = -1;// valeur max pour le nb de tours random
	// occurence
	public AbilityOccur m_occur = AbilityOccur.NONE;// possibilitï¿½ de se redï¿½clencher aprï¿½s son arrï¿½t automatique (Probability & Beginning uniquements)
	/// <summary>
	/// The default of 1 is kept when occur is NONE, so Untrigger deactivates the trigger after its
	/// first completed run.
	/// </summary>
	public int m_nbOccur = 1;// nb de redï¿½clenchement possible
	public int m_minRangeOccur = -1;// valeur min pour le nb d'occurence en random
	public int m_maxRangeOccur = -1;// valeur max pour le nb d'occurence en random

	public List<AbilityModifier> m_modifiers = new List<AbilityModifier>();

    /// <summary>
    /// Cleared by Untrigger once the occurrence count is used up, and set again by Activate.
    /// </summary>
    public bool m_active = true;

    /// <summary>
    /// Filled only for CONDITION triggers: the buff value of m_ifCondition is compared with
    /// m_ifValue using the operator code handled in CheckCondition.
    /// </summary>
    public ChickenStat m_ifCondition;
    public int m_ifOperator;
    public int m_ifValue;

    /// <summary>
    /// Filled only for ACCESSORY triggers, either for a weapon type and subtype match or for an
    /// exact weapon id match.
    /// </summary>
    public bool m_typeAccessory;
    public int m_accessoryID;
    public int m_accessoryType;
    public int m_accessorySubType;


    /// <summary>
    /// A missing required attribute makes Value throw on the null attribute, and a malformed number
    /// makes the parse throw, so a bad node aborts construction.
    /// </summary>
    public AbilityTrigger(XmlNode a_node)
    {
        m_life = (AbilityLife)int.Parse(a_node.Attributes["type"].Value);

        if (m_life == AbilityLife.CONDITION)
        {
            m_ifCondition = (ChickenStat)Enum.Parse(typeof(ChickenStat), a_node.Attributes["ifcondition"].Value);
            m_ifOperator = int.Parse(a_node.Attributes["operator"].Value);
            m_ifValue = int.Parse(a_node.Attributes["ifvalue"].Value);
        }
        if (m_life == AbilityLife.ACCESSORY)
        {
            // Without an accessoryID attribute, the trigger matches by weapon type and subtype
            // instead of by id.
            m_typeAccessory = (a_node.Attributes["accessoryID"] == null);
            if (m_typeAccessory)
            {
                m_accessoryType = int.Parse(a_node.Attributes["accessoryType"].Value);
                m_accessorySubType = int.Parse(a_node.Attributes["accessorySubType"].Value);                
            }
            else
            {
                m_accessoryID = int.Parse(a_node.Attributes["accessoryID"].Value);       
            }

        }

        m_target = (AbilityTarget)int.Parse(a_node.Attributes["target"].Value);
        // afterDamage is optional; only the value 1 enables it, and any other or missing value
        // leaves it false.
        if (a_node.Attributes["afterDamage"] != null && int.Parse(a_node.Attributes["afterDamage"].Value) == 1)
        {
            m_afterDamage = true;
        }
        else
        {
            m_afterDamage = false;
        }

        // ratio
        if (m_life != AbilityLife.BEGINNING)
        {
            // Invariant culture makes a ratio such as 0.5 parse the same whatever the device
            // locale.
            m_ratio = float.Parse(a_node.Attributes["ratio"].Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        // Duration and occurrence settings are only read for these two types.
        if (m_life == AbilityLife.PROBABILITY || m_life == AbilityLife.BEGINNING)
        {
            // duration
            m_duration = (AbilityDuration)int.Parse(a_node.Attributes["duration"].Value);
            if (m_duration == AbilityDuration.FIXED)
            {
                m_nbTurn = int.Parse(a_node.Attributes["nbTurn"].Value);
            }
            else if (m_duration == AbilityDuration.UNDEFINED)
            {
                m_minRangeD = int.Parse(a_node.Attributes["rangeMin"].Value);
                m_maxRangeD = int.Parse(a_node.Attributes["rangeMax"].Value);
            }

            // occur
            m_occur = (AbilityOccur)int.Parse(a_node.Attributes["occur"].Value);
            if (m_occur == AbilityOccur.FIXED)
            {
                m_nbOccur = int.Parse(a_node.Attributes["nbOccur"].Value);
            }

            if (m_occur == AbilityOccur.UNDEFINED)
            {
                m_minRangeOccur = int.Parse(a_node.Attributes["rangeMinOccur"].Value);
                m_maxRangeOccur = int.Parse(a_node.Attributes["rangeMaxOccur"].Value);
            }
        }

        // Every child node becomes a modifier, in document order.
        foreach (XmlNode modNode in a_node.ChildNodes)
        {
            m_modifiers.Add(new AbilityModifier(modNode));
        }
    }

    /// <summary>
    /// Continue
    /// </summary>
    public void Continue(Chicken a_chicken, Chicken a_opponent)
    {
        // Reapplies the modifiers on a later turn without any condition check. The turn counter
        // always advances, even when the target value is unknown and only an error is logged.
        switch (m_target)
        {
            case AbilityTarget.ME:
                foreach (AbilityModifier mod in m_modifiers)
                {
                    mod.Continue(m_life == AbilityLife.ACCESSORY, a_chicken, null);
                }
                break;
            case AbilityTarget.OPPONENT:
                foreach (AbilityModifier mod in m_modifiers)
                {
                    mod.Continue(m_life == AbilityLife.ACCESSORY, a_opponent, null);
                }
                break;
            case AbilityTarget.BOTH:
                foreach (AbilityModifier mod in m_modifiers)
                {
                    mod.Continue(m_life == AbilityLife.ACCESSORY, a_chicken, a_opponent);
                }
                break;
            default:
                MELogs.Log("error on triggerability", string.Empty, false);
                break;
        }

        m_nbTurnTriggered++;
    }

    /// <summary>
    /// triggerrement
    /// </summary>
    public bool Trigger(Chicken a_chicken, Chicken a_opponent)
    {
        // Starts true, so PROBABILITY and BEGINNING triggers always apply, while CONDITION and
        // ACCESSORY triggers apply only when CheckCondition passes. The triggered-turn count rises
        // only when the modifiers were applied.
        bool possible = true;



        switch (m_target)
        {
            case AbilityTarget.ME:
                if (m_life == AbilityLife.CONDITION || m_life == AbilityLife.ACCESSORY)
                {
                    possible = CheckCondition(a_chicken);
                }
                if (possible)
                {
                    foreach (AbilityModifier mod in m_modifiers)
                    {
                        mod.Modify(m_life == AbilityLife.ACCESSORY, a_chicken, null);
                    }
                }
                break;

            case AbilityTarget.OPPONENT:
                if (m_life == AbilityLife.CONDITION || m_life == AbilityLife.ACCESSORY)
                {
                    // The condition is tested on a_chicken, even though the opponent is the one
                    // modified.
                    possible = CheckCondition(a_chicken);
                }
                if (possible)
                {
                    foreach (AbilityModifier mod in m_modifiers)
                    {
                        mod.Modify(m_life == AbilityLife.ACCESSORY, a_opponent, null);
                    }
                }
                break;

            case AbilityTarget.BOTH:
                if (m_life == AbilityLife.CONDITION || m_life == AbilityLife.ACCESSORY)
                {
                    possible = CheckCondition(a_chicken);
                }
                if (possible)
                {
                    foreach (AbilityModifier mod in m_modifiers)
                    {
                        // With BOTH, each modifier gets the chicken as its first argument and the
                        // opponent as its second.
                        mod.Modify(m_life == AbilityLife.ACCESSORY, a_chicken, a_opponent);
                    }
                }
                break;

            default:
                MELogs.Log("error on triggerability", string.Empty, false);
                possible = false;
                break;
        }

        if (possible)
        {
            m_nbTurnTriggered++;
        }

        return possible;
    }

    /// <summary>
    /// Reverts modifiers only for CONDITION triggers; other types are just counted. With
    /// a_reachedNbTurn true the run ends: the turn counter resets and, unless occurrence is
    /// INFINITE, one occurrence is used up. Example: with m_nbOccur 2, the second completed run
    /// sets m_active to false. This bookkeeping also runs when the log branch was taken.
    /// </summary>
    public void Untrigger(Chicken a_chicken, Chicken a_opponent, bool a_reachedNbTurn = true)
    {
        if (m_nbTurnTriggered <= 0)
        {
            MELogs.Log("Une capacitï¿½ qui n'a pas ï¿½tï¿½ dï¿½clenchï¿½e essaie d'etre arrï¿½tï¿½e", string.Empty, false);
        }
        else
        {
            if (m_life == AbilityLife.CONDITION)
            {
                switch (m_target)
                {
                    case AbilityTarget.ME:
                        foreach (AbilityModifier mod in m_modifiers)
                        {
                            mod.Unmodify(a_chicken, null);
                        }
                        break;

                    case AbilityTarget.OPPONENT:
                        foreach (AbilityModifier mod in m_modifiers)
                        {
                            mod.Unmodify(a_opponent, null);
                        }
                        break;

                    case AbilityTarget.BOTH:
                        foreach (AbilityModifier mod in m_modifiers)
                        {
                            mod.Unmodify(a_chicken, a_opponent);
                        }
                        break;
                }
            }
        }

        if (a_reachedNbTurn)
        {
            m_nbTurnTriggered = 0;
            if (m_occur != AbilityOccur.INFINITE)
            {                
                m_nbTurnOccured++;                
                if (m_nbTurnOccured >= m_nbOccur)
                {
                    m_active = false;
                }
            }
        }
    }

    /// <summary>
    /// Resets the trigger for a new activation. FIXED and NONE keep their parsed or default
    /// occurrence count; only UNDEFINED rolls a new one.
    /// </summary>
    public void Activate()
    {
        m_active = true;

        if (m_occur == AbilityOccur.UNDEFINED)
        {
            // UnityEngine.Random.Range with int arguments excludes the maximum, hence the + 1:
            // rangeMinOccur 1 and rangeMaxOccur 3 yield 1, 2 or 3 occurrences.
            m_nbOccur = UnityEngine.Random.Range(m_minRangeOccur, m_maxRangeOccur + 1);
        }

        m_nbTurnTriggered = 0;
        m_nbTurnOccured = 0;
    }

    /// <summary>
    /// For CONDITION triggers this compares the chicken's buff; for the other types it checks the
    /// equipped weapon. Example: operator 4 with value 10 passes when the buff is 10 or more.
    /// Operator codes outside 0 to 4 all act as greater-than.
    /// </summary>
    public bool CheckCondition(Chicken a_chicken)
    {
        bool ret = false;
        if (m_life == AbilityLife.CONDITION)
        {
            switch (m_ifOperator)
            {
                case 0: // <
                    ret = (a_chicken.m_buffs[m_ifCondition] < m_ifValue);
                    break;
                case 1: // <=
                    ret = (a_chicken.m_buffs[m_ifCondition] <= m_ifValue);
                    break;
                case 2: // ==
                    ret = (a_chicken.m_buffs[m_ifCondition] == m_ifValue);
                    break;
                case 3: // !=
                    ret = (a_chicken.m_buffs[m_ifCondition] != m_ifValue);
                    break;
                case 4: // >=
                    ret = (a_chicken.m_buffs[m_ifCondition] >= m_ifValue);
                    break;
                default: // >
                    ret = (a_chicken.m_buffs[m_ifCondition] > m_ifValue);
                    break;
            }
            return ret;
        }
        else if (m_typeAccessory == true)
        {
            // A type match alone is enough, except for type 0, where the subtype must match as
            // well; a failed match falls through to false.
            if ((int)a_chicken.actualWeapon.m_type == m_accessoryType)
            {
                if (m_accessoryType == 0)
                {
                    if ((int)a_chicken.actualWeapon.m_subType == m_accessorySubType)
                        return true;
                }else
                   return true;
            }  
        }
        else
        {
            if (a_chicken.actualWeapon.m_id == m_accessoryID)
            {
                BEDebug.Log("la capacitï¿½ d'arme a ï¿½tï¿½ dï¿½clenchï¿½e", false);
                return true;
            }
        }
        return false;
    }



    /// <summary>
    /// Concatenates the trigger type, the duration and each modifier's text with no separators
    /// between them.
    /// </summary>
    public string ToString()
    {
        string ret = "trigger type: " + m_life.ToString() + "duration:" + m_duration.ToString();

        foreach (AbilityModifier s in m_modifiers)
        {
            ret += s.ToString();
        }
        return ret;
    }
}

/// <summary>
/// An ability by id and name with its triggers; Activate and Clear forward to every trigger in list
/// order.
/// </summary>
public class ChickenAbility
{
    public int m_id;
    public string m_name;
    public List<AbilityTrigger> m_triggers = new List<AbilityTrigger>();


    public ChickenAbility()
    {
    }

    /// <summary>
    /// Replaces the trigger list with an empty one, unlike setFromXml, which appends.
    /// </summary>
    public void Set(int a_id, string a_name)
    {
        m_id = a_id;
        m_name = a_name;
        m_triggers = new List<AbilityTrigger>();
    }

    /// <summary>
    /// Reads id and name from attributes and adds one trigger per child node. Existing triggers are
    /// kept, so calling it twice on the same node lists each trigger twice.
    /// </summary>
    public void setFromXml(XmlNode a_Ability)
    {
        m_id = int.Parse(a_Ability.Attributes["id"].Value);
        m_name = a_Ability.Attributes["name"].Value;

        foreach (XmlNode node in a_Ability.ChildNodes)
        {
            m_triggers.Add(new AbilityTrigger(node));
        }
    }


    /// <summary>
    /// initialisation du cooldown des capacitï¿½s
    /// </summary>
    public void Activate()
    {
        foreach (AbilityTrigger t in m_triggers)
        {
            t.Activate();
        }
    }


    /// <summary>
    /// remove all modifications to chicken
    /// </summary>
    public void Clear(Chicken a_chicken, Chicken a_opponent)
    {
        // Forces every trigger to end its run, which also uses up one occurrence for each trigger
        // that is not INFINITE.
        foreach (AbilityTrigger t in m_triggers)
        {
            t.Untrigger(a_chicken, a_opponent, true);
        }
    }

    public string ToString()
    {
        // One header line, then the triggers' texts appended directly after it.
        string ret = "Ability id: " + m_id + "name: " + m_name + "\n";

        foreach (AbilityTrigger a in m_triggers)
        {
            ret += a.ToString();
        }
        return ret;
    }


    public UnityEngine.Texture2D getImage()
    {
    	return null;
    }


}

/// <summary>
/// Plain data holder pairing an ability id with a list of trigger id and duration pairs; it has no
/// behaviour of its own.
/// </summary>
public class AbilitySimpleDefinition
{
    public int m_id;
    public List<TriggerSimpleDefinition> m_triggers;
}

public class TriggerSimpleDefinition
{
    public int m_id;
    public int m_duration;
}
