using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The words a player's name may not contain, one a line in Resources/SensitiveWord, matched ignoring case.
/// </summary>
public class SYSSensitiveWord : Singleton<SYSSensitiveWord>
{
    private List<string> m_kWords = new List<string>();

    public SYSSensitiveWord()
    {
        TextAsset kText = Resources.Load("SensitiveWord", typeof(TextAsset)) as TextAsset;
        if (kText == null)
        {
            Debug.LogError("SensitiveWord is missing");
            return;
        }
        foreach (string strLine in kText.text.Split('\n'))
        {
            string strWord = strLine.Trim().ToLowerInvariant();
            if (strWord.Length > 0)
            {
                m_kWords.Add(strWord);
            }
        }
    }

    /// <summary>True when the text contains a sensitive word.</summary>
    public bool CheckSensitiveWord(string strText)
    {
        string strLower = strText.ToLowerInvariant();
        return m_kWords.Exists(w => strLower.Contains(w));
    }
}
