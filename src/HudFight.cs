/// <summary>
/// The fight's HUD: both fighters' names and hit points, and the result.
/// </summary>
public class HudFight : InterfaceBase
{
	public HudFight()
	{
		m_interfaceID = (int)GUIConstants.HudType.Fight;
		// InterfaceBase.Open loads the view from this asset and parents it under this object.
		m_assetName = "chicken_interface/CLIP_mc_hud_combat_prefab";
	}

	/// <summary>
	/// Needs the view loaded by Open, since every field here is a text clip of guiMovieClip; also
	/// clears the previous result.
	/// </summary>
	public void Reset(Chicken a_player, Chicken a_opponent)
	{
		Utils.SetClipText(guiMovieClip, "mc_txt_nom_joueur", a_player.m_name);
		Utils.SetClipText(guiMovieClip, "mc_txt_nom_adversaire", a_opponent.m_name);
		SetHP(true, a_player.m_stats[ChickenStat.HP]);
		SetHP(false, a_opponent.m_stats[ChickenStat.HP]);
		Utils.SetClipText(guiMovieClip, "mc_txt_resultat", string.Empty);
	}

	public void SetHP(bool a_player, int a_hp)
	{
		// True writes the player's hit points, false the opponent's.
		Utils.SetClipText(guiMovieClip, a_player ? "mc_txt_vie_joueur" : "mc_txt_vie_adversaire", a_hp.ToString());
	}

	public void ShowWinner(Chicken a_winner)
	{
		Utils.SetClipText(guiMovieClip, "mc_txt_resultat", a_winner.m_name + " " + UTextManager.GetText("txt__Wins"));
	}
}
