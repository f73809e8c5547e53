/*
 * Keeps the game's persistent settings and counters in PlayerPrefs, each exposed as a static
 * property that reads or writes its own key on every access, so the only value held in memory is
 * the life countdown LifeTimeFloat. Boolean settings are stored as 1 or 0 and, apart from
 * Japanese, read as true when their key is missing. The life system runs in three steps: InitLife
 * subtracts the time spent away from the saved countdown and grants lives for it, UpdateLifeTime
 * counts down each frame, and SaveLifeTime writes the countdown and a timestamp back. GetSaveAll
 * and RestoreSaveAll turn all values into one underscore-joined string and back, matched by
 * position to SaveType.
 */
using UnityEngine;

public class SaveData : MonoBehaviour 
{
	//マーケットURL（アンドロイド）
	public const string MarketURL = "market://details?id=com.obveza.poolmaster";

	/// <summary>
	/// プライベートなＩＤをセーブしておく場所のキー
	/// </summary>
	private const string PublicIdKey = "SaveData.PublicIdKey";

	/// <summary>
	/// ニックネームをセーブしておく場所のキー
	/// </summary>
	private const string NameKey = "SaveData.NameKey";

	/// <summary>
	/// 言語情報をセーブしておく場所のキー
	/// </summary>
	private const string JapaneseKey = "SaveData.LanguageKey";
	public static string PublicId
    {
		get 
		{
			return PlayerPrefs.GetString (PublicIdKey, "");
		}
		set 
		{
			PlayerPrefs.SetString (PublicIdKey, value);
		}
	}
	public static string Name
    {
		get 
		{
			return PlayerPrefs.GetString (NameKey, "");
		}
		set 
		{
			PlayerPrefs.SetString (NameKey, value);
		}
	}
	public static bool Japanese
    {
		get {
			// On the first read no key exists, so the value is taken from the device language and
			// written, and later reads return that stored choice instead of checking the system
			// again.
			if (PlayerPrefs.HasKey (JapaneseKey) == false)
            {
				Japanese = (Application.systemLanguage == SystemLanguage.Japanese);
			}
			return PlayerPrefs.GetInt (JapaneseKey, 1) == 1;
		}
        set 
		{
			PlayerPrefs.SetInt (JapaneseKey, value ? 1 : 0);
		}
	}
	/// <summary>
	/// 選ばれた言語情報で言語切替を行う
	/// </summary>
	public static void SetLanguage()
    {
		// Reading Japanese here can persist its default on first use before the language name is
		// passed to Localization.Initialize.
		Localization.Initialize (Japanese ? "Japanese" : "English");
	}

	/// <summary>
	/// テーブル入力モードをセーブしておく場所のキー
	/// </summary>
	private const string TouchModeKey = "SaveData.TouchModeKey";

	/// <summary>
	/// テーブル入力モード情報で テーブル入力モードを取得/セットする
	/// </summary>
	public static bool TouchMode
    {
		get 
		{
			return PlayerPrefs.GetInt (TouchModeKey, 1) == 1;
		}
		set
        {
			PlayerPrefs.SetInt (TouchModeKey, value ? 1 : 0);
		}
	}

	/// <summary>
	/// 8ボールモードをセーブしておく場所のキー
	/// </summary>
	private const string Mode8BallKey = "SaveData.Mode8BallKey";

	/// <summary>
	/// 8ボールモード情報で 8ボールモードを取得/セットする
	/// </summary>
	public static bool Mode8Ball
    {
		get 
		{
			return PlayerPrefs.GetInt (Mode8BallKey, 1) == 1;
		}
		set
        {
			PlayerPrefs.SetInt (Mode8BallKey, value ? 1 : 0);
		}
	}


	/// <summary>
	/// 2Dモードをセーブしておく場所のキー
	/// </summary>
	private const string Mode2DKey = "SaveData.Mode2DKey";

	/// <summary>
	/// 2Dモード情報で 2Dモードを取得/セットする
	/// </summary>
	public static bool Mode2D
    {
		get 
		{
			return PlayerPrefs.GetInt (Mode2DKey, 1) == 1;
		}
		set
        {
			PlayerPrefs.SetInt (Mode2DKey, value ? 1 : 0);
		}
	}

	/// <summary>
	/// 2Dモードが保存済みの場合はtrue
	/// </summary>
	public static bool HasMode2D()
    {
		// Lets callers tell a stored false apart from the true that Mode2D returns when nothing
		// was saved.
		return PlayerPrefs.HasKey (Mode2DKey);
	}

	/// <summary>
	/// CPUをセーブしておく場所のキー
	/// </summary>
	private const string CPUKey = "SaveData.CPUKey";

	/// <summary>
	/// CPU情報で CPUを取得/セットする
	/// </summary>
	public static bool CPU
    {
		get 
		{
			return PlayerPrefs.GetInt (CPUKey, 1) == 1;
		}
		set
        {
			PlayerPrefs.SetInt (CPUKey, value ? 1 : 0);
		}
	}

	/// <summary>
	/// GagePositionLeftをセーブしておく場所のキー
	/// </summary>
	private const string GaugePositionLeftKey = "SaveData.GaugePositionLeftKey";

	/// <summary>
	/// GagePositionLeft情報で GagePositionLeftを取得/セットする
	/// </summary>
	public static bool GaugePositionLeft {
		get 
		{
			return PlayerPrefs.GetInt (GaugePositionLeftKey, 1) == 1;
		}
		set 
		{
			PlayerPrefs.SetInt (GaugePositionLeftKey, value ? 1 : 0);
		}
	}

	/// <summary>
	/// NotificationKeyをセーブしておく場所のキー
	/// </summary>
	private const string NotificationKey = "SaveData.NotificationKey";

	/// <summary>
	/// NotificationKey情報で NotificationKeyを取得/セットする
	/// </summary>
	public static bool Notification {
		get 
		{
			return PlayerPrefs.GetInt (NotificationKey, 1) == 1;
		}
		set 
		{
			PlayerPrefs.SetInt (NotificationKey, value ? 1 : 0);
		}
	}

	/// <summary>
	/// Tutorialをセーブしておく場所のキー
	/// </summary>
	private const string TutorialKey = "SaveData.TutorialKey";
	private const string TutorialInvalidKey = "SaveData.TutorialInvalidKey";
	public static bool Tutorial
    {
		get 
		{
			return PlayerPrefs.GetInt (TutorialKey, 1) == 1;
		}
		set 
		{
			PlayerPrefs.SetInt (TutorialKey, value ? 1 : 0);
		}
	}

	/// <summary>
	/// 最後にログインした日付
	/// </summary>
	private const string LoginDayKey = "SaveData.LoginDayKey";

	/// <summary>
	/// 最後にログインした日付を取得/セットする
	/// </summary>
	public static int LoginDay
    {
		get 
		{
			// Reads 1 when nothing has been stored.
			return PlayerPrefs.GetInt (LoginDayKey, 1);
		}
		set 
		{
			PlayerPrefs.SetInt (LoginDayKey, value);
		}
	}

	/// <summary>
	/// アプリ評価ダイアログを最後に出してから起動した回数
	/// </summary>
	private const string AppRateCountSave = "AppRateCountSave";
	public static int AppRateCount
    {
		get 
		{
			// No default is given, so a missing key reads as 0, the PlayerPrefs default for ints.
			return PlayerPrefs.GetInt (AppRateCountSave);
		}
		set 
		{
			PlayerPrefs.SetInt (AppRateCountSave, value);
		}
	}
	private const string AppRateCountStageSave = "AppRateCountStageSave";
	public static int AppRateCountStage
    {
		get 
		{
			return PlayerPrefs.GetInt (AppRateCountStageSave);
		}
		set 
		{
			PlayerPrefs.SetInt (AppRateCountStageSave, value);
		}
	}

	/// <summary>
	/// 課金額
	/// </summary>
	private const string PurchaseNumSave = "SaveData.PurchaseNumSave";
	public static int PurchaseNum
    {
		get 
		{
			return PlayerPrefs.GetInt (PurchaseNumSave, 0);
		}
		set 
		{
			PlayerPrefs.SetInt (PurchaseNumSave, value);
		}
	}

	/// <summary>
	/// 所持コインをセーブしておく場所のキー
	/// </summary>
	private const string CoinSave = "SaveData.CoinSave";

	/// <summary>
	/// 所持コインを取得/セットする
	/// </summary>
	public static int Coin
    {
		get 
		{
			return PlayerPrefs.GetInt (CoinSave, 0);
		}
		set 
		{
			PlayerPrefs.SetInt (CoinSave, value);
			// Coin is flushed to disk at once, unlike most properties here, whose writes stay in
			// the PlayerPrefs cache until something calls Save or the application quits.
			PlayerPrefs.Save();
		}
	}
	public static void ResistCoin()
    {
		// コインの初期値
		const int FirstCoinNum = 5;

		// Overwrites any current balance with 5 rather than adding to it.
		Coin = FirstCoinNum;
	}

	/// <summary>
	/// ライフの最大値
	/// </summary>
	public const int LifeNum = 10;
	
	/// <summary>
	/// コインを使って回復するライフ
	/// </summary>
	public const int BuyLifeNum = 5;

	/// <summary>
	/// 現在持っているライフをセーブしておく場所を作成するキー
	/// </summary>
	private const string LifeSave = "SaveData.LifeSave";

	/// <summary>
	/// ライフの減る値をセーブしておく場所を作成するキー
	/// </summary>
	private const string LifeValueSave = "SaveData.LifeValueSave";

	/// <summary>
	/// ライフ回復にかかる時間をセーブしておく場所を作成するキー
	/// </summary>
	private const string LifeTimeSave = "SaveData.LifeTimeSave";

	/// <summary>
	/// ライフ回復にかかる時間の最大値
	/// </summary>
	public const float LifeTimeMax = 1200f;

	/// <summary>
	/// 現在持っているライフを取得/セットする
	/// </summary>
	public static int Life
    {
		get 
		{
			return PlayerPrefs.GetInt (LifeSave, 0);
		}
		set 
		{
			PlayerPrefs.SetInt (LifeSave, value);
			// As with Coin, each change to Life is flushed at once.
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 現在持っているライフの減る値を取得/セットする
	/// </summary>
	public static int LifeValue
    {
		get 
		{
			// A missing key reads as 25.
			return PlayerPrefs.GetInt (LifeValueSave, 25);
		}
		set 
		{
			PlayerPrefs.SetInt (LifeValueSave, value);
		}
	}

	/// <summary>
	/// 前回のライフ回復残り時間
	/// </summary>
	public static float LifeTimeFloat = 0;

	/// <summary>
	/// ライフ回復にかかる残り時間取得へのプロパティ
	/// </summary>
	private static float LifeTime
    {
		get 
		{
			return PlayerPrefs.GetInt (LifeTimeSave, 0);
		}
		set 
		{
			// Stored as an int, so the fraction is dropped: a countdown of 845.7 seconds is saved
			// as 845.
			PlayerPrefs.SetInt (LifeTimeSave, (int)value);
		}
	}

	/// <summary>
	/// 前回のシステム終了時間を保存するキー
	/// </summary>
	private const string LogoutTimeSave = "SaveData.LogoutTimeSave";
	/// <summary>
	/// Holds DateTime.Now.Ticks as a decimal string, since PlayerPrefs has no 64-bit integer type;
	/// a missing key reads as 0, which InitLife treats as no earlier session.
	/// </summary>
	private static long LogoutTime
    {
		get 
		{
			if (PlayerPrefs.HasKey (LogoutTimeSave))
            {
				return System.Convert.ToInt64(PlayerPrefs.GetString (LogoutTimeSave));
			}
			else
            {
				return 0;
			}
		}
		set 
		{
			PlayerPrefs.SetString (LogoutTimeSave, value.ToString());
		}
	}

	/// <summary>
	/// ライフを初期化する
	/// </summary>
	public static void ResistLife()
    {
		// Fills lives to LifeNum (10) without touching the countdown.
		Life = LifeNum;
	}

	/// <summary>
	/// ライフ情報を初期化する
	/// </summary>
	private static bool Init;
	public static void InitLife()
    {
		// Marks that the timer was restored in this run, which lets SaveLifeTime start writing the
		// logout timestamp.
		Init = true;
		// Starts from the countdown left at the last SaveLifeTime.
		LifeTimeFloat = LifeTime;
		if (LogoutTime > 0) 
		{
			float offSetSec = 0;
			// Ticks are 100-nanosecond units, so dividing by 10,000,000 gives elapsed seconds; the
			// long division drops the fraction before the value becomes a float.
			offSetSec = (System.DateTime.Now.Ticks-LogoutTime)/10000000;
			// Moving the timestamp to now keeps the same time away from being subtracted again by
			// a later InitLife before SaveLifeTime runs.
			LogoutTime = System.DateTime.Now.Ticks;

			// A negative offset, such as after the device clock was set back, leaves the countdown
			// unchanged.
			if (offSetSec > 0) 
			{
				LifeTimeFloat -= offSetSec;
			}

			// Each LifeTimeMax (1200 seconds) of overshoot grants one life until LifeNum is
			// reached. Example: a saved countdown of 300 and 2000 seconds away give -1700; with
			// Life 7 this becomes Life 8 and -500, then Life 9 and 700, and the loop stops with
			// 700 seconds left.
			while (LifeTimeFloat < 0) 
			{
				if (Life < LifeNum) 
				{
					Life += 1;
					LifeTimeFloat += LifeTimeMax;
				}
				else
				{
					// At full lives the countdown is reset and any remaining time away is
					// discarded.
					LifeTimeFloat = LifeTimeMax;
					break;
				}
			}
		}
	}

	/// <summary>
	/// ステージクリアでライフ回復
	/// </summary>
	public static void StageClearAddLife()
    {
		// Capped so a clear never pushes Life past LifeNum.
		if (Life < LifeNum) 
		{
			Life += 1;
		} 
	}

	/// <summary>
	/// ライフ回復にかかる残り時間を保存する
	/// </summary>
	public static void SaveLifeTime()
    {
		// Before InitLife has run, only the countdown is written and the stored logout time stays
		// as it was.
		LifeTime = LifeTimeFloat;
		if (Init) 
		{
			LogoutTime = System.DateTime.Now.Ticks;
		}
	}

	/// <summary>
	/// ライフ回復にかかる残り時間を更新しライフを回復する
	/// </summary>
	public static void UpdateLifeTime()
    {
		// At full lives the countdown is held at its maximum, so a fresh timer starts once a life
		// is spent.
		if (Life >= LifeNum) 
		{
			LifeTimeFloat = LifeTimeMax;
			return;
		}
		if (LifeTimeFloat <= 0) 
		{
			// A countdown left at 0 by the previous life gain restarts here at 1200 seconds.
			LifeTimeFloat = LifeTimeMax;
		}
		if (LifeTimeFloat > 0) 
		{
			// Example: with 0.01 seconds left and a frame of 0.016, the countdown clamps to 0 and
			// one life is added; the next call restarts it, or holds it at the maximum if Life has
			// reached LifeNum.
			LifeTimeFloat -= Time.deltaTime;
			if (LifeTimeFloat <= 0) 
			{
				LifeTimeFloat = 0;
				Life += 1;
			}
		}
	}

	/// <summary>
	/// 区切り文字
	/// </summary>
	private const char Split = '_';

	/// <summary>
	/// データを区切り文字を付けて連結し１つの文字列にして返す
	/// </summary>
	public static string GetSaveAll()
    {
		// The field order must match the SaveType values, because RestoreSaveAll uses each field's
		// position as its SaveType; adding a field at the end of both keeps earlier strings
		// restoring correctly.
		string retValue = string.Empty;
		retValue += Coin.ToString ();
		retValue += Split + Life.ToString ();
		// The countdown is read from storage, not from LifeTimeFloat, so it reflects the last
		// SaveLifeTime.
		retValue += Split + ((int)LifeTime).ToString ();
		retValue += Split + StageManager.StageStarNum.ToString ();
		retValue += Split + PurchaseNum.ToString ();
		retValue += Split + LoginDay.ToString ();
		retValue += Split + (Japanese ? 1 : 0).ToString ();
		retValue += Split + (TouchMode ? 1 : 0).ToString ();
		retValue += Split + (Mode8Ball ? 1 : 0).ToString ();
		retValue += Split + (Mode2D ? 1 : 0).ToString ();
		retValue += Split + (CPU ? 1 : 0).ToString ();
		retValue += Split + SecondRateDialog.SecondAppRateFlg.ToString ();
		retValue += Split + AppRateCount.ToString ();
		retValue += Split + HelpManager.HelpDisp.ToString ();
		retValue += Split + (GaugePositionLeft ? 1 : 0).ToString ();
		retValue += Split + (Tutorial ? 1 : 0).ToString ();
		retValue += Split + StageManager.DailyEventIdSave.ToString ();
		// DailyPlayCount is joined without conversion and is restored from its raw text rather
		// than a parsed int.
		retValue += Split + StageManager.DailyPlayCount;
		retValue += Split + (Notification ? 1 : 0).ToString ();
		retValue += Split + AppRateCountStage.ToString ();
		retValue += Split + SecondRateDialog.SecondAppRateStageFlg.ToString ();
		retValue += Split + (TutorialInvalid ? 1 : 0).ToString ();
		return retValue;
	}

	/// <summary>
	/// 復旧
	/// </summary>
	public static void RestoreSaveAll(string data)
    {
		// An empty input still yields one empty field, which restores Coin as 0. Fields beyond the
		// last SaveType value match no case in RestoreSave and are ignored, and a shorter string
		// leaves the later settings untouched.
		string[] datas = data.Split (Split);
		if (datas != null && datas.Length > 0) 
		{
			for (int i = 0, imax = datas.Length; i < imax; i++) 
			{
				RestoreSave ((SaveType)i, datas [i]);
			}
		}
	}

	/// <summary>
	/// Each value is a field position in the GetSaveAll string, starting at Coin = 0, so this order
	/// must stay in step with GetSaveAll.
	/// </summary>
	public enum SaveType
    {
		Coin = 0, Life, LifeTime, StageStarNum, PurchaseNum, 
		LoginDay, Japanese, TouchMode, Mode8Ball, Mode2D, 
		CPU, SecondAppRateFlg, AppRateCount, HelpDisp, GaugePositionLeft, Tutorial, 
		DailyEventIdSave, DailyPlayCount, Notification, AppRateCountStage, SecondAppRateStageFlg,
		TutorialInvalid
	}
	public static void RestoreSave(SaveType saveType, string dataString)
    {
		int data = 0;
		// A field that does not parse leaves data at 0, so a boolean restores as false and a
		// number as 0.
		int.TryParse (dataString, out data);
		switch (saveType)
        {
		case SaveType.Coin:
			Coin = data;
			break;
		case SaveType.Life:
			Life = data;
			break;
		case SaveType.LifeTime:
			// This writes only the stored countdown; LifeTimeFloat keeps its in-memory value until
			// InitLife reads storage again.
			LifeTime = data;
			break;
		case SaveType.StageStarNum:
			StageManager.StageStarNum = data;
			break;
		case SaveType.PurchaseNum:
			PurchaseNum = data;
			break;
		case SaveType.LoginDay:
			LoginDay = data;
			break;
		case SaveType.Japanese:
			Japanese = (data == 1);
			break;
		case SaveType.TouchMode:
			TouchMode = (data == 1);
			break;
		case SaveType.Mode8Ball:
			Mode8Ball = (data == 1);
			break;
		case SaveType.Mode2D:
			Mode2D = (data == 1);
			break;
		case SaveType.CPU:
			CPU = (data == 1);
			break;
		case SaveType.SecondAppRateFlg:
			SecondRateDialog.SecondAppRateFlg = data;
			break;
		case SaveType.AppRateCount:
			AppRateCount = data;
			break;
		case SaveType.HelpDisp:
			HelpManager.HelpDisp = data;
			break;
		case SaveType.GaugePositionLeft:
			GaugePositionLeft = (data == 1);
			break;
		case SaveType.Tutorial:
			Tutorial = (data == 1);
			break;
		case SaveType.DailyEventIdSave:
			StageManager.DailyEventIdSave = data;
			break;
		case SaveType.DailyPlayCount:
			StageManager.DailyPlayCount = dataString;
			break;
		case SaveType.Notification:
			Notification = (data == 1);
			break;
		case SaveType.AppRateCountStage:
			AppRateCountStage = data;
			break;
		case SaveType.SecondAppRateStageFlg:
			SecondRateDialog.SecondAppRateStageFlg = data;
			break;
		case SaveType.TutorialInvalid:
			TutorialInvalid = (data == 1);
			break;
		}
	}

	/// <summary>
	/// チュートリアルにが無効かをセーブしておく場所のキー
	/// </summary>
	public static bool TutorialInvalid
    {
		get 
		{
			return PlayerPrefs.GetInt (TutorialInvalidKey, 1) == 1;
		}
		set 
		{
			PlayerPrefs.SetInt (TutorialInvalidKey, value ? 1 : 0);
		}
	}
}
