using UnityEngine;

/// <summary>
/// The review request. The server's settings for the player's language decide whether it opens
/// (int1 is 1) and after how many clears (int2); once the player has said Yes it never opens again.
/// </summary>
public class EvaluationWindow : MonoBehaviour
{
    const string AnsweredKey = "EvaluationWindow.AnsweredKey";

    [SerializeField]
    Window window;
    [SerializeField]
    UILabel yesLabel;
    [SerializeField]
    UILabel laterLabel;

    int open;
    int clearCount;
    string title;
    string text;
    string yes;
    string subText;
    string later;

    public void SetJapaneseEvaluation(int int1, int int2, string string1, string string2, string string3, string string5, string string4)
    {
        if (MainManager.set_Language_Japanese)
        {
            Set(int1, int2, string1, string2, string3, string5, string4);
        }
    }

    public void SetEnglishEvaluation(int int1, int int2, string string1, string string2, string string3, string string5, string string4)
    {
        if (!MainManager.set_Language_Japanese)
        {
            Set(int1, int2, string1, string2, string3, string5, string4);
        }
    }

    void Set(int int1, int int2, string string1, string string2, string string3, string string5, string string4)
    {
        open = int1;
        clearCount = int2;
        title = string1;
        text = string2;
        yes = string3;
        subText = string5;
        later = string4;
    }

    /// <summary>Asked by the stage clear: opens while due and not answered yet.</summary>
    public void OpenWindow()
    {
        if (open != 1 || PlayerPrefs.GetInt(AnsweredKey, 0) == 1 || ORMAccess.instance.GetUserStageCrearCount_All() < clearCount)
        {
            return;
        }
        window.label.text = title;
        window.label2.text = text;
        window.label3.text = subText;
        yesLabel.text = yes;
        laterLabel.text = later;
        window.Open();
    }

    void Yes()
    {
        PlayerPrefs.SetInt(AnsweredKey, 1);
        PlayerPrefs.Save();
        MainManager.instance.OpenGooglePlay();
        window.Close();
    }

    void Later()
    {
        window.Close();
    }
}
