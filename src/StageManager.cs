using System;
using System.Collections.Generic;
using UnityEngine;
using CF.Json;

/// <summary>
/// ステージ管理: the numbered stages, the current stage and mode, the saved stars, and the server's
/// daily stages with their play counts, scores and rankings.
/// </summary>
public static class StageManager
{
	private const char Split = '_';
	private const string StageDataPath = "StageData";
	private const string StageStarKey = "StageManager.StageStarKey";
	private const string StageStarNumKey = "StageManager.StageStarNumKey";
	private const string DailyEventIdSaveKey = "StageManager.DailyEventIdSaveKey";
	private const string DailyPlayCountKey = "StageManager.DailyPlayCountKey";
	private const string DailyScoreKey = "StageManager.DailyScoreKey";

	private static Dictionary<int, StageData> stageDataList;

	public static int StageMax { get; private set; }
	public static int StageNo = 1;
	public static bool ModeStage;
	public static bool ModeDaily;
	public static bool NextTap;
	public static bool CustomizeTap;

	/// <summary>
	/// Reads the stage strings once; the tutorial is stage -1 and StageMax counts the numbered ones.
	/// </summary>
	public static void Init()
	{
		if (stageDataList != null)
		{
			return;
		}

		stageDataList = new Dictionary<int, StageData>();
		TextAsset text = Resources.Load<TextAsset>(StageDataPath);
		foreach (string s in text.text.Split(StageData.StageSplit))
		{
			if (string.IsNullOrEmpty(s.Trim()))
			{
				continue;
			}
			StageData stageData = new StageData(s.Trim());
			if (stageData.success)
			{
				stageDataList[stageData.stageNo] = stageData;
				StageMax = Mathf.Max(StageMax, stageData.stageNo);
			}
		}
	}

	public static StageData GetStageData()
	{
		if (ModeDaily)
		{
			return GetDailyStageData();
		}

		StageData stageData;
		stageDataList.TryGetValue(StageNo, out stageData);
		return stageData;
	}

	#region Star

	/// <summary>
	/// The stars of each cleared stage in stage order, joined by '_': "3_2" means stage 1 has three
	/// stars and stage 2 two.
	/// </summary>
	public static string StageStar
	{
		get { return PlayerPrefs.GetString(StageStarKey, string.Empty); }
		set { PlayerPrefs.SetString(StageStarKey, value); }
	}

	/// <summary>
	/// 星の合計
	/// </summary>
	public static int StageStarNum
	{
		get { return PlayerPrefs.GetInt(StageStarNumKey, 0); }
		set { PlayerPrefs.SetInt(StageStarNumKey, value); }
	}

	public static List<int> GetStageStarList()
	{
		return ParseList(StageStar);
	}

	public static int GetStageStar(int stageNo)
	{
		List<int> list = GetStageStarList();
		return (stageNo > 0 && stageNo <= list.Count) ? list[stageNo - 1] : 0;
	}

	public static int GetStageStarAll()
	{
		int all = 0;
		foreach (int star in GetStageStarList())
		{
			all += star;
		}
		return all;
	}

	/// <summary>
	/// Keeps the best stars of the stage, saves them and sends them to the server.
	/// </summary>
	public static void SaveStageStar(int stageNo, int starNum)
	{
		if (stageNo <= 0)
		{
			return;
		}

		List<int> list = GetStageStarList();
		if (list.Count < stageNo)
		{
			PlaylogManager.SetPlayLogSaveAdd(PlaylogManager.GameMode.Stage, PlaylogManager.Type.FirstClearCount, 1);
		}
		while (list.Count < stageNo)
		{
			list.Add(0);
		}
		list[stageNo - 1] = Mathf.Max(list[stageNo - 1], starNum);

		StageStar = JoinList(list);
		StageStarNum = GetStageStarAll();
		PlayerPrefs.Save();

		new JsonController<JsonBase>(URL.SetStar, null, null
			, "generate_id", MainManager.User.GenerateId
			, "stage_no", stageNo
			, "star", list[stageNo - 1]
			, "star_num", StageStarNum
			, "app_ver", GameData.AppVer);
	}

	#endregion
	#region Daily

	[Serializable]
	public class DailyStageJson : JsonBase
	{
		public int dailyEventId;
		public float restTime;
		public string[] stageList;
	}

	public static List<StageData> DailyStageList = new List<StageData>();

	/// <summary>
	/// The chosen daily stage, 1-based.
	/// </summary>
	public static int DailyStageNo = 1;

	/// <summary>
	/// The event the server runs now; 0 until it has answered.
	/// </summary>
	public static int DailyEventId;

	/// <summary>
	/// The event the saved play counts and scores belong to.
	/// </summary>
	public static int DailyEventIdSave
	{
		get { return PlayerPrefs.GetInt(DailyEventIdSaveKey, 0); }
		set { PlayerPrefs.SetInt(DailyEventIdSaveKey, value); }
	}

	/// <summary>
	/// Plays of each daily stage in the saved event, joined by '_'.
	/// </summary>
	public static string DailyPlayCount
	{
		get { return PlayerPrefs.GetString(DailyPlayCountKey, string.Empty); }
		set { PlayerPrefs.SetString(DailyPlayCountKey, value); }
	}

	private static string DailyScore
	{
		get { return PlayerPrefs.GetString(DailyScoreKey, string.Empty); }
		set { PlayerPrefs.SetString(DailyScoreKey, value); }
	}

	/// <summary>
	/// Fetches the daily stages; success gets the seconds left in the event. A new event clears the
	/// saved play counts and scores.
	/// </summary>
	public static void JsonGetDailyStage(Action<float> success, Action failure)
	{
		new JsonController<DailyStageJson>(URL.GetDailyStage, (DailyStageJson json) =>
		{
			DailyStageList = new List<StageData>();
			if (json.stageList != null)
			{
				foreach (string s in json.stageList)
				{
					DailyStageList.Add(new StageData(s));
				}
			}
			DailyEventId = json.dailyEventId;
			if (DailyEventId != DailyEventIdSave)
			{
				DailyEventIdSave = DailyEventId;
				DailyPlayCount = string.Empty;
				DailyScore = string.Empty;
				PlayerPrefs.Save();
			}
			if (DailyStageNo < 1 || DailyStageNo > DailyStageList.Count)
			{
				DailyStageNo = 1;
			}
			if (success != null) success(json.restTime);
		}, failure
		, "generate_id", MainManager.User.GenerateId
		, "app_ver", GameData.AppVer);
	}

	public static StageData GetDailyStageData()
	{
		int index = DailyStageNo - 1;
		return (index >= 0 && index < DailyStageList.Count) ? DailyStageList[index] : new StageData();
	}

	public static int GetDailyPlayCount(int index)
	{
		List<int> list = ParseList(DailyPlayCount);
		return index < list.Count ? list[index] : 0;
	}

	/// <summary>
	/// Counts one play of the chosen daily stage; outside daily mode it does nothing.
	/// </summary>
	public static void AddDailyPlayCount()
	{
		if (!ModeDaily)
		{
			return;
		}
		DailyPlayCount = AddAt(DailyPlayCount, DailyStageNo - 1, 1, false);
		PlayerPrefs.Save();
	}

	public static bool CheckDailyPlayCountAllZero()
	{
		foreach (int count in ParseList(DailyPlayCount))
		{
			if (count != 0)
			{
				return false;
			}
		}
		return true;
	}

	public static int GetDailyScore()
	{
		return GetDailyScore(DailyStageNo - 1);
	}

	public static int GetDailyScore(int index)
	{
		List<int> list = ParseList(DailyScore);
		return index < list.Count ? list[index] : 0;
	}

	/// <summary>
	/// Keeps the best score of the chosen daily stage and sends it; the first clear of a daily stage
	/// is logged.
	/// </summary>
	public static void JsonSetDailyStageScore(int score)
	{
		int index = DailyStageNo - 1;
		int best = GetDailyScore(index);
		if (best <= 0)
		{
			PlaylogManager.SetPlayLogSaveAdd(PlaylogManager.GameMode.Daily, PlaylogManager.Type.FirstClearCount, 1);
		}
		if (score > best)
		{
			DailyScore = AddAt(DailyScore, index, score, true);
			PlayerPrefs.Save();
		}

		new JsonController<JsonBase>(URL.SetDailyStageScore, null, null
			, "generate_id", MainManager.User.GenerateId
			, "daily_event_id", DailyEventId
			, "daily_stage_no", DailyStageNo
			, "score", GetDailyScore(index)
			, "app_ver", GameData.AppVer);
	}

	#endregion
	#region Ranking

	[Serializable]
	public class DailyRankingJson : JsonBase
	{
		[Serializable]
		public class RankingDto
		{
			public int rank;
			public string name;
			public int score;
			// Medal points; the profile's meter fills toward the next threshold.
			public int point;
			// 0 for none, else the medal reached.
			public int medal;
			public string publicId;
		}

		public List<RankingDto> rankingDtoList;
		public RankingDto myRankingDto;
		// Medal thresholds, highest first.
		public List<int> medalNeedPointList;
		public int dailyEventId;
	}

	public static void JsonGetDailyRanking(Action<DailyRankingJson> success, Action failure, int eventId)
	{
		new JsonController<DailyRankingJson>(URL.GetDailyRanking, success, failure
			, "generate_id", MainManager.User.GenerateId
			, "daily_event_id", eventId
			, "app_ver", GameData.AppVer);
	}

	public static void JsonGetStarRanking(Action<DailyRankingJson> success, Action failure)
	{
		new JsonController<DailyRankingJson>(URL.GetStarRanking, success, failure
			, "generate_id", MainManager.User.GenerateId
			, "app_ver", GameData.AppVer);
	}

	#endregion

	private static List<int> ParseList(string data)
	{
		List<int> list = new List<int>();
		if (string.IsNullOrEmpty(data))
		{
			return list;
		}
		foreach (string s in data.Split(Split))
		{
			int value = 0;
			int.TryParse(s, out value);
			list.Add(value);
		}
		return list;
	}

	private static string JoinList(List<int> list)
	{
		return string.Join(Split.ToString(), list);
	}

	/// <summary>
	/// Adds to (or with replace sets) the value at index, padding with zeros up to the daily stage
	/// count.
	/// </summary>
	private static string AddAt(string data, int index, int value, bool replace)
	{
		List<int> list = ParseList(data);
		while (list.Count < Mathf.Max(index + 1, DailyStageList.Count))
		{
			list.Add(0);
		}
		list[index] = replace ? value : list[index] + value;
		return JoinList(list);
	}
}
