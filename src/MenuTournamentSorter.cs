/*
 * ButtonMatch ties one bracket button to its round and position and to two head-only chicken
 * previews drawn on the button's clip. ComputeButtonMatch reads the round and position from the
 * button name and is the only way to build one, since the constructor is private. Refresh asks
 * ChickenManager for the two fighters of that match using a 1-based round and position.
 */
using BulkyPix.Unity;

public partial class MenuTournament
{
    public class ButtonMatch
    {
        GUIButton m_button = null;
        int m_round = 0;
        int m_pos = 0;
        string m_txt = null;

        /// <summary>
        /// Index 0 holds the first fighter's preview and index 1 the second. SetFighter indexes it
        /// directly, so only 0 and 1 are valid positions.
        /// </summary>
        ChickenPreview[] m_chickenPreviewTab = new ChickenPreview[2];
        
        ButtonMatch(GUIButton _button, int _round, int _pos)
        {
            m_button = _button;
            m_round = _round;
            m_pos = _pos;

            // Round 0 is the first round of eight matches and round 3 is the final; any other
            // round leaves m_txt null.
            if (m_round == 0)
            {
                m_txt = UTextManager.GetText("txt__finale1_8");
            }
            else if (m_round == 1)
            {
                m_txt = UTextManager.GetText("txt__finale1_4");
            }
            else if (m_round == 2)
            {
                m_txt = UTextManager.GetText("txt__finale1_2");
            }
            else if (m_round == 3)
            {
                m_txt = UTextManager.GetText("txt__finale");
            }

            Utils.SetClipText(m_button.GetMovieClip(), m_txt);
            Utils.SetClipText(m_button.GetMovieClip(), m_txt);

            // Create 2 tile to display each players
            ChickenPreview chickenPreview1 = new ChickenPreview();
            chickenPreview1.SetClipChickenViewer(m_button.GetMovieClip(), "mc_player01_tournoi", true);
            m_chickenPreviewTab[0] = chickenPreview1;

            ChickenPreview chickenPreview2 = new ChickenPreview();
            chickenPreview2.SetClipChickenViewer(m_button.GetMovieClip(), "mc_player02_tournoi", true);
            m_chickenPreviewTab[1] = chickenPreview2;

            Refresh();
        }

        public int round
        {
            get { return m_round; }
        }

        public int pos
        {
            get { return m_pos; }
        }

        public static ButtonMatch ComputeButtonMatch(GUIButton _button)
        {
            int round = -1;
            int pos = 0;

            if (_button == null)
            {
                return null;
            }

            // The prefix picks the round; names matching none of the four return null.
            if (_button.buttonName.StartsWith(BTN_HUIT_FINAL))
            {
                round = 0;
            }
            else if (_button.buttonName.StartsWith(BTN_QUART_FINAL))
            {
                round = 1;
            }
            else if (_button.buttonName.StartsWith(BTN_DEMI_FINAL))
            {
                round = 2;
            }
            else if (_button.buttonName.StartsWith(BTN_FINAL))
            {
                round = 3;
            }
            else
            {
                return null;
            }

            if (round >= 0)
            {
                // Only the last character is parsed, so positions run from 1 to 9:
                // "btn_quart_finale3" gives round 1, pos 2. If that character is not a digit,
                // TryParse leaves pos at 0.
                string numMatchStr = _button.buttonName.Substring(_button.buttonName.Length - 1);
                if (int.TryParse(numMatchStr, out pos))
                {
                    pos--;
                }
            }

            return new ButtonMatch(_button, round, pos);
        }

        public void Refresh()
        {
            // Stored values are 0-based and the manager takes 1-based ones, while the bool chooses
            // which fighter. For round 0, pos 2, the calls are (1, 3, true) and (1, 3, false).
            SetFighter(0, ChickenManager.Instance.getTournamentChallenger(round + 1, pos + 1, true));
            SetFighter(1, ChickenManager.Instance.getTournamentChallenger(round + 1, pos + 1, false));
        }

        public void SetFighter(int _fighterPos, Chicken _chicken)
        {
			if (_chicken != null)
			{
				BEDebug.Log("SetFighter: " + _chicken.m_name);
			}
			else
			{
				BEDebug.Log("No chicken pos " + _fighterPos);
			}
			
            // A null chicken clears that preview.
            m_chickenPreviewTab[_fighterPos].SetChicken(_chicken);
        }
    }
}
