/*
 * Persistent singleton that starts the game's services and holds app-wide state. On Awake it loads
 * the settings flags from PlayerPrefs and registers the user if no generated id exists yet. Once
 * an id is known it logs in, preloads an interstitial and starts analytics with that id;
 * attribution, ads and the incentive callback are then set up. Lives and reward counters sit in
 * fields whose property setters write straight to PlayerPrefs, and Start reloads them. Sounds and
 * music are looked up by enum value in lists filled in the inspector, and pausing the app
 * schedules a return reminder and reports a logout to the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using JALNEDOR.Json2;
using Json2 = JALNEDOR.Json2;
using JALNEDOR;
using JALNEDOR.Ad;

public class MainManager : MonoBehaviour
{
    public static bool debug;
    /// <summary>
    /// Set by InitInstance to the first manager that wakes; Window, Setting and StartManager reach
    /// sound, music and the user through it.
    /// </summary>
    public static MainManager instance;

    public User user = new User();

    public enum SoundType
    {
        Button, ColorHold, ColorPut, DialogOpen, Clear, DialogClose,
    }
    public enum BgmType
    {
        Game, Main,
    }

    /// <summary>
    /// These default to on, but GetSetting overwrites them in Awake from the PlayerPrefs keys that
    /// Setting writes when the player toggles them.
    /// </summary>
    public static bool set_BGM = true;
    public static bool set_SoundEffect = true;
    public static bool set_Effect = true;
    public static bool set_Notifiction = true;
    public static bool set_Language_Japanese = true;
    /// <summary>
    /// The life and reward count keys are read back in Start and written by the property setters
    /// below.
    /// </summary>
    public const string LifeKey = "lifeKey";
    public const string RewardLifeCountKey = "videoCountKey";
    public const string RewardReplayCountKey = "RewardReplayCountKey";
    public const string LogOutTimerKey = "logOutTimerKey";
    public const string unlockingStageIdKey = "unlockingStageIdKey";
    /// <summary>
    /// A value of -1 means no stage is unlocking; Update counts unlockTimer down in seconds only
    /// while the id is above zero and the timer has not gone negative.
    /// </summary>
    public int unlockingStageId = -1;
    public float unlockTimer;

    public EvaluationWindow evaluation;
    public ExitWindow exitWindow;
    public Window loadWindow;
    public const string rewardCountKey = "rewardCountKey";

    public AdInterstitial stageClearInterstirial;
    public AdInterstitial stageReplayInterstirial;
    public AdInterstitial stageOutInterstirial;

    /// <summary>
    /// Backing field for life; assign through the property so every change is saved at once.
    /// </summary>
    int lifeNum;
    public int life
    {
        get
        {
            return lifeNum;
        }
        set
        {
            lifeNum = value;
            PlayerPrefs.SetInt(LifeKey, lifeNum);
        }
    }
    int RewardLifeCountNum;
    public int RewardLifeCount
    {
        get
        {
            return RewardLifeCountNum;
        }
        set
        {
            RewardLifeCountNum = value;
            PlayerPrefs.SetInt(RewardLifeCountKey, RewardLifeCountNum);
        }
    }

    int RewardReplayCountNum;
    public int RewardReplayCount
    {
        get
        {
            return RewardReplayCountNum;
        }
        set
        {
            RewardReplayCountNum = value;
            PlayerPrefs.SetInt(RewardReplayCountKey, RewardReplayCountNum);
        }
    }

    /// <summary>
    /// Running total of reward ads opened, kept only in PlayerPrefs and sent to the server as
    /// reward_open in LogOut.
    /// </summary>
    public void RewardCount()
    {
        PlayerPrefs.SetInt(rewardCountKey,PlayerPrefs.GetInt(rewardCountKey,0)+ 1);
    }

    /// <summary>
    /// Default incentive captured at the end of Awake and queried by IncentiveCallback.
    /// </summary>
    Incentive _incentive;
    /// <summary>
    /// InitInstance must run first: a duplicate manager destroys itself there and does nothing
    /// more.
    /// </summary>
    void Awake()
    {
        // Caps rendering at 60 frames per second for the whole app.
        Application.targetFrameRate = 60;

        InitInstance();
        if (instance != this)
        {
            return;
        }
        // Settings are read before registration or login, so every later step sees the saved
        // flags.
        GetSetting();
        Referrer referrer = new Referrer();
        // A missing generated id means a first launch: the server issues the id through Register,
        // and the referrer report, login and analytics run in its callback. Otherwise they run at
        // once with the stored id.
        if (string.IsNullOrEmpty(user.GenerateId))
        {
            //ゲームスタート
            user.Register((json) =>
            {
                referrer.SendReferrerTypeUser(json.user.generateId);
                Init();
                InitializeFirebase(json.user.generateId);
            });
        }
        else
        {
            referrer.SendReferrerTypeUser(user.GenerateId);
            Init();
            InitializeFirebase(user.GenerateId);
        }
        AppsFlyer.setAppID("com.obveza.gradationpuzzle");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
        // These steps run right away, without waiting for registration.
        AdManager.Initialize();
        Incentive.SetDefaultIncentive(IncentiveCallback);
        _incentive = Incentive.DefaultIncentive;
    }

    void Start()
    {
        // Lives start at Const.LifeinitialValue on a first run; assigning through the properties
        // writes the loaded values back to PlayerPrefs.
        life = PlayerPrefs.GetInt(LifeKey, Const.LifeinitialValue);
        RewardLifeCount = PlayerPrefs.GetInt(RewardLifeCountKey, 0);
        RewardReplayCount = PlayerPrefs.GetInt(RewardReplayCountKey, 0);
    }


    // シングルトンパターンによるインスタンス生成処理
    void InitInstance()
    {
        // A manager already exists from an earlier scene, so this copy is deactivated and
        // destroyed and the first one stays in place.
        if (instance != null)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
            //別のシーンからManagerのインスタンスが生成されている場合破棄
            return;
        }

        // Kept across scene loads so settings, audio and user state carry over between scenes.
        DontDestroyOnLoad(gameObject);
        instance = this;
    }

    /// <summary>
    /// Called only once a generated id is known, so the login request carries it.
    /// </summary>
    private void Init()
    {
        GameLogin();
        AppLovinRequestInterstitial();
    }

    public void AppLovinRequestInterstitial()
    {
        AppLovin.InitializeSdk();
        AppLovin.PreloadInterstitial();
    }

    private void GameLogin()
    {

        // Login is started with a null callback, so no response is handled here.
        user.Login(null);

    }

    void Update()
    {
        if(unlockingStageId > 0 && unlockTimer >= 0)
        {
            unlockTimer -= Time.deltaTime;
        }

        

        // Escape opens the exit dialog only in the LevelSelect scene; in other scenes it does
        // nothing here.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (SceneManager.GetActiveScene().name == "LevelSelect")
            {
                exitWindow.OpenWindow();
            }
        }
        // LoadWindowOpen resets loadWindowTimer; once the window has been visible for more than 15
        // seconds it is closed, and Window's close guard ignores the repeated Close calls in later
        // frames.
        if (loadWindow.gameObject.activeSelf)
        {
            loadWindowTimer += Time.deltaTime;
            if (loadWindowTimer > 15f)
            {
                loadWindow.Close();
            }
        }

    }

    /// <summary>
    /// Turns on analytics collection, tags the user with the generated id and logs a login event
    /// once the SDK reports its dependencies available. If they are not, it asks the SDK to fix
    /// them, checks once more in the continuation and logs an error if they are still missing.
    /// </summary>
    void InitializeFirebase(string userId)
    {
        System.Action initialize = () =>
        {
            Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(
  Firebase.Analytics.FirebaseAnalytics.UserPropertySignUpMethod,
  "Google");
            Firebase.Analytics.FirebaseAnalytics.SetUserId(userId);
            Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLogin);
        };
        var dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
        if (dependencyStatus == Firebase.DependencyStatus.Available)
        {
            initialize();
        }
        else
        {
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
                dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    initialize();
                }
                else
                {
                    Debug.LogError(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
    }

    float loadWindowTimer;
    /// <summary>
    /// Resets the timeout before opening, so Update measures the 15 seconds from this call.
    /// </summary>
    public void LoadWindowOpen()
    {
        loadWindowTimer = 0;
        loadWindow.Open();
    }
    public void LoadWindowClose()
    {
        loadWindow.Close();
    }

    /// <summary>
    /// Going to the background schedules the reminder and reports a logout; returning cancels every
    /// pending local notification, so the reminder only shows if the app stays away.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            //アプリが閉じられる前に保存
            SaveNotification();

            LogOut();
        }
        else
        {
            JALNEDOR.LocalNotification.CancelAllLocalNotifications();
        }
    }
    /// <summary>
    /// Schedules one Android reminder 48 hours ahead (48 * 60 * 60 = 172800 seconds) in the chosen
    /// language, and only when notifications are enabled.
    /// </summary>
    void SaveNotification()
    {
        if (set_Notifiction)
        {
            string title = set_Language_Japanese ? "GradationPuzzle" : "GradationPuzzle";
            string msg = set_Language_Japanese ? "GradationPuzzleで遊びませんか？" : "Will not you play around soon?";

            int hours = 48;
            LocalNotification.SetNotificationAndroid(1, title, msg, string.Empty, string.Empty, hours * 60 * 60, true);
        }
    }


    /// <summary>
    /// Sends the generated id, total stage clears, reward ad count, current lives and saved user
    /// name to the logout endpoint; no callback is passed, so the result is not handled.
    /// </summary>
    void LogOut()
    {
        Json2.JsonController jsonController =
            new Json2.JsonController(UrlGradationPuzzle.LogOut,
                    "generate_id", user.GenerateId,
                    "clear_stage", ORMAccess.instance.GetUserStageCrearCount_All().ToString(),//ステージクリア数
                    "reward_open", PlayerPrefs.GetInt(rewardCountKey, 0).ToString(),//リワード広告の回数
                    "life", life.ToString(),
                    "user_name", PlayerPrefs.GetString("userNameKey", string.Empty));
        jsonController.Start(null, 0f);
    }

    /// <summary>
    /// Each flag is stored as 1 or 0 and defaults to on when absent. The language flag instead
    /// defaults to Japanese only when the system language is Japanese.
    /// </summary>
    void GetSetting()
    {
        set_BGM = PlayerPrefs.GetInt("BGMKey", 1) == 1;
        set_SoundEffect = PlayerPrefs.GetInt("SEKey", 1) == 1;
        set_Effect = PlayerPrefs.GetInt("EffectKey", 1) == 1;
        set_Notifiction = PlayerPrefs.GetInt("BellKey", 1) == 1;
        set_Language_Japanese
            = PlayerPrefs.GetInt("LanguageKey",
            Application.systemLanguage.ToString().ToLower() == "japanese" ? 1 : 0) == 1;
    }

    /// <summary>
    /// Does the same save and logout as a pause, then quits the application.
    /// </summary>
    void EndGame()
    {
        SaveNotification();

        LogOut();
        Application.Quit();
    }

    /// <summary>
    /// Opens this app's store page through the market URI scheme.
    /// </summary>
    public void OpenGooglePlay()
    {
        Application.OpenURL("market://details?id=com.obveza.gradationpuzzle");
    }

    /// <summary>
    /// The music source currently selected; SetBGM swaps it, and Setting plays or stops it when the
    /// music toggle changes.
    /// </summary>
    public AudioSource bgm;
    /// <summary>
    /// Both lists are indexed by the int value of BgmType or SoundType, so their inspector order
    /// must follow the enum order (for example, DialogOpen is index 3 in SeList).
    /// </summary>
    public List<AudioSource> BgmList = new List<AudioSource>();
    public List<AudioSource> SeList = new List<AudioSource>();

    /// <summary>
    /// seを再生
    /// </summary>
    /// <param name="soundType"></param>
    public void PlaySound(MainManager.SoundType soundType)
    {

        int index = (int)soundType;
        // An index outside SeList or a null slot is skipped without error.
        if (!CheckSoundExist(index))
        {
            return;
        }

        if (set_SoundEffect)
        {
            instance.SeList[index].Play();
        }
    }

    bool CheckSoundExist(int index)
    {
        if (index >= instance.SeList.Count || index < 0)
        {
            return false;
        }
        if (instance.SeList[index] == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// PlayerPrefs key for the music volume baseline. The first volume call that finds music
    /// playing stores its current volume, and later calls scale from that stored value.
    /// </summary>
    string BGMVolumeSaveKeys = "BGMVolumeSaveKeys";
    /// <summary>
    /// bgmを再生
    /// </summary>
    /// <param name="bgmType"></param>
    public void SetBGM(MainManager.BgmType bgmType)
    {
        // Game maps to index 0 and Main to 1; an index outside BgmList or a null entry leaves the
        // current music untouched.
        int bgmNumber = (int)bgmType;
        if (instance.BgmList.Count <= bgmNumber || bgmNumber < 0)
        {
            return;
        }
        if (instance.BgmList[bgmNumber] == null)
        {
            return;
        }

        //再生中のbgmと違う場合
        if (bgm != instance.BgmList[bgmNumber])
        {
            if (bgm != null)
            {
                bgm.Stop();
            }

            //bgmを変える
            bgm = instance.BgmList[bgmNumber];

            // With music off the source is still selected, so a later toggle in Setting can play
            // it.
            if (set_BGM)
            {
                bgm.Play();
            }
        }
        // Restores the baseline volume in case it was lowered; this has no effect when nothing is
        // playing.
        SetNormalVolumeBGM();
    }

    /// <summary>
    /// Lowers the playing music to a quarter of the stored baseline, so 0.8 becomes 0.2; nothing
    /// happens when no music is playing.
    /// </summary>
    public void SetHalfVolumeBGM()
    {
        if (bgm != null && bgm.isPlaying)
        {
            if (!PlayerPrefs.HasKey(BGMVolumeSaveKeys))
            {

                PlayerPrefs.SetFloat(BGMVolumeSaveKeys, bgm.volume);
            }
            bgm.volume = PlayerPrefs.GetFloat(BGMVolumeSaveKeys, bgm.volume) / 4;
        }
    }
    public void SetNormalVolumeBGM()
    {
        if (bgm != null && bgm.isPlaying)
        {
            if (!PlayerPrefs.HasKey(BGMVolumeSaveKeys))
            {

                PlayerPrefs.SetFloat(BGMVolumeSaveKeys, bgm.volume);
            }
            bgm.volume = PlayerPrefs.GetFloat(BGMVolumeSaveKeys, bgm.volume);
        }
    }

    /// <summary>
    /// Diagnostics only: it logs why the incentive data is empty, then asks the default incentive
    /// to judge with argument 1 and logs the chosen entry id, the result and a dump of all
    /// incentives. Game state is not changed.
    /// </summary>
    private void IncentiveCallback(IncentiveJson incentiveJson)
    {
        if (incentiveJson == null)
        {
            Debug.Log("incentiveJson == null");
        }
        else if (incentiveJson.incentiveList == null)
        {
            Debug.Log("incentiveJson.incentiveList == null");
        }
        else if (incentiveJson.incentiveList.Count == 0)
        {
            Debug.Log("incentiveJson.incentiveList.Count == null");
        }


        IncentiveDto incentiveDto;
        string message = _incentive.Judge(1, out incentiveDto).ToString();
        if (incentiveDto == null)
        {
            message = "incentiveDto : null";
        }
        else
        {
            message = incentiveDto.id + " : " + message;
        }

        string all = _incentive.ToStringAll();
        Debug.Log(message + all);
    }


    /// <summary>
    /// Sends the player's total stage clears to the ranking endpoint, but only once a user name has
    /// been saved; with no name, no request is sent.
    /// </summary>
    public void UpdataRankingData()
    {
        string userName = PlayerPrefs.GetString("userNameKey", string.Empty);
        if (userName != string.Empty)
        {

            Json2.JsonController jsonController =
                new Json2.JsonController(UrlGradationPuzzle.RankingUpdate,
                        //server url
                        "generate_id", instance.user.GenerateId,
                        "clear_stage", ORMAccess.instance.GetUserStageCrearCount_All().ToString(),
                        "user_name", userName);
            jsonController.Start(null, 0f);

        }
    }
}
