/*
 * Settings screen that shows and edits the static flags on MainManager. Start puts each toggle's
 * animator into its off pose when that flag is off and writes the language labels. Each change
 * method flips a flag, saves it as 1 or 0 under the same key GetSetting reads at launch, then
 * plays the ON or OFF animation. The music toggle also plays or stops the current background
 * music, and the language toggle rewrites the label texts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Setting : MonoBehaviour
{
    [SerializeField]
    Animator bgnButton;
    [SerializeField]
    Animator seButton;
    [SerializeField]
    Animator effectButton;
    [SerializeField]
    Animator bellButton;
    [SerializeField]
    UILabel languageButtonLabel;
    [SerializeField]
    UILabel notificationLabel;
    [SerializeField]
    UILabel languageLabel;

    public static bool openFlag = false;

    /// <summary>
    /// These must match the key strings MainManager.GetSetting reads, or saved choices will not
    /// load on the next launch.
    /// </summary>
    public const string BGMKey = "BGMKey";
    public const string SEKey = "SEKey";
    public const string EffectKey = "EffectKey";
    public const string BellKey = "BellKey";
    public const string LanguageKey = "LanguageKey";

    /// <summary>
    /// The init calls only set the starting poses; they save nothing.
    /// </summary>
    void Start()
    {
        InitBGM();
        InitSE();
        InitEffect();

        InitNotifiction();
        SetLanguageButton();
        SetLanguage();
    }

    void InitBGM()
    {
        if (!MainManager.set_BGM)
        {
            bgnButton.SetTrigger("DeffaultOff");
        }
    }
    /// <summary>
    /// Takes effect at once: the flag is saved and the current music started or stopped without
    /// waiting for a scene change.
    /// </summary>
    void ChangeBGM()
    {
        MainManager.set_BGM = !MainManager.set_BGM;
        PlayerPrefs.SetInt(BGMKey, MainManager.set_BGM ? 1 : 0);
        SetBGMButton();
    }
    void SetBGMButton()
    {
        if (MainManager.set_BGM)
        {
            bgnButton.SetTrigger("ON");
            // Uses whichever source MainManager has selected; SetBGM selects it even while music
            // is off.
            MainManager.instance.bgm.Play();
        }
        else
        {
            bgnButton.SetTrigger("OFF");
            MainManager.instance.bgm.Stop();
        }
    }


    void InitSE()
    {
        if (!MainManager.set_SoundEffect)
        {
            seButton.SetTrigger("DeffaultOff");
        }
    }
    void ChangeSE()
    {
        MainManager.set_SoundEffect = !MainManager.set_SoundEffect;
        PlayerPrefs.SetInt(SEKey, MainManager.set_SoundEffect ? 1 : 0);
        SetSEButton();
    }
    void SetSEButton()
    {
        if (MainManager.set_SoundEffect)
        {
            seButton.SetTrigger("ON");
        }
        else
        {
            seButton.SetTrigger("OFF");
        }
    }


    void InitEffect()
    {
        if (!MainManager.set_Effect)
        {
            effectButton.SetTrigger("DeffaultOff");
        }
    }
    void ChangeEffect()
    {
        MainManager.set_Effect = !MainManager.set_Effect;
        PlayerPrefs.SetInt(EffectKey, MainManager.set_Effect ? 1 : 0);
        SetEffectButton();
    }
    void SetEffectButton()
    {
        if (MainManager.set_Effect)
        {
            effectButton.SetTrigger("ON");
        }
        else
        {
            effectButton.SetTrigger("OFF");
        }
    }

    void InitNotifiction()
    {
        if (!MainManager.set_Notifiction)
        {
            bellButton.SetTrigger("DeffaultOff");
        }
    }
    void ChangeNotifiction()
    {
        MainManager.set_Notifiction = !MainManager.set_Notifiction;
        PlayerPrefs.SetInt(BellKey, MainManager.set_Notifiction ? 1 : 0);
        SetNotifictionButton();
    }
    void SetNotifictionButton()
    {
        if (MainManager.set_Notifiction)
        {
            bellButton.SetTrigger("ON");
        }
        else
        {
            bellButton.SetTrigger("OFF");
        }
    }

    /// <summary>
    /// The language button and the other labels are refreshed in place, so the screen changes
    /// without a reload.
    /// </summary>
    void ChangeLanguage()
    {
        MainManager.set_Language_Japanese = !MainManager.set_Language_Japanese;
        PlayerPrefs.SetInt(LanguageKey, MainManager.set_Language_Japanese ? 1 : 0);
        SetLanguageButton();
        SetLanguage();
    }
    void SetLanguageButton()
    {
        if (languageButtonLabel)
        {
            languageButtonLabel.text = MainManager.set_Language_Japanese ? "日本語" : "English";
        }

    }
    /// <summary>
    /// Skips relabeling when languageButtonLabel is not assigned.
    /// </summary>
    void SetLanguage()
    {
        if (languageButtonLabel)
        {
            languageLabel.text = MainManager.set_Language_Japanese ? "言語" : "Language";
            notificationLabel.text = MainManager.set_Language_Japanese ? "通知" : "Notification";
        }
    }
}
