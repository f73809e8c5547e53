/*
 * Keeps per-mode play statistics in PlayerPrefs and builds the play-log screen from them. Game
 * code records results through SetPlayLogSaveAdd and SetShootLog, which pick the current mode with
 * GetGameMode and add to integer counters under keys formed from the mode and Type names. The
 * counters can also be packed into one string, with values joined by '_' in Type order and modes
 * joined by '&' in GameMode order, and restored from it. On Start the component sets up its tabs,
 * then clones a row template once per PlaylogType for 8-ball and for 9-ball, each showing a raw
 * counter or a ratio of two counters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlaylogManager : MonoBehaviour {
	public enum TabType
	{
		Ball8,
		Ball9,
		Achieve,
	}
	public enum GameMode
	{
		Ball8,		// 8ボール
		Ball9,		// 9ボール
		Stage,		// ステージ
		Daily,		// デイリー
		Max,
	}
	public enum Type
	{
		PlayCount,		// プレイ回数
		WinCount,		// 勝利回数
		LoseCount,		// 敗北回数
		FirstClearCount,// 初回クリア回数
		WinStreakCurrent,	// 現在の連勝数
		WinStreakMax,   // 最大連勝数
		BreakShotCount,			// ブレイクショットブレイク回数
		BreakShotShootCount,	// ブレイクショットのショット(撞球)に成功した回数
		BreakShotShootNum,		// ブレイクショットのショット(撞球)に成功した数の合計
		MyTurnShotCount,		// 自分のターン時に玉を弾いた回数
		MyTurnShotShootCount,	// 自分のターン時に玉を弾いてショット(撞球)に成功した回数
		MyTurnShotShootNum,		// 自分のターン時に玉を弾いてショット(撞球)に成功した数の合計
		WinTurnTotal,			// 勝利時の合計ターン数
		LoseTurnTotal,			// 敗北時の合計ターン数
		FoulCount,				// フール回数
		BreakRunOut,			// ブレイクランナウト回数
		BreakAce,				// ブレイクエース回数
		Max,
	}
	public enum PlaylogType
	{
		VSCount,							// 対戦回数
		WinCount,							// 勝利回数
		WinRate,							// 勝率
		WinStreak,							// 最大連勝記録
		BreakShotAverageShootCount,			// ブレイクショットでの平均分撞球数
		BreakShotAverageShootSuccessRate,	// ブレイクショットの撞球成功率
		AverageShootCount,					// 平均分撞球数
		AverageShootSuccessRate,			// 平均撞球成功率
		AverageWinningNumberOfTurns,		// 勝利時の平均ターン数
		AverageDefeatNumberOfTurns,			// 敗北時の平均ターン数
		FoulRate,							// フール率
		BreakRunOut,						// ブレイクランナウト
		BreakAce,							// ブレイクエース
		Max,
	}
	/// <summary>
	/// Keys look like "SaveData.Playlog.Ball8.WinCount", so renaming a GameMode or Type member
	/// orphans the values already saved under the old name.
	/// </summary>
	private const string PlayLogKey = "SaveData.Playlog.";
	private const char Split = '_';
	private const char ModeSplit = '&';

	[SerializeField]
	private Text playlogTitleText;
	[SerializeField]
	private PlaylogItem playlogItemMode8;
	[SerializeField]
	private PlaylogItem playlogItemMode9;
	[SerializeField]
	private List<PlaylogItem> playlogItemListMode8 = new List<PlaylogItem>();
	[SerializeField]
	private List<PlaylogItem> playlogItemListMode9 = new List<PlaylogItem>();
	[SerializeField]
	private List<PlaylogTab> playlogTabList = new List<PlaylogTab>();

	//=================================================
	// PlayerPrefsのセーブ
	//=================================================
	public static int GetPlayLogSave(GameMode gameMode, Type type)
	{
		return PlayerPrefs.GetInt(PlayLogKey + gameMode.ToString() + "." + type.ToString(), 0);
	}
	/// <summary>
	/// Only widens the stored int so the ratio code can divide in floating point.
	/// </summary>
	public static float GetPlayLogSaveFloat(GameMode gameMode, Type type)
	{
		return GetPlayLogSave(gameMode, type);
	}
	private static void SetPlayLogSave(GameMode gameMode, Type type, int data)
	{
		// During the tutorial every write is dropped, including streak and turn updates and
		// restores, so nothing played there is counted.
		if (SaveData.Tutorial) return;

		PlayerPrefs.SetInt(PlayLogKey + gameMode.ToString() + "." + type.ToString(), data);
	}
	public static void SetPlayLogSaveAdd(Type type, int addData, int turn = 0)
	{
		SetPlayLogSaveAdd(GetGameMode(), type, addData, turn);
	}
	/// <summary>
	/// Adds addData to the counter, then keeps derived counters in step: each WinCount call raises
	/// the current streak by exactly one whatever addData is, and raises the max streak if beaten,
	/// while a LoseCount call resets the current streak to 0.
	/// </summary>
	public static void SetPlayLogSaveAdd(GameMode gameMode, Type type, int addData, int turn = 0)
	{
		int save = GetPlayLogSave(gameMode, type) + addData;
		SetPlayLogSave(gameMode, type, save);

		if (type == Type.WinCount)
		{
			int streak = GetPlayLogSave(gameMode, Type.WinStreakCurrent) + 1;
			int streakMax = GetPlayLogSave(gameMode, Type.WinStreakMax);
			if (streak > streakMax)
			{
				SetPlayLogSave(gameMode, Type.WinStreakMax, streak);
			}
			SetPlayLogSave(gameMode, Type.WinStreakCurrent, streak);
		}
		else if (type == Type.LoseCount)
		{
			SetPlayLogSave(gameMode, Type.WinStreakCurrent, 0);
		}

		// ターン数をセット
		if (turn > 0)
		{
			if (type == Type.WinCount)
			{
				SetPlayLogSave(gameMode, Type.WinTurnTotal, GetPlayLogSave(gameMode, Type.WinTurnTotal) + turn);
			}
			if (type == Type.LoseCount)
			{
				SetPlayLogSave(gameMode, Type.LoseTurnTotal, GetPlayLogSave(gameMode, Type.LoseTurnTotal) + turn);
			}
		}
	}
	/// <summary>
	/// Records one shot: the shot counter always rises by one, and only when at least one ball was
	/// pocketed does the success counter rise by one and the pocketed total by pocketNum, e.g. a
	/// break pocketing 3 adds 1, 1 and 3.
	/// </summary>
	public static void SetShootLog(bool breakShot, int pocketNum)
	{
		SetPlayLogSaveAdd(breakShot ? (Type.BreakShotCount) : (Type.MyTurnShotCount), 1);
		if (pocketNum > 0)
		{
			SetPlayLogSaveAdd(breakShot ? (Type.BreakShotShootCount) : (Type.MyTurnShotShootCount), 1);
			SetPlayLogSaveAdd(breakShot ? (Type.BreakShotShootNum) : (Type.MyTurnShotShootNum), pocketNum);
		}
	}
	/// <summary>
	/// Stage mode wins over the 8/9-ball setting, so a stage game is never logged as Ball8 or
	/// Ball9; within stage mode, the daily flag picks Daily.
	/// </summary>
	public static GameMode GetGameMode()
	{
		if (StageManager.ModeStage)
		{
			return StageManager.ModeDaily ? GameMode.Daily : GameMode.Stage;
		}
		return SaveData.Mode8Ball ? GameMode.Ball8 : GameMode.Ball9;
	}
	/// <summary>
	/// Values appear in Type enum order, so adding or reordering Type members shifts every field of
	/// strings made earlier.
	/// </summary>
	public static string GetPlayLogSaveString(GameMode gameMode)
	{
		string data = string.Empty;
		for (int i = 0 ; i < (int)Type.Max; ++i)
		{
			if (i != 0)
			{
				data += Split;
			}
			data += GetPlayLogSave(gameMode, (Type)i);
		}

		return data;
	}
	/// <summary>
	/// Field i is written to Type i by position. An empty or non-numeric field reaches int.Parse
	/// and throws FormatException, so an empty string does not restore to zeros.
	/// </summary>
	public static void RestorePlayLogSaveString(GameMode gameMode, string data)
	{
		string[] rows = data.Split(Split);
		if (rows != null && rows.Length > 0)
		{
			for (int i = 0, max = rows.Length ; i < max ; ++i)
			{
				SetPlayLogSave(gameMode, (Type)i, int.Parse(rows[i]));
			}
		}
	}
	public static string GetGetPlayLogSaveStringAll()
	{
		GameMode gameMode = GameMode.Ball8;
		string data = string.Empty;
		for (int i = 0; i < (int)GameMode.Max; ++i)
		{
			gameMode = (GameMode)i;
			if (i != 0)
			{
				data += ModeSplit;
			}
			data += GetPlayLogSaveString(gameMode);
		}

		return data;
	}
	/// <summary>
	/// Segment i is restored into GameMode i, so the segment order must match
	/// GetGetPlayLogSaveStringAll.
	/// </summary>
	public static void RestorePlayLogSaveStringAll(string data)
	{
		string[] modes = data.Split(ModeSplit);
		if (modes != null && modes.Length > 0)
		{
			for (int i = 0; i < modes.Length; ++i)
			{
				RestorePlayLogSaveString((GameMode)i, modes[i]);
			}
		}
	}
	/// <summary>
	/// Reads one counter from a packed string without touching PlayerPrefs; a missing mode segment
	/// or empty field gives 0, but a non-numeric field still throws from int.Parse.
	/// </summary>
	public static int GetPlayLogFromString(GameMode gameMode, Type type, string data)
	{
		string[] modes = data.Split(ModeSplit);
		int mode = (int)gameMode;
		if (modes != null && modes.Length > mode && !string.IsNullOrEmpty(modes[mode]))
		{
			string[] rows = modes[mode].Split(Split);
			int row = (int)type;
			if (rows != null && rows.Length > row && !string.IsNullOrEmpty(rows[row]))
			{
				return int.Parse(rows[row]);
			}
		}

		return 0;
	}

	//=================================================
	// 生成
	//=================================================
	void Start () {
		// InitTab runs first so each tab has its manager reference before any row is built or any
		// tab button is pressed.
		InitTab();
		CreatePlaylog(GameMode.Ball8, playlogItemMode8, playlogItemListMode8);
		CreatePlaylog(GameMode.Ball9, playlogItemMode9, playlogItemListMode9);
	}

	private void InitTab()
	{
		PlaylogTab playlogTab = null;
		for (int i = 0, max = playlogTabList.Count ; i < max ; ++i)
		{
			playlogTab = playlogTabList[i];
			if (playlogTab == null) continue;
			playlogTab.Init(this);
		}

		SelectTab(TabType.Ball8);
	}

	public void SelectTab(TabType tabType)
	{
		PlaylogTab playlogTab = null;
		for (int i = 0, max = playlogTabList.Count ; i < max ; ++i)
		{
			playlogTab = playlogTabList[i];
			if (playlogTab == null) continue;
			playlogTab.ChangeDisp(tabType);
		}

		string title = string.Empty;
		switch (tabType)
		{
		case TabType.Ball8:
			title = Localization.GetText("t78");
			break;
		case TabType.Ball9:
			title = Localization.GetText("t79");
			break;
		case TabType.Achieve:
			title = Localization.GetText("t80");
			break;
		}
		playlogTitleText.text = title;
	}

	/// <summary>
	/// Rebuilds the rows from scratch, so calling it again after new results does not duplicate
	/// them.
	/// </summary>
	public void CreatePlaylog(GameMode gameMode, PlaylogItem playlogItem, List<PlaylogItem> playlogItemList)
	{
		PlaylogItem item = null;
		for (int i = 0, max = playlogItemList.Count ; i < max ; ++i)
		{
			item = playlogItemList[i];
			if (item == null) continue;
			Destroy(item.gameObject);
		}
		playlogItemList.Clear();
		// The template is shown only while cloning, so the clones are created active, and hidden
		// afterwards so it never shows as an extra row.
		playlogItem.gameObject.SetActive(true);
		for (int i = 0, max = (int)PlaylogType.Max ; i < max ; ++i)
		{
			// Row titles come from keys "pl1" onward in PlaylogType order, so i = 0 (VSCount) uses
			// "pl1"; adding a PlaylogType needs a matching key.
			CreatePlaylogItem(Localization.GetText("pl" + (i + 1)),
				PlaylogNumText(gameMode, (PlaylogType)i), playlogItem, playlogItemList);
		}
		playlogItem.gameObject.SetActive(false);
	}

	private string PlaylogNumText(GameMode gameMode, PlaylogType type)
	{
		string text = string.Empty;
		switch (type)
		{
		case PlaylogType.VSCount:							// 対戦回数
			text += string.Empty + GetPlayLogSave(gameMode, Type.PlayCount);
			break;
		case PlaylogType.WinCount:							// 勝利回数
			text += string.Empty + GetPlayLogSave(gameMode, Type.WinCount);
			break;
		case PlaylogType.WinRate:							// 勝率
			// Ratios go through CalcRate(total, count): the win rate is wins over games, e.g. 3
			// wins in 8 games shows "0.375".
			text += string.Empty + CalcRate(GetPlayLogSaveFloat(gameMode, Type.PlayCount), GetPlayLogSaveFloat(gameMode, Type.WinCount));
			break;
		case PlaylogType.WinStreak:							// 最大連勝記録
			text += string.Empty + GetPlayLogSave(gameMode, Type.WinStreakMax);
			break;
		case PlaylogType.BreakShotAverageShootCount:		// ブレイクショットでの平均撞球数
			text += string.Empty + CalcRate(GetPlayLogSaveFloat(gameMode, Type.BreakShotCount), GetPlayLogSaveFloat(gameMode, Type.BreakShotShootNum));
			break;
		case PlaylogType.BreakShotAverageShootSuccessRate:	// ブレイクショットの撞球成功率
			text += string.Empty + CalcRate(GetPlayLogSaveFloat(gameMode, Type.BreakShotCount), GetPlayLogSaveFloat(gameMode, Type.BreakShotShootCount));
			break;
		case PlaylogType.AverageShootCount:					// 平均撞球数
			text += string.Empty + CalcRate(GetPlayLogSaveFloat(gameMode, Type.MyTurnShotCount), GetPlayLogSaveFloat(gameMode, Type.MyTurnShotShootNum));
			break;
		case PlaylogType.AverageShootSuccessRate:			// 平均撞球成功率
			text += string.Empty + CalcRate(GetPlayLogSaveFloat(gameMode, Type.MyTurnShotCount), GetPlayLogSaveFloat(gameMode, Type.MyTurnShotShootCount));
			break;
		case PlaylogType.AverageWinningNumberOfTurns:		// 勝利時の平均ターン数
			text += string.Empty + CalcRate(GetPlayLogSaveFloat(gameMode, Type.WinCount), GetPlayLogSaveFloat(gameMode, Type.WinTurnTotal));
			break;
		case PlaylogType.AverageDefeatNumberOfTurns:		// 敗北時の平均ターン数
			text += string.Empty + CalcRate(GetPlayLogSaveFloat(gameMode, Type.LoseCount), GetPlayLogSaveFloat(gameMode, Type.LoseTurnTotal));
			break;
		case PlaylogType.FoulRate:							// フール率
			// The foul rate divides fouls by all shots, break and own-turn together: 2 fouls over
			// 5 break shots and 15 turn shots gives 2/20, shown as "0.100".
			text += string.Empty + CalcRate(GetPlayLogSaveFloat(gameMode, Type.BreakShotCount) + GetPlayLogSaveFloat(gameMode, Type.MyTurnShotCount), GetPlayLogSaveFloat(gameMode, Type.FoulCount));
			break;
		case PlaylogType.BreakRunOut:						// ブレイクランナウト
			text += string.Empty + GetPlayLogSave(gameMode, Type.BreakRunOut);
			break;
		case PlaylogType.BreakAce:							// ブレイクエース
			text += string.Empty + GetPlayLogSave(gameMode, Type.BreakAce);
			break;
		}

		return text;
	}
	/// <summary>
	/// Returns count divided by total with three decimals; a total of 0 or less gives "0.000"
	/// instead of dividing by zero.
	/// </summary>
	public static string CalcRate(float total, float count)
	{
		return (total > 0) ? (count / total).ToString("0.000") : "0.000";
	}
	private void CreatePlaylogItem(string title, string num, PlaylogItem playlogItem, List<PlaylogItem> playlogItemList)
	{
		PlaylogItem item = Instantiate(playlogItem);
		// The clone is moved under the template's parent and given the template's local position,
		// scale and rotation, so it sits where the template sat.
		item.transform.parent = playlogItem.transform.parent;
		item.transform.localPosition = playlogItem.transform.localPosition;
		item.transform.localScale = playlogItem.transform.localScale;
		item.transform.localEulerAngles = playlogItem.transform.localEulerAngles;
		item.Init(title, num);
		playlogItemList.Add(item);
	}
}
