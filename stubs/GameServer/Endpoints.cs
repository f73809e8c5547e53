// Stand-in for the game's server: its endpoints and what it keeps of the players, in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;

namespace GameServer
{
	/// <summary>One player as the server keeps them.</summary>
	public sealed class UserRecord
	{
		public string generateId, publicId, name = "";
		public DateTime lastLogin;
		/// <summary>The last save taken, by its form field names.</summary>
		public Dictionary<string, string> save = new Dictionary<string, string>();
		/// <summary>Set by the host or a test: the next save answers restore with the kept save.</summary>
		public bool restore;
		public int starNum;
		/// <summary>Best score of each daily stage, by event id and stage number.</summary>
		public Dictionary<int, Dictionary<int, int>> dailyScores = new Dictionary<int, Dictionary<int, int>>();
	}

	public sealed partial class Server
	{
		/// <summary>The players, by generate id.</summary>
		public readonly Dictionary<string, UserRecord> Users = new Dictionary<string, UserRecord>();

		/// <summary>What the settings endpoint answers; a test may change it.</summary>
		public readonly Dictionary<string, object> Settings = new Dictionary<string, object>
		{
			{ "appVer", "1.0.0" }, { "appTitle", "アップデート" }, { "appTitleEn", "Update" },
			{ "appMessage", "新しいバージョンがあります" }, { "appMessageEn", "A new version is out" },
			{ "appShow", 1 }, { "appVerLower", 0 }, { "appForce", 0 },
			{ "rateDialogShowCount", 3 }, { "rateDialogShowWin", 1 }, { "rateDialogShowCountStage", 3 }, { "rateDialogShowWinStage", 1 },
			{ "rateTitle", "評価" }, { "rateTitleEn", "Rate us" }, { "rateMessage", "楽しんでいますか?" }, { "rateMessageEn", "Enjoying the game?" },
			{ "rateButton", "評価する" }, { "rateButtonEn", "Rate" }, { "laterButton", "あとで" }, { "laterButtonEn", "Later" },
			{ "refuseButton", "しない" }, { "refuseButtonEn", "No thanks" },
		};

		/// <summary>Medal thresholds, highest first.</summary>
		static readonly int[] MedalNeedPoints = { 3000, 2000, 1000 };

		static readonly string[] DailyStages =
		{
			"1_3_300_600_900_0_0&0&-8_1&0&4~2&2&6",
			"2_3_600_900_1200_25_0&0&-8_1&-2&4~2&2&4~20&0&6",
			"3_4_900_1200_1500_0_0&0&-8_1&0&4~2&2&6~3&-2&6~21&0&8",
		};

		public Server()
		{
			handlers["/User/Register"] = Register;
			handlers["/User/Login"] = Login;
			handlers["/User/Referrer"] = f => new { };
			handlers["/Save/Save"] = Save;
			handlers["/Save/Restore"] = f => { Find(f).restore = false; return new { }; };
			handlers["/DailyStage/GetDailyStage"] = f => new { dailyEventId = DailyEventId, restTime = (float)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds, stageList = DailyStages };
			handlers["/DailyStage/SetDailyStageScore"] = SetDailyStageScore;
			handlers["/DailyStage/GetDailyRanking"] = GetDailyRanking;
			handlers["/DailyStage/GetUserPlaylog"] = f =>
			{
				UserRecord user = Users.Values.FirstOrDefault(u => u.publicId == Field(f, "public_id"));
				string playlog;
				return new { playlog = user != null && user.save.TryGetValue("playlog", out playlog) ? playlog : "" };
			};
			handlers["/history/InsertHstPlay"] = f => new { };
			handlers["/history/InsertHstItem"] = f => new { };
			handlers["/Star/SetStar"] = f => { Find(f).starNum = Number(f, "star_num"); return new { }; };
			handlers["/Star/GetStarRanking"] = f => Ranking(Find(f), u => u.starNum);
			handlers["/FeedBack/Send"] = f => new { result = 1 };
			handlers["/General/GetSetting"] = f => Settings;
			handlers["/Purchase/GetProductList"] = f => new
			{
				productList = new[]
				{
					Product("coin10", 10, 120, "0.99", "sprite_coin1"),
					Product("coin60", 60, 610, "4.99", "sprite_coin2"),
					Product("coin130", 130, 1220, "9.99", "sprite_coin3"),
				}
			};
			handlers["/Purchase/Purchase"] = f =>
			{
				// Purchased (1) only for a receipt the store issued for a paid purchase, once; else Failed (0).
				bool paid;
				lock (UnityPurchasing.IssuedReceipts) paid = UnityPurchasing.IssuedReceipts.Remove(Field(f, "receipt"));
				return new { status = paid ? 1 : 0, productId = Field(f, "productId") };
			};
		}

		/// <summary>The daily event: one a day.</summary>
		public int DailyEventId { get { return (int)(DateTime.UtcNow.Date - new DateTime(2020, 1, 1)).TotalDays; } }

		static object Product(string id, int volume, int price, string priceEn, string sprite)
		{
			return new { productId = id, productType = 0, volume, price, priceEn, description = "コイン" + volume + "枚", descriptionEn = volume + " coins", spriteName = sprite };
		}

		static string Field(Dictionary<string, string> form, string name)
		{
			string value;
			return form.TryGetValue(name, out value) ? value : "";
		}

		static int Number(Dictionary<string, string> form, string name)
		{
			int value;
			int.TryParse(Field(form, name), out value);
			return value;
		}

		UserRecord Find(Dictionary<string, string> form)
		{
			UserRecord user;
			string id = Field(form, "generate_id");
			if (!Users.TryGetValue(id, out user)) Users[id] = user = new UserRecord { generateId = id, publicId = NewPublicId() };
			return user;
		}

		static string NewPublicId() { return Guid.NewGuid().ToString("N").Substring(0, 8); }

		object UserReply(UserRecord user, int loginBonus)
		{
			return new { user = new { user.generateId, user.publicId }, loginBonus };
		}

		object Register(Dictionary<string, string> form)
		{
			UserRecord user = new UserRecord { generateId = Guid.NewGuid().ToString("N"), publicId = NewPublicId(), lastLogin = DateTime.Now };
			Users[user.generateId] = user;
			return UserReply(user, 0);
		}

		/// <summary>The first login of a day gets the login bonus.</summary>
		object Login(Dictionary<string, string> form)
		{
			UserRecord user = Find(form);
			int bonus = user.lastLogin.Date < DateTime.Now.Date ? 1 : 0;
			user.lastLogin = DateTime.Now;
			return UserReply(user, bonus);
		}

		/// <summary>Keeps the posted save, or for a user marked for restore keeps the old one and answers restore.</summary>
		object Save(Dictionary<string, string> form)
		{
			UserRecord user = Find(form);
			if (!user.restore)
			{
				user.save = new Dictionary<string, string>(form);
				user.name = Field(form, "name");
			}
			Dictionary<string, string> s = user.save;
			return new
			{
				saveDto = new
				{
					id = 1, name = Field(s, "name"), stage_star = Field(s, "stage_star"), save_data = Field(s, "save_data"),
					achieve = Field(s, "achieve"), my_pool_item = Field(s, "my_pool_item"), playlog = Field(s, "playlog"),
					restore = user.restore ? 1 : 0,
				}
			};
		}

		object SetDailyStageScore(Dictionary<string, string> form)
		{
			UserRecord user = Find(form);
			int eventId = Number(form, "daily_event_id"), stage = Number(form, "daily_stage_no"), score = Number(form, "score");
			Dictionary<int, int> scores;
			if (!user.dailyScores.TryGetValue(eventId, out scores)) user.dailyScores[eventId] = scores = new Dictionary<int, int>();
			int best;
			scores.TryGetValue(stage, out best);
			scores[stage] = Math.Max(best, score);
			return new { };
		}

		object GetDailyRanking(Dictionary<string, string> form)
		{
			int eventId = Number(form, "daily_event_id");
			return Ranking(Find(form), u =>
			{
				Dictionary<int, int> scores;
				return u.dailyScores.TryGetValue(eventId, out scores) ? scores.Values.Sum() : 0;
			});
		}

		/// <summary>Players with a score above zero, best first; the asking player's own row comes apart.</summary>
		object Ranking(UserRecord me, Func<UserRecord, int> score)
		{
			List<UserRecord> ranked = Users.Values.Where(u => score(u) > 0).OrderByDescending(score).ToList();
			Func<UserRecord, object> row = u => new
			{
				rank = ranked.IndexOf(u) + 1, u.name, score = score(u), point = score(u),
				medal = MedalNeedPoints.Count(p => score(u) >= p), u.publicId,
			};
			return new { rankingDtoList = ranked.Select(row).ToList(), myRankingDto = row(me), medalNeedPointList = MedalNeedPoints, dailyEventId = DailyEventId };
		}
	}
}
