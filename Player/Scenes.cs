using System.Collections.Generic;
using System.Linq;
using JALNEDOR.Ad;
using SimpleSQL;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Player.Build;

namespace Player
{
    /// <summary>The scenes, built from the game's own components and wired as the code reads them.</summary>
    static class Scenes
    {
        public static void Register()
        {
            SceneManager.Register("Start", StartScene);
            SceneManager.Register("LevelSelect", LevelSelectScene);
            SceneManager.Register("StageSelect", StageSelectScene);
            SceneManager.Register("Game", GameScene);
            SceneManager.Register("Ranking", RankingScene);
            SceneManager.Register("IncentiveSample", IncentiveScene);
            SceneManager.Register("ContactManagerUGUISample", ContactScene);
            SceneManager.Register("DemoCameraAspect", () => Add<DemoCameraAspect>(Obj("DemoCameraAspect"), "camera", Add<Camera>(Obj("Camera"))));
            SceneManager.Register("AdjustAspect", () => Add<JALNEDOR.AdjustAspect>(Obj("AdjustAspect"), "target", Add<Camera>(Obj("Camera"))));
            SceneManager.Register("AdMainSample", () => AdDemo<AdMainSample>(2, View<AdMobMediationInterstitialView>("ca-app-pub-3940256099942544/1033173712"), View<AppLovinInterstitialView>("")));
            SceneManager.Register("AppLovinSample", () => AdDemo<AppLovinSample>(5, View<ApplovinRewardedVideoView>(""), View<ApplovinRewardedVideoView>("")));
            SceneManager.Register("AdCasualSample", () => AdDemo<AdCasualSample>(1, View<AdMobMediationBannerView>("ca-app-pub-3940256099942544/6300978111")));
            SceneManager.Fallback = DemoScene;
        }

        /// <summary>The objects that live through every scene (DontDestroyOnLoad).</summary>
        public static void Persistent()
        {
            var db = Obj("DBManagerBasic");
            Add<DBManagerBasic>(db);
            var userDb = Resources.Load<TextAsset>("UserDatabase");
            var sql = Add<SimpleSQLManager>(db, "databaseFile", userDb);
            Add<ORMAccess>(Obj("ORMAccess", db.transform), "dbManager", sql);

            var mst = Obj("DBManagerBasicMst");
            Add<DBManagerBasicMst>(mst);
            var mstDb = Resources.Load<TextAsset>("MasterDatabase");
            var mstSql = Add<SimpleSQLManager>(mst, "databaseFile", mstDb);
            Add<ORMAccessMst>(Obj("ORMAccessMst", mst.transform), "dbManager", mstSql, "database", mstDb);

            var main = Obj("MainManager");
            var manager = Add<MainManager>(main);
            var t = main.transform;

            var sounds = Obj("Sounds", t).transform;
            manager.BgmList = new[] { "BGM_Game", "BGM_Main" }.Select(n => { var a = Add<AudioSource>(Obj(n, sounds)); a.loop = true; return a; }).ToList();
            manager.SeList = System.Enum.GetNames(typeof(MainManager.SoundType)).Select(n => Add<AudioSource>(Obj("SE_" + n, sounds))).ToList();

            manager.loadWindow = Window("LoadWindow", t, "Loading...");

            var exit = Add<ExitWindow>(Obj("ExitWindow", t));
            var dialog = Window("ExitDialog", exit.transform, "", "");
            Set(exit, "window", dialog);
            Button("ExitYes", dialog.transform, null, main, "EndGame", "");
            Button("ExitNo", dialog.transform, null, dialog, "Close", "");
            manager.exitWindow = exit;

            var evaluationObject = Obj("EvaluationWindow", t);
            var review = Window("ReviewWindow", evaluationObject.transform, "", "", "");
            var yes = Button("ReviewYes", review.transform, null, evaluationObject, "Yes", "");
            var later = Button("ReviewLater", review.transform, null, evaluationObject, "Later", "");
            var evaluation = Add<EvaluationWindow>(evaluationObject, "window", review, "yesLabel", Add<UILabel>(yes), "laterLabel", Add<UILabel>(later));
            manager.evaluation = evaluation;

            var general = Add<GeneralController>(Obj("GeneralController", t), "exitWindow", exit, "evaluationWindow", evaluation);
            var update = Window("UpdateWindow", general.transform);
            general.titleLabel = Label("UpdateTitle", update.transform);
            general.textLabel = Label("UpdateText", update.transform);
            general.yesButton = Button("UpdateYes", update.transform, null, main, "OpenGooglePlay", "", update, "Close", "");
            general.lateButton = Button("UpdateLater", update.transform, null, update, "Close", "");
            general.updatewindow = update;

            Ads(t, manager);
        }

        static T View<T>(string unitId) where T : AdViewBase
        {
            var view = ScriptableObject.CreateInstance<T>();
            var id = Field(typeof(T), "_appId");
            if (id != null)
            {
                var adId = new AdId();
                Set(adId, "android", unitId);
                id.SetValue(view, adId);
            }
            return view;
        }

        static AdLauncher Launcher(GameObject go, int spot, AdEventBase listener, params AdViewBase[] views)
        {
            return Add<AdLauncher>(go, "_spot", spot, "_adViewList", views, "_adEventList", new[] { listener });
        }

        /// <summary>The ad components: banner (spot 1), the three stage interstitials (2 to 4), the video (5).</summary>
        static void Ads(Transform parent, MainManager manager)
        {
            var ads = Obj("Ads", parent).transform;
            var banner = Obj("AdBanner", ads);
            Set(Add<AdBanner>(banner), "adLauncher", Launcher(banner, 1, banner.GetComponent<AdBanner>(), View<AdMobMediationBannerView>("ca-app-pub-3940256099942544/6300978111")));

            var names = new[] { "StageClearInterstitial", "StageReplayInterstitial", "StageOutInterstitial" };
            var interstitials = new List<AdInterstitial>();
            for (var i = 0; i < names.Length; i++)
            {
                var go = Obj(names[i], ads);
                var ad = Add<AdInterstitial>(go);
                Set(ad, "adLauncher", Launcher(go, 2 + i, ad, View<AdMobMediationInterstitialView>("ca-app-pub-3940256099942544/1033173712"), View<AppLovinInterstitialView>("")));
                interstitials.Add(ad);
            }
            manager.stageClearInterstirial = interstitials[0];
            manager.stageReplayInterstirial = interstitials[1];
            manager.stageOutInterstirial = interstitials[2];

            var video = Obj("AdVideo", ads);
            var adVideo = Add<AdVideo>(video);
            Set(adVideo, "adLancher", Launcher(video, 5, adVideo, View<AdMobRewardBasedVideoView>("ca-app-pub-3940256099942544/5224354917"), View<ApplovinRewardedVideoView>("")));
        }

        /// <summary>An ad demo: its launcher, the spinning image, the log, and Load and Show once the ad list is in.</summary>
        static void AdDemo<T>(int spot, params AdViewBase[] views) where T : AdMainSample, new()
        {
            var root = Obj(typeof(T).Name);
            var sample = Add<T>(root, "_image", Add<UnityEngine.UI.Image>(Obj("Image", root.transform)), "_log", Add<UnityEngine.UI.Text>(Obj("Log", root.transform)));
            Set(sample, "_adLauncher", Add<AdLauncher>(root, "_spot", spot, "_adViewList", views));
            var buttons = Obj("Buttons", root.transform, false);
            Button("Load", buttons.transform, null, root, "Load", "");
            Button("Show", buttons.transform, null, root, "Show", "");
            var failed = Label("AdListFailed", root.transform, "The ad list could not be loaded.");
            failed.gameObject.SetActive(false);
            var loaded = new UnityEngine.Events.UnityEvent();
            loaded.AddListener(() => sample.SwitchActive(buttons));
            var failedToLoad = new UnityEngine.Events.UnityEvent();
            failedToLoad.AddListener(() => sample.SwitchActive(failed.gameObject));
            Add<AdManagerListener>(Obj("AdManagerListener", root.transform), "_loaded", loaded, "_failedToLoad", failedToLoad,
                "_show", new UnityEngine.Events.UnityEvent(), "_loadedDestroy", true);
        }

        /// <summary>The incentive demo: IncentiveSample judging spot 1, with its window told the result.</summary>
        static void IncentiveScene()
        {
            var root = Obj("IncentiveSample");
            var windowObject = Obj("IncentiveWindow", root.transform);
            var panel = Window("IncentivePanel", windowObject.transform, "", "");
            var yes = Button("IncentiveYes", panel.transform, null, windowObject, "Yes", "");
            var no = Button("IncentiveNo", panel.transform, null, windowObject, "No", "");
            var window = Add<JALNEDOR.IncentiveWindow>(windowObject, "window", panel, "okLabel", Add<UILabel>(yes), "ngLabel", Add<UILabel>(no));
            Add<IncentiveSample>(root, "_spot", 1, "_incentiveEventList", new[] { window });
        }

        /// <summary>The contact form demo: category dropdown, mail field, texts, and its buttons.</summary>
        static void ContactScene()
        {
            var root = Obj("ContactManagerUGUISample");
            System.Func<string, UnityEngine.UI.Text> text = n => Add<UnityEngine.UI.Text>(Obj(n, root.transform));
            var dropdown = Add<UnityEngine.UI.Dropdown>(Obj("Dropdown", root.transform), "captionText", text("Caption"));
            Add<ContactManagerUGUISample>(root, "_dropdown", dropdown, "_gmailInputField", Add<UnityEngine.UI.InputField>(Obj("MailInput", root.transform)),
                "_titleText", text("Title"), "_descriptionText", text("Description"), "_exampleMailAddressText", text("Example"), "_errorText", text("Error"));
            Button("Send", root.transform, null, root, "OpenMailer", "");
            Button("ChangeCategory", root.transform, null, root, "ChangeDropDown", "");
        }

        static void StartScene()
        {
            Add<StartManager>(Obj("StartManager"));
        }

        static void LevelSelectScene()
        {
            var root = Obj("LevelSelect");
            var select = Add<LevelSelect>(root);
            var levels = new List<LevelBase>();
            for (var i = 1; i <= 5; i++)
            {
                var go = Obj("Level" + i, root.transform);
                go.transform.localPosition = new Vector3(0, 300 - 150 * i, 0);
                levels.Add(Add<LevelBase>(go, "manager", select, "backGround", Sprite("Background", go.transform, "frame_1"),
                    "levelLabel", Label("LevelLabel", go.transform), "starLabel", Label("StarLabel", go.transform), "lockObj", Obj("Lock", go.transform)));
            }
            Set(select, "levels", levels);
            Life();
            var bonus = Window("LoginBonusWindow", root.transform, "Login bonus!");
            Button("LoginBonusClose", bonus.transform, null, bonus, "Close", "");
            Add<LoginBonus>(Obj("LoginBonus", root.transform), "window", bonus);
            Button("RankingButton", root.transform, "Ranking");

            var settings = Window("SettingWindow", root.transform);
            var setting = Obj("Setting", settings.transform);
            var buttons = new[] { "BGM", "SE", "Effect", "Notifiction", "Language" }
                .Select(n => Button(n + "Button", setting.transform, null, setting, "Change" + n, "")).ToList();
            Add<Setting>(setting, "bgnButton", Add<Animator>(buttons[0]), "seButton", Add<Animator>(buttons[1]),
                "effectButton", Add<Animator>(buttons[2]), "bellButton", Add<Animator>(buttons[3]),
                "languageButtonLabel", Add<UILabel>(buttons[4]), "notificationLabel", Label("NotificationLabel", setting.transform),
                "languageLabel", Label("LanguageLabel", setting.transform));
            Button("SettingClose", settings.transform, null, settings, "Close", "");
            Button("SettingButton", root.transform, null, settings, "Open", "");

            var shop = Window("ShopWindow", root.transform);
            var shopManager = Obj("PurchaseShopManager", shop.transform);
            var manager = Add<PurchaseShopManager>(shopManager, "messageLabel", Label("ShopMessage", shop.transform));
            var items = new List<PurchaseShop>();
            for (var i = 1; i <= System.Enum.GetValues(typeof(PurchaseShopManager.BillingProductId)).Length; i++)
            {
                var item = Button("ShopItem" + i, shopManager.transform, null);
                items.Add(Add<PurchaseShop>(item, "purchaseShopManager", manager, "billingProductId", (PurchaseShopManager.BillingProductId)(i - 1), "getNumText", Label("Lives", item.transform),
                    "bonusNumText", Label("Bonus", item.transform), "iamge", Sprite("Image", item.transform, "shop_life"), "priceNumText", Label("Price", item.transform)));
                item.GetComponent<TouchMessage>().sendObjects.Add(new TouchMessage.SendObject(item, "PurchaseButton", ""));
            }
            Set(manager, "shopList", items);
            Button("ShopClose", shop.transform, null, shop, "Close", "");
            Button("ShopButton", root.transform, null, shop, "Open", "");
        }

        static void StageSelectScene()
        {
            var root = Obj("StageSelectManager");
            var manager = Add<StageSelectManager>(root);
            var list = Obj("StageList", root.transform);
            list.transform.localPosition = new Vector3(-105, 300, 0);
            var stage = Obj("Stage", list.transform, false);
            var stageBase = Add<StageBase>(stage, "manager", manager, "backGround", Sprite("Background", stage.transform, "frame_1"),
                "numberLabel", Label("Number", stage.transform), "progressLabel", Label("Progress", stage.transform),
                "timeLabel", Label("BestTime", stage.transform), "clearObj", Obj("ClearMark", stage.transform));
            Set(manager, "stagebase", stageBase);
            Set(manager, "starNumLabel", Label("StarNum", root.transform));
            Set(manager, "animator", Add<Animator>(root));
            Button("Back", root.transform, null, root, "Back", "");
            Life();
        }

        /// <summary>The board: GameManager with its Block template, labels, camera and windows.</summary>
        static void GameScene()
        {
            var camera = Add<Camera>(Obj("Camera"));
            var ui = Obj("UI Root");
            ui.transform.localScale = Vector3.one / 960f;
            var root = Obj("GameManager", ui.transform);
            var board = Obj("Board", root.transform);
            var template = Obj("Block", board.transform, false);
            var tile = Add<Block>(template, "animator", Add<Animator>(template),
                "sprite", Add<NGUICustom.UISpriteCustom>(Obj("Sprite", template.transform), "spriteName", "block"),
                "effectsprite", Add<NGUICustom.UISpriteCustom>(Obj("Effect", template.transform), "spriteName", "block_effect"));
            var lockSprite = Add<NGUICustom.UISpriteCustom>(Obj("Lock", template.transform, false), "spriteName", "lock");
            tile.lockobj = lockSprite;

            var game = Add<GameManager>(root, "block", tile, "board", board.transform, "cam", camera,
                "stageLabel", Label("StageLabel", root.transform), "timeLabel", Label("TimeLabel", root.transform), "stepLabel", Label("StepLabel", root.transform));

            var life = Window("LifeWindow", root.transform, "Not enough lives. Watch a video for more?");
            var video = Button("Video", life.transform, null, root, "ShowVideo", "");
            Button("LifeBack", life.transform, "StageSelect");

            var clear = Window("ClearWindow", root.transform, "", "", "");
            var next = Button("Next", clear.transform, null, root, "Next", "");
            Button("Replay", clear.transform, null, root, "Replay", "");
            Button("ClearBack", clear.transform, null, root, "Back", "");
            Button("Back", root.transform, null, root, "Back", "");

            var tutorial = Obj("Tutorial", root.transform);
            var panel = Window("TutorialPanel", tutorial.transform);
            var pages = new[] { "Drag a tile onto another to swap them.", "The corner tiles are fixed.", "Put every colour back in order!" }
                .Select((text, i) => Label("Page" + (i + 1), panel.transform, text).gameObject).ToList();
            foreach (var page in pages) page.SetActive(false);
            var tutorialNext = Button("TutorialNext", panel.transform, null, tutorial, "Next", "");
            var tutorialBack = Button("TutorialBack", panel.transform, null, tutorial, "Back", "");
            Button("TutorialClose", panel.transform, null, tutorial, "Close", "");
            Add<TutorialWindow>(tutorial, "pageList", pages, "nextButton", tutorialNext, "backButton", tutorialBack,
                "pageLabel", Label("PageLabel", panel.transform), "window", panel);

            Set(game, "lifeWindow", life);
            Set(game, "videoButton", video);
            Set(game, "clearWindow", clear);
            Set(game, "nextButton", next);
            Set(game, "tutorialWindow", tutorial.GetComponent<TutorialWindow>());
            Life();
        }

        /// <summary>The ranking: RankingManager with its row template, the name field and Back.</summary>
        static void RankingScene()
        {
            var root = Obj("RankingManager");
            var list = Obj("RankingList", root.transform);
            list.transform.localPosition = new Vector3(0, 400, 0);
            var row = Obj("RankingRow", list.transform, false);
            var index = Add<RankingIndex>(row);
            index.rank = Label("Rank", row.transform);
            index.playerName = Label("PlayerName", row.transform);
            index.point = Label("Point", row.transform);
            index.date = Label("Date", row.transform);
            Add<RankingManager>(root, "rankingbase", index, "userrank", Label("UserRank", root.transform), "userpoint", Label("UserPoint", root.transform),
                "errorLabel", Label("ErrorLabel", root.transform, "Could not get the ranking."));
            var name = Obj("NameField", root.transform);
            Add<RankingNameInput>(name, "input", Add<UIInput>(Obj("NameInput", name.transform)));
            Button("NameSubmit", name.transform, null, name, "Submit", "");
            Button("Back", root.transform, "LevelSelect");
        }

        static void Life()
        {
            var life = Obj("Life");
            Add<LifeLabel>(life, "label", Label("LifeLabel", life.transform));
        }

        /// <summary>Any other name: a scene holding one object with the component of that name (the library's demos).</summary>
        static System.Action DemoScene(string name)
        {
            var type = typeof(MainManager).Assembly.GetTypes().FirstOrDefault(x => x.Name == name && typeof(MonoBehaviour).IsAssignableFrom(x) && !x.IsAbstract);
            if (type == null) return null;
            return () => Obj(name).AddComponent(type);
        }
    }
}
