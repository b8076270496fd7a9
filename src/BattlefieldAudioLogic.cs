/*
 * Plays the victory music and a warrior's skill-cast or death voice, found by global ID in the
 * battlefield's warrior list and read from its card row.
 */
using UnityEngine;

/// <summary>The battle's voices and music: a warrior's skill and death voices (its card row) and the victory music.</summary>
public class BattlefieldAudioLogic : MonoBehaviour
{
    private static string Voice(int nGID, bool bDeath)
    {
        Warrior kWarrior = Game.Instance().GetBattlefield().GetWarriors().GetWarriorByGlobalID(nGID);
        if (kWarrior == null)
        {
            // PlayVoice treats "none" like an empty voice, so an unknown ID plays nothing.
            return "none";
        }
        return bDeath ? CSVUtility.GetWarriorDeathVoice(kWarrior.GetCSVID()) : CSVUtility.GetWarriorSkillCastVoice(kWarrior.GetCSVID());
    }

    private static void PlayVoice(string strVoice)
    {
        // The comparison ignores case, so "none" or "NONE" in a card row also means no voice is
        // played.
        if (!string.IsNullOrEmpty(strVoice) && !strVoice.Equals("none", System.StringComparison.OrdinalIgnoreCase))
        {
            AudioPlayer.Instance().Play(AUDIO_TYPE.AT_CARD, strVoice);
        }
    }

    public void PlaySkill(int nGID)
    {
        PlayVoice(Voice(nGID, false));
    }

    public void PlayDeath(int nGID)
    {
        PlayVoice(Voice(nGID, true));
    }

    public void PlayVictory()
    {
        AudioPlayer.Instance().Play(AUDIO_TYPE.AT_UI_BGM, "battlefield/victory");
    }
}
