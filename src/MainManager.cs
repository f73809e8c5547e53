/*
 * Keeps one persistent object that sets up the player's account, analytics, in-app purchases,
 * rewarded video and local notifications, and syncs save data with a server. On Awake it registers
 * a new user or logs in an existing one. The server reply then stores the public id, starts
 * purchase setup and saves, and that save's reply may trigger Restore, which overwrites local
 * progress and returns to the Title scene. Pausing saves life timers, uploads data and schedules
 * reminders, while resuming reloads lives and cancels reminders. Purchases wait for the product
 * list, and coin purchases credit coins and log a history record.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class MainManager : MonoBehaviour, CF.Purchase.IPurchaseListener
{
    public static MainManager Instance = null;

    public bool debug;
    public string debugStage = string.Empty;
    private bool appEnd;
    public HelpManager helpManager;

    /// <summary>
    /// Unity runs this once at startup, after the first scene loads; it switches to the scene at
    /// build index 1 and prepares stage data.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    public static void RuntimeInitializeOnLoadMethod()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);

        StageManager.Init();
    }

    #region User

    /// <summary>
    /// Shared account object, replaced on each Awake; its GenerateId is sent with every server
    /// request made in this class.
    /// </summary>
    public static CF.User User { get; private set; }

    #endregion
    #region Apprication

    private void Awake()
    {
        AppLovin.InitializeSdk();
        Input.multiTouchEnabled = false;

        // Kept across scene loads so that save, purchase and notification callbacks still have a
        // live receiver.
        DontDestroyOnLoad(gameObject);

        if (Instance == null)
        {
            Instance = this;
        }

        User = new CF.User();

        CF.Referrer referrer = new CF.Referrer();

        // An empty GenerateId means there is no account yet, so registration runs first; referrer,
        // analytics and the coin and life records are set up only after the server returns the new
        // id.
        if (string.IsNullOrEmpty(User.GenerateId))
        {
            User.Register(
                (CF.UserJson json) =>
                {
                    referrer.SendReferrerTypeUser(json.user.generateId);

                    InitializeFirebase(json.user.generateId);

                    SaveData.ResistCoin();
                    SaveData.ResistLife();

                    SetUserData(json);
                }
            );
        }
        else
        {
            // The id is already known locally, so referrer and analytics start right away without
            // waiting for the login reply.
            User.Login((CF.UserJson json) =>
            {
                SetUserData(json);

            });

            referrer.SendReferrerTypeUser(User.GenerateId);

            InitializeFirebase(User.GenerateId);
        }

        SaveData.SetLanguage();

        StageManager.Init();
        SaveData.InitLife();

        // Passing true also registers for notifications; either way, reminders left over from the
        // last session are cancelled.
        InitNotification(true);

        SoundManager.PlayBgm("BGM");
    }

    /// <summary>
    /// Turns on analytics for userId and logs a login event. If Firebase dependencies are missing,
    /// it tries to fix them asynchronously and runs the same setup only if the recheck succeeds;
    /// otherwise it logs the failing status.
    /// </summary>
    private void InitializeFirebase(string userId)
    {
        System.Action initialize = () =>
        {
            Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty
                (
                Firebase.Analytics.FirebaseAnalytics.UserPropertySignUpMethod,
                 "Google"
                );
            Firebase.Analytics.FirebaseAnalytics.SetUserId(userId);
            Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLogin);
        };

        Firebase.DependencyStatus dependencyStatus = Firebase.FirebaseApp.CheckDependencies();

        if (dependencyStatus == Firebase.DependencyStatus.Available)
        {
            initialize();
        }
        else
        {
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    initialize();
                }
                else
                {
                    Debug.LogError
                        (
                            "Could not resolve all Firebase dependencies: " + dependencyStatus
                        );
                }
            });
        }
    }

    /// <summary>
    /// Handles the register or login reply, and a reply with no user changes nothing. A loginBonus
    /// of 1 counts one more login day, and the closing Save(true) lets the server's reply restore
    /// server-side data.
    /// </summary>
    private void SetUserData(CF.UserJson json)
    {
        if (json == null || json.user == null)
        {
            return;
        }

        SaveData.PublicId = json.user.publicId;

        InitPurchase(null);

        if (json.loginBonus == 1)
        {
            SaveData.LoginDay++;
        }

        Save(true);
    }

    /// <summary>
    /// Pausing stores the life timer, uploads data and schedules reminders; resuming reloads lives
    /// and clears reminders so they don't fire while the game is open.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveData.SaveLifeTime();
            // Restore is turned off when quitting through ApplicationQuit, so a server restore
            // flag can't overwrite data or change scenes during shutdown.
            Save(!appEnd);

            SetNotification();
        }
        else
        {
            SaveData.InitLife();

            InitNotification(false);
        }
    }

    private void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Runs the pause path by hand before quitting so data is saved and reminders are scheduled;
    /// appEnd must be set first to block restore.
    /// </summary>
    public void ApplicationQuit()
    {
        appEnd = true;
        OnApplicationPause(true);
        Application.Quit();
    }

    /// <summary>
    /// Advances the life timer every frame and keeps a rewarded video loaded while lives are below
    /// the maximum.
    /// </summary>
    private void Update()
    {
        SaveData.UpdateLifeTime();

        UpdateVideo();
    }

    [Serializable]
    public class SaveDto
    {
        public int id;
        public string name;
        public string stage_star;
        public string save_data;
        public string achieve;
        public string my_pool_item;
        public string playlog;
        public int restore;
    }

    [Serializable]
    public class SaveJson : CF.Json.JsonBase
    {
        public SaveDto saveDto;
    }

    /// <summary>
    /// Uploads all progress as strings. The reply reaches SaveSuccess, which restores only when the
    /// server sets restore to 1 and the caller also passed true.
    /// </summary>
    public void Save(bool restore)
    {
        new CF.Json.JsonController<SaveJson>
            (
            URL.Save,
            (SaveJson sj) =>
            {
                SaveSuccess(sj, restore);
            },
            null,
            "generate_id", User.GenerateId,
            "app_ver", GameData.AppVer.ToString(),
            "name", SaveData.Name,
            "stage_star", StageManager.StageStar,
            "save_data", SaveData.GetSaveAll(),
            "achieve", AchieveManager.GetAchieveSaveIdAll(),
            "my_pool_item", MyPoolManager.GetMyPoolItemSaveAll(),
            "playlog", PlaylogManager.GetGetPlayLogSaveStringAll()
            );
    }

    private void SaveSuccess(SaveJson sj, bool restore)
    {
        if (sj == null || sj.saveDto == null)
        {
            return;
        }

        if (sj.saveDto.restore == 1 && restore)
        {
            Restore(sj);
        }
    }

    /// <summary>
    /// Overwrites the name, stars, save data, achievements, pool items and play log with the server
    /// copy. It then tells the server the restore was applied, without handling any reply, and
    /// reloads Title unless Title is already the active scene.
    /// </summary>
    public void Restore(SaveJson sj)
    {
        if (sj == null || sj.saveDto == null)
        {
            return;
        }

        SaveData.Name = sj.saveDto.name;
        StageManager.StageStar = sj.saveDto.stage_star;
        SaveData.RestoreSaveAll(sj.saveDto.save_data);
        AchieveManager.RestoreAchieveSaveIdAll(sj.saveDto.achieve);
        MyPoolManager.RestoreMyPoolItemSaveAll(sj.saveDto.my_pool_item);
        PlaylogManager.RestorePlayLogSaveStringAll(sj.saveDto.playlog);

        new CF.Json.JsonController<CF.Json.JsonBase>
            (
            URL.Restore,
            null,
            null,
            "generate_id", User.GenerateId,
            "app_ver", GameData.AppVer.ToString()
            );

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Title")
        {
            SceneChange.FadeInOut("Title");
        }
    }

    #region Hst

    /// <summary>
    /// These integer values go to the server as item_type, so existing numbers must not change.
    /// </summary>
    public enum ItemType
    {
        Coin = 0,
        Star = 1,
        Life = 2,
        Continue = 3,

        Cue = 1000,
        Board = 1001,
        Table = 1002,
        Door = 1003,
        Floor = 1004,
        Picture = 1005,
        Plant = 1006,
        SideTable = 1007,
        Sofa = 1008,
        Wall = 1009,
    }

    public enum GetPlace
    {
        BuyCoin = 0,
        BuyStar = 1,
        GetStage = 2,
        GetAchieve = 3,
        GetPurchase = 4,
    }

    /// <summary>
    /// ヒストリー生成
    /// </summary>
    public static void InsertHstItem(ItemType itemType, GetPlace getPlace, int coinBefore = 0, int coinAfter = 0, int itemId = 0, int stageNo = 0, int daily = 0)
    {
        // Sends one history record without waiting for a reply; the optional values default to 0,
        // and iOS is always sent as 0.
        new CF.Json.JsonController<CF.Json.JsonBase>
            (
            URL.InsertHstItem,
            null,
            null,
            "generate_id", User.GenerateId,
            "item_type", (int)itemType,
            "item_id", itemId,
            "get_type", (int)getPlace,
            "coin_before", coinBefore,
            "coin_after", coinAfter,
            "stage_no", stageNo,
            "daily", daily,
            "app_ver", GameData.AppVer.ToString(),
            "iOS", 0
            );
    }

    #endregion

    #endregion
    #region Purchase

    /// <summary>
    /// Stores action to run once the product list arrives, then starts purchase setup for the
    /// current user; OnInitializeSeccess runs the action and clears it.
    /// </summary>
    public void InitPurchase( Action action)
    {
        purchaseAction = null;

        purchaseAction = action;

        CF.Purchase.PurchaseManager.Initialize( this, User.GenerateId );
    }

    /// <summary>
    /// Only products found in the loaded list whose id contains "coin" are credited; any other
    /// product is ignored here.
    /// </summary>
    public void OnPurchaseSeccess(CF.Purchase.PurchaseJson purchaseJson)
    {
        if (purchaseJson == null)
        {
            return;
        }

        CF.Purchase.ProductDto productDto = GetProductDto(purchaseJson.productId);
        if (productDto == null)
        {
            return;
        }

        if (CheckProductCoin(purchaseJson.productId))
        {
            BuySuccessCoin(productDto);
        }
    }

    public System.Action purchaseAction;
    public System.Action buySuccessAction;

    public void SetBuySuccessAction(Action action)
    {
        buySuccessAction = null;

        buySuccessAction = action;
    }

    /// <summary>
    /// Counts the purchase, adds the product volume, runs the one-shot success callback and logs
    /// the change. Example: 100 coins plus a volume of 50 gives 150, logged as before 100 and after
    /// 150.
    /// </summary>
    private void BuySuccessCoin(CF.Purchase.ProductDto p)
    {
        SaveData.PurchaseNum++;

        SaveData.Coin += p.volume;

        if (buySuccessAction != null)
        {
            buySuccessAction();

            buySuccessAction = null;
        }

        InsertHstItem(ItemType.Coin, GetPlace.GetPurchase, SaveData.Coin - p.volume, SaveData.Coin);
    }



    private CF.Purchase.ProductJson productJson;

    /// <summary>
    /// True only when the product list is loaded and non-empty; GetProductList applies the same
    /// test and returns null when it fails.
    /// </summary>
    public static bool HasProductJson()
    {
        if (Instance == null)
        {
            return false;
        }

        return Instance.productJson != null && Instance.productJson.productList != null && Instance.productJson.productList.Length > 0;
    }

    public static CF.Purchase.ProductDto[] GetProductList()
    {
        if (Instance != null && Instance.productJson != null && Instance.productJson.productList != null && Instance.productJson.productList.Length > 0)
        {
            return Instance.productJson.productList;
        }

        return null;
    }

    public static bool CheckProductCoin(CF.Purchase.ProductDto p)
    {
        if (p == null)
        {
            return false;
        }

        return CheckProductCoin(p.productId);
    }

    public static bool CheckProductCoin(string productId)
    {
        return productId.Contains("coin");
    }

    /// <summary>
    /// Stores the product list first, so a pending purchaseAction such as the parameterless
    /// Purchase can find it.
    /// </summary>
    public void OnInitializeSeccess(CF.Purchase.ProductJson json)
    {
        productJson = json;

        // 購入時に初期化した場合は購入処理を再開する
        if (purchaseAction != null)
        {
            purchaseAction();
            purchaseAction = null;
        }
    }

    /// <summary>
    /// Product id waiting for purchase setup to finish; the parameterless Purchase reads it back.
    /// </summary>
    private string productIdWork = string.Empty;

    /// <summary>
    /// Retries the stored id with init false, so a list that is still missing ends the attempt
    /// instead of starting setup again.
    /// </summary>
    public void Purchase()
    {
        Purchase(productIdWork, false);
    }

    /// <summary>
    /// 購入
    /// </summary>
    public void Purchase(string productId, bool init = true, System.Action buySuccessAction = null)
    {
        // The store call takes a one-based position, so the third entry is sent as 3. If no entry
        // matches, the value stays at or below 0 and nothing is bought.
        int index = -1;

        // productListが無ければ初期化する
        if (productJson == null || productJson.productList == null || productJson.productList.Length <= 0)
        {
            // With no list and init true, the id is saved and setup starts; the purchase then
            // resumes from OnInitializeSeccess.
            if (init)
            {
                productIdWork = productId;
                InitPurchase(Purchase);
            }

            return;
        }

        for (int i = 0, max = productJson.productList.Length; i < max; i++)
        {
            if (productJson.productList[i] == null)
            {
                continue;
            }

            if (productJson.productList[i].productId == productId)
            {
                index = i + 1;
                break;
            }
        }

        if (index > 0)
        {
            // The callback is set only when a purchase actually starts, and it replaces any
            // earlier one.
            SetBuySuccessAction(buySuccessAction);

            CF.Purchase.PurchaseManager.Purchase( index );
        }
    }

    /// <summary>
    /// Linear search by id that skips null entries; returns null when the list is absent or has no
    /// match.
    /// </summary>
    private CF.Purchase.ProductDto GetProductDto(string productId)
    {
        if (productJson == null || productJson.productList == null || productJson.productList.Length <= 0)
        {
            return null;
        }

        CF.Purchase.ProductDto productDto = null;

        for (int i = 0, max = productJson.productList.Length; i < max; i++)
        {
            productDto = productJson.productList[i];

            if (productDto == null)
            {
                continue;
            }

            if (productDto.productId == productId)
            {
                return productDto;
            }
        }

        return null;
    }

    public void OnInitializeFailed( string error)
    {
    }

    public void OnPurchaseFailed( string error )
    {

    }

    public void OnRegisterPurchaseDeferred( Product product )
    {
    }

    public void OnRestoreTransactionsSuccess( bool result )
    {
    }

    public void OnRestoreTransactionsFailed( string error )
    {
    }

    #endregion
    #region Video

    /// <summary>
    /// AdVideo
    /// </summary>
    [SerializeField]
    private AdVideo adVideo;

    /// <summary>
    /// VideoLoad
    /// </summary>
    private void UpdateVideo()
    {
        // Loads an ad only while a life is missing and no ad is loaded, so at full life no ad is
        // requested.
        if (adVideo == null || SaveData.Life >= SaveData.LifeNum || adVideo.load)
        {
            return;
        }

        adVideo.LoadAd();
    }

    /// <summary>
    /// 動画表示
    /// </summary>
    public void ShowVideo(Action adRewardAction)
    {
        // When the reward arrives, runs the caller's action once and then grants one life through
        // RewardAction.
        adVideo.ShowAd(() =>
        {
            if (adRewardAction != null)
            {
                adRewardAction();
                adRewardAction = null;
            }

            RewardAction();
        });
    }

    /// <summary>
    /// 動画アイテム取得可能判定
    /// </summary>
    public bool VideoReadey()
    {
        if (adVideo == null)
        {
            return false;
        }

        return adVideo.adReady;
    }

    /// <summary>
    /// 報酬
    /// </summary>
    private void RewardAction()
    {
        SaveData.Life++;
    }

    #endregion
    #region Notification

    private void InitNotification(bool start)
    {
        if (start)
        {
            CF.LocalNotification.RegisterForNotifications();
        }
        CF.LocalNotification.CancelAllLocalNotifications();
    }

    /// <summary>
    /// Schedules reminders only when notifications are enabled: one for when lives would be full
    /// again, and three more at 2, 7 and 14 days.
    /// </summary>
    private void SetNotification()
    {
        if (!SaveData.Notification)
        {
            return;
        }

        string title = Localization.GetText("notificationT");
        string message1 = Localization.GetText("notification1");
        string message2 = Localization.GetText("notification2");

        int life = 0;

        if (SaveData.LifeNum > SaveData.Life)
        {
            // Time until lives are full is the current countdown plus a full LifeTimeMax for each
            // further missing life. With LifeNum 5, Life 2, LifeTimeFloat 120 and LifeTimeMax 600,
            // this gives 120 + 2 × 600 = 1320.
            life = (int)SaveData.LifeTimeFloat + (SaveData.LifeNum - SaveData.Life - 1) * (int)SaveData.LifeTimeMax;
        }

        if (life > 0)
        {
            CF.LocalNotification.SetNotificationAndroid(1, title, message1, string.Empty, string.Empty, life, true);
        }
        
        // Delays are in seconds: 2 days gives 172800, 7 days gives 604800 and 14 days gives
        // 1209600.
        CF.LocalNotification.SetNotificationAndroid(2, title, message2, string.Empty, string.Empty, OneDay * Day1, true);
        CF.LocalNotification.SetNotificationAndroid(3, title, message2, string.Empty, string.Empty, OneDay * Day2, true);
        CF.LocalNotification.SetNotificationAndroid(4, title, message2, string.Empty, string.Empty, OneDay * Day3, true);
    }

    private const int OneDay = 60 * 60 * 24;
    private const int Day1 = 2;
    private const int Day2 = 7;
    private const int Day3 = 14;

    #endregion
}
