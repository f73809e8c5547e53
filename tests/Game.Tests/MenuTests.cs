using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MenuTests : GameTest
	{
		string Id { get { return MainManager.User.GenerateId; } }

		void ToStageSelect()
		{
			ToMenu();
			Find<PracticeSelectManager>().SceneStageSelect();
			WaitScene("StageSelect");
		}

		[Fact]
		public void FirstStartRegistersAndASecondStartLogsIn()
		{
			Until(() => SaveData.PublicId != "");
			// A new install gets the public id the server issued, starts with 5 coins and 10
			// lives, and logs a login event.
			Assert.Equal(OnServer(() => Server.Users[Id].publicId), SaveData.PublicId);
			Assert.Equal(5, SaveData.Coin);
			Assert.Equal(10, SaveData.Life);
			Assert.Contains("login", Firebase.Analytics.FirebaseAnalytics.Events);

			string id = Id;
			// Moving the server's last login back one day makes the next start count a second
			// login day.
			lock (Server.Gate) Server.Users[id].lastLogin = DateTime.Now.AddDays(-1);
			// The coin count set before Restart must survive it through the PlayerPrefs file, and
			// the server must still hold one user, so the second start logs in instead of
			// registering again.
			SaveData.Coin = 7;
			Restart();
			Until(() => SaveData.LoginDay == 2);
			Assert.Equal(id, Id);
			Assert.Equal(7, SaveData.Coin);
			Assert.Equal(1, OnServer(() => Server.Users.Count));
			Assert.True(Requested("/User/Login"));
		}

		[Fact]
		public void TitleGoesToTheMenuOrTheTutorialStage()
		{
			WaitScene("PracticeSelect");
			Assert.False(SaveData.Tutorial);

			// beforeBoot runs after the statics are reset and before the session boots, so the
			// Tutorial flag set there sends the title to the Game scene in stage mode with stage
			// number -1.
			Restart(() => { SaveData.Tutorial = true; SaveData.TutorialInvalid = false; });
			WaitScene("Game");
			Assert.True(StageManager.ModeStage);
			Assert.Equal(-1, StageManager.GetStageData().stageNo);
		}

		[Fact]
		public void ALifeStartsAStageAndRefillsOverTimeAndAcrossARestart()
		{
			ToStageSelect();
			Find<StageSelect>().Play();
			Assert.Equal(9, SaveData.Life);
			WaitScene("Game");

			// A 60-second step makes each frame advance a minute of game time, so the refill back
			// to 10 needs far fewer frames; the normal step is restored before going on.
			Engine.Step = 60f;
			Until(() => SaveData.Life == 10);
			Engine.Step = 0.02f;

			SaveData.Life = 7;
			Engine.Frame();
			// The logout time lies 2500 seconds back, in 100 ns ticks (2500 × 10,000,000); from 7
			// lives the next start adds 2, giving 9.
			Restart(() => PlayerPrefs.SetString("SaveData.LogoutTimeSave", (DateTime.Now.Ticks - 2500 * 10000000L).ToString()));
			Assert.Equal(9, SaveData.Life);
		}

		[Fact]
		public void OutOfLivesTheDialogSellsLivesForCoinsOrOneForAVideo()
		{
			ToStageSelect();
			SaveData.Life = 0;
			Find<StageSelect>().Play();
			HeaderManager header = Find<HeaderManager>();
			Assert.True(Field<GameObject>(header, "lifeRecoveryDialog").activeSelf);

			// The starting 5 coins pay for one purchase of BuyLifeNum lives, leaving 0; the second
			// BuyLife, with no coins, leaves lives unchanged and opens the coin shop.
			header.BuyLife();
			Assert.Equal(SaveData.BuyLifeNum, SaveData.Life);
			Assert.Equal(0, SaveData.Coin);
			header.OpenLifeRecoveryDialog();
			header.BuyLife();
			Assert.Equal(SaveData.BuyLifeNum, SaveData.Life);
			Assert.True(Field<GameObject>(header, "coinShopDialog").activeSelf);

			// The video offer waits until an ad is ready; watching it adds one life, shows a
			// rewarded ad and closes the dialog.
			Until(() => MainManager.Instance.VideoReadey());
			header.WatchVideo();
			Until(() => SaveData.Life == SaveData.BuyLifeNum + 1);
			Assert.Equal("rewarded", AppLovin.Shown.Last());
			Assert.False(Field<GameObject>(header, "lifeRecoveryDialog").activeSelf);
		}

		[Fact]
		public void HelpOpensOnceForEachTypeAndAlwaysFromSettings()
		{
			ToStageSelect();
			HelpManager help = MainManager.Instance.helpManager;
			GameObject dialog = Field<GameObject>(help, "helpDialog");
			// The help dialog is already open on arrival; Show for Ball8 returns true the first
			// time and runs its callback on Close, and a second Show for that type returns false.
			Assert.True(dialog.activeSelf);
			bool closed = false;
			Assert.True(help.Show(HelpManager.Type.Ball8, true, () => closed = true));
			help.Close();
			Assert.True(closed);
			Assert.False(help.Show(HelpManager.Type.Ball8, true, null));

			SceneChange.FadeInOut("Setting");
			WaitScene("Setting");
			// From settings the help opens even though Ball8's help was already seen, and Show's
			// dump includes the help text.
			Find<SettingManager>().ShowHelp();
			Assert.True(dialog.activeSelf);
			Assert.Contains("helpDialog/helpText: Pull back and release", Show());
		}

		[Fact]
		public void TheMenuShowsABanner()
		{
			ToMenu();
			Until(() => AppLovin.Shown.Contains("banner"));
		}

		[Fact]
		public void BackKeyGoesBackAScene()
		{
			ToStageSelect();
			// Escape on stage select goes back to the menu; there the same key, sent through the
			// session, opens the exit dialog after one frame.
			Input.PressKey(KeyCode.Escape);
			WaitScene("PracticeSelect");
			GameObject exit = Field<GameObject>(Find<PracticeSelectManager>(), "exitDialog");
			Session.Run("key Escape");
			Engine.Frame();
			Assert.True(exit.activeSelf);
		}

		[Fact]
		public void StageSelectShowsTheLatestStageAndListsUnfinishedOnes()
		{
			ToMenu();
			// With three entries in the star string the latest stage is 4; stages 2 and 3 are the
			// ones listed as not complete, and stage 1 shows its third star after SetStageData(1).
			StageManager.StageStar = "3_1_2";
			Find<PracticeSelectManager>().SceneStageSelect();
			WaitScene("StageSelect");
			StageSelect stageSelect = Find<StageSelect>();
			Assert.Contains("normalStage/stageNoText: Stage 4\n", Show());
			Assert.Contains("StageSelect/StageUnlockItem0/stageNo: Stage 8\n", Show());
			Assert.Equal(MyPoolManager.HaveType.Have, MyPoolManager.Instance.GetMyPoolItemSave(MyPoolManager.ItemType.Cue, 2));
			Assert.Same(Field<Sprite>(stageSelect, "starOffSprite"), Field<Image>(stageSelect, "star1").sprite);

			stageSelect.SetStageData(1);
			Assert.Same(Field<Sprite>(stageSelect, "starOnSprite"), Field<Image>(stageSelect, "star3").sprite);

			stageSelect.TapNotCompleteButton();
			string[] listed = Show().Split('\n').Where(l => l.Contains("stageSelectItemLatest(Clone)/stageNoText")).ToArray();
			Assert.Equal(new[] { "Stage 2", "Stage 3" }, listed.Select(l => l.Substring(l.IndexOf(": ") + 2)));
		}

		[Fact]
		public void DailyStagesLoadAndAFreePlayCostsNoLife()
		{
			ToStageSelect();
			Until(() => StageManager.DailyStageList.Count == 3);
			Find<StageSelect>().SetDaily(true);
			Assert.Contains("dailyStage/dailyPlayText: FREE\n", Show());
			DailyStageButton second = UnityEngine.Object.FindObjectsOfType<DailyStageButton>()[1];
			second.Tap();
			Assert.Equal(2, StageManager.DailyStageNo);
			Assert.Contains("dailyStage/dailyStageNoText: DailyStage 2\n", Show());
			Assert.Equal(Field<Color>(second, "onColor"), Field<Image>(second, "buttonImage").color);
			// The first daily play is free, so Life stays 10; after coming back, the button reads
			// PLAY and the next play takes a life.
			Find<StageSelect>().Play();
			Assert.Equal(10, SaveData.Life);
			Assert.Equal(1, StageManager.GetDailyPlayCount(1));
			Assert.Equal(2, StageManager.GetStageData().stageNo);
			WaitScene("Game");

			SceneChange.FadeInOut("StageSelect");
			WaitScene("StageSelect");
			Until(() => Show().Contains("dailyStage/dailyPlayText: PLAY\n"));
			Find<StageSelect>().Play();
			Assert.Equal(9, SaveData.Life);
		}

		[Fact]
		public void RankingsLoadAndARowOpensAProfile()
		{
			// The rival is seeded before boot with a saved play log and a daily score for the
			// current event, so both rankings and the profile have data.
			lock (Server.Gate) Server.Users["rival"] = new GameServer.UserRecord
			{
				generateId = "rival", publicId = "p-rival", name = "Rival", starNum = 12,
				save = new Dictionary<string, string> { { "playlog", "4_3_1_0_0_2&1_1" } },
				dailyScores = { { Server.DailyEventId, new Dictionary<int, int> { { 1, 3500 } } } },
			};
			ToMenu();
			SaveData.Name = "Me";
			Find<PracticeSelectManager>().SceneStageSelect();
			WaitScene("StageSelect");
			RankingManager ranking = Find<RankingManager>();

			ranking.ShowStarRanking(true);
			Until(() => RankingRow("Rival") != null);
			Assert.Equal("12", Field<Text>(RankingRow("Rival"), "scoreText").text);
			RankingRow("Rival").Tap();
			Until(() => Find<ProfileManager>() != null);
			ProfileManager profile = Find<ProfileManager>();
			// The rival ranks first, and the counts come from its saved play log; 4 wins in 5
			// games give the rate 0.800.
			Assert.Equal(new[] { "Rival", "1", "5", "4", "0.800", "2" },
				new[] { "nameText", "rankText", "playCount", "winCount", "winRate", "winStreakMax" }.Select(f => Field<Text>(profile, f).text));

			Until(() => StageManager.DailyEventId > 0);
			ranking.ShowDailyRanking(true);
			Until(() => RankingRow("Rival") != null && Field<Text>(RankingRow("Rival"), "scoreText").text == "3500");
			// Past every medal's points the top medal shows, and with no next medal no meter.
			Field<List<Sprite>>(RankingRow("Rival"), "medalSpriteList").AddRange(new[] { new Sprite(), new Sprite(), new Sprite() });
			RankingRow("Rival").Tap();
			Until(() => Field<Text>(profile, "scoreText").text == "3500");
			Assert.True(Field<Image>(profile, "medalImage").gameObject.activeSelf);
			Assert.False(Field<GameObject>(profile, "meterObject").activeSelf);
		}

		[Fact]
		public void RankingScrollMovesRowsPastTheEndToTheOtherEnd()
		{
			// Twenty players with falling star counts put Player1 first; only some rows exist at a
			// time, so Player12 has none at first.
			lock (Server.Gate)
				for (int i = 1; i <= 20; i++)
					Server.Users["p" + i] = new GameServer.UserRecord { generateId = "p" + i, publicId = "p" + i, name = "Player" + i, starNum = 100 - i };
			ToMenu();
			SaveData.Name = "Me";
			Find<PracticeSelectManager>().SceneStageSelect();
			WaitScene("StageSelect");
			Find<RankingManager>().ShowStarRanking(true);
			Until(() => RankingRow("Player1") != null);
			Assert.Null(RankingRow("Player12"));

			InfiniteScroll scroll = Field<InfiniteScroll>(Find<RankingManager>(), "starInfiniteScroll");
			RectTransform content = Field<RectTransform>(scroll, "content");
			// Scrolling the content 5.5 rows down and running a frame reuses the top rows:
			// Player5's row is gone and one shows rank 12; scrolling back brings the first rows
			// back.
			content.anchoredPosition = new Vector2(0f, scroll.itemScale * 5.5f);
			Engine.Frame();
			Assert.Null(RankingRow("Player5"));
			Assert.Equal("12", Field<Text>(RankingRow("Player12"), "rankText").text);

			content.anchoredPosition = Vector2.zero;
			Engine.Frame();
			Assert.NotNull(RankingRow("Player1"));
			Assert.Null(RankingRow("Player12"));
		}

		/// <summary>
		/// Null when no row shows that name, which the scroll test relies on.
		/// </summary>
		DailyRankingItem RankingRow(string name)
		{
			return UnityEngine.Object.FindObjectsOfType<DailyRankingItem>().FirstOrDefault(i => Field<Text>(i, "nameText").text == name);
		}

		[Fact]
		public void ANameIsRequiredBeforeRankingsAndIsSaved()
		{
			ToStageSelect();
			RankingManager ranking = Find<RankingManager>();
			ranking.ShowStarRanking(true);
			GameObject prompt = Field<GameObject>(ranking, "nameInputCanvas");
			Assert.True(prompt.activeSelf);

			// With an empty name the prompt stays open; after the session sets the input text,
			// SetName closes it, saves the name and sends it to the server.
			ranking.SetName();
			Assert.True(prompt.activeSelf);
			Session.Run("set RankingManager.inputField.text Bob");
			ranking.SetName();
			Assert.False(prompt.activeSelf);
			Assert.Equal("Bob", SaveData.Name);
			Until(() => OnServer(() => Server.Users[Id].name) == "Bob");
		}

		[Fact]
		public void AchievementsListAndAClaimGivesItsRewardOnce()
		{
			ToMenu();
			// Two login days make the first login achievement claimable and the notice shows 1; a
			// claim adds one coin (5 to 6), moves its saved id to 1 and adds a sixth item, and a
			// second claim pays nothing.
			SaveData.LoginDay = 2;
			Find<PracticeSelectManager>().ScenePlaylog();
			WaitScene("Playlog");
			Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<AchieveItem>().Length);
			Assert.Equal("1", Field<Text>(Find<AchieveManager>(), "noticeText").text);

			Func<AchieveItem> loginItem = () => UnityEngine.Object.FindObjectsOfType<AchieveItem>()
				.First(i => Field<AchieveManager.Achieve>(i, "achieve").achieveType == AchieveManager.AchieveType.LoginDay && Field<AchieveManager.Achieve>(i, "achieve").id == 0);
			loginItem().Get();
			Assert.Equal(6, SaveData.Coin);
			Assert.Equal(1, AchieveManager.GetAchieveSaveId(AchieveManager.AchieveType.LoginDay));
			Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<AchieveItem>().Length);

			loginItem().Get();
			Assert.Equal(6, SaveData.Coin);
		}

		[Fact]
		public void PlaylogShowsTheCountsAndRates()
		{
			ToMenu();
			// Four games, three wins of 10 turns each and one loss of 20 turns give a 0.750 rate,
			// 10.000 turns per win and 20.000 per loss, and the three wins in a row give a streak
			// of 3.
			PlaylogManager.SetPlayLogSaveAdd(PlaylogManager.GameMode.Ball8, PlaylogManager.Type.PlayCount, 4);
			for (int i = 0; i < 3; i++) PlaylogManager.SetPlayLogSaveAdd(PlaylogManager.GameMode.Ball8, PlaylogManager.Type.WinCount, 1, 10);
			PlaylogManager.SetPlayLogSaveAdd(PlaylogManager.GameMode.Ball8, PlaylogManager.Type.LoseCount, 1, 20);
			Find<PracticeSelectManager>().ScenePlaylog();
			WaitScene("Playlog");

			Dictionary<string, string> rows = PlaylogRows("playlogItemMode8");
			Assert.Equal(13, rows.Count);
			Assert.Equal(new[] { "4", "3", "0.750", "3", "10.000", "20.000" },
				new[] { "Games played", "Wins", "Win rate", "Longest win streak", "Turns per win", "Turns per loss" }.Select(k => rows[k]));
		}

		[Fact]
		public void SettingsToggleSoundNotificationsLanguageAndGaugeSide()
		{
			ToMenu();
			Find<PracticeSelectManager>().SceneSetting();
			WaitScene("Setting");
			SettingManager setting = Find<SettingManager>();

			// Sound starts on, so each toggle mutes its channel and the SE button shows its off
			// sprite.
			setting.ToggleBGM();
			setting.ToggleSound();
			Assert.True(SoundManager.Mute.Bgm && SoundManager.Mute.Se);
			Assert.Same(Field<Sprite>(setting, "spriteSeOff"), Field<Image>(setting, "buttonSe").sprite);

			setting.ToggleNotification();
			// Notifications are scheduled when the app pauses: turned off, nothing is scheduled;
			// turned back on, three are, under ids 2, 3 and 4.
			Engine.Pause(true);
			Assert.Empty(CF.LocalNotification.Scheduled);
			Engine.Pause(false);
			setting.ToggleNotification();
			Engine.Pause(true);
			Assert.Equal(new[] { 2, 3, 4 }, CF.LocalNotification.Scheduled.Keys);
			Engine.Pause(false);

			setting.ToggleModeJP();
			Assert.True(SaveData.Japanese);
			Assert.Equal("8ボール", Localization.GetText("t78"));

			bool left = SaveData.GaugePositionLeft;
			setting.ToggleGagePosition();
			Assert.NotEqual(left, SaveData.GaugePositionLeft);
		}

		[Fact]
		public void SaveSendsTheWholeStateAndAFlaggedRestoreBringsItBack()
		{
			ToMenu();
			// Save(true) sends each part of the state under its own key; the wait ends when
			// save_data begins with the coin count 42.
			SaveData.Coin = 42;
			StageManager.StageStar = "3_2";
			AchieveManager.SetAchieveSaveId(AchieveManager.AchieveType.Ball8, 1);
			MainManager.Instance.Save(true);
			string saved = null;
			Until(() => OnServer(() => Server.Users[Id].save.TryGetValue("save_data", out saved)) && saved.StartsWith("42_"));
			Dictionary<string, string> save = OnServer(() => new Dictionary<string, string>(Server.Users[Id].save));
			Assert.Equal("3_2", save["stage_star"]);
			Assert.Equal("0_0_0_1_0", save["achieve"]);
			Assert.Equal(MyPoolManager.GetMyPoolItemSaveAll(), save["my_pool_item"]);
			Assert.Equal(PlaylogManager.GetGetPlayLogSaveStringAll(), save["playlog"]);

			// With the server's restore flag set, the next save brings the server's copy back:
			// coins, stage stars and the achievement return, the app passes through the title
			// scene, and the flag is cleared.
			lock (Server.Gate) Server.Users[Id].restore = true;
			SaveData.Coin = 1;
			StageManager.StageStar = "";
			AchieveManager.SetAchieveSaveId(AchieveManager.AchieveType.Ball8, 0);
			MainManager.Instance.Save(true);
			Until(() => SaveData.Coin == 42);
			Assert.Equal("3_2", StageManager.StageStar);
			Assert.Equal(1, AchieveManager.GetAchieveSaveId(AchieveManager.AchieveType.Ball8));
			WaitScene("Title");
			Assert.False(OnServer(() => Server.Users[Id].restore));
			WaitScene("PracticeSelect");
		}

		[Fact]
		public void CoinShopListsProductsAndRefusesAnUnpaidPurchase()
		{
			ToMenu();
			Until(() => MainManager.HasProductJson());
			Find<HeaderManager>().OpenCoinShopDialog();
			Assert.Contains("HeaderManager/coinShopDialog/coin10/itemNum: x10\n", Show());
			Assert.Contains("HeaderManager/coinShopDialog/coin130/itemValue: $9.99\n", Show());
			Func<CoinShopItem> coin10 = () => UnityEngine.Object.FindObjectsOfType<CoinShopItem>().First(i => i.name == "coin10");

			coin10().BuyCoin();
			Engine.Frames(5);
			Assert.Equal(5, SaveData.Coin);
			Assert.False(Requested("/Purchase/Purchase"));

			UnityPurchasing.Paying = true;
			coin10().BuyCoin();
			Until(() => SaveData.Coin == 15);
			Assert.Equal(1, SaveData.PurchaseNum);
		}

		[Fact]
		public void RateDialogOpensAfterTheConfiguredCountAndFeedbackIsSent()
		{
			ToMenu();
			Assert.Equal("Rate us", RateDialog.titleStringUS);
			Find<PracticeSelectManager>().ScenePractice();
			// The Game scene comes back twice with RateCheck false; on the third visit
			// RateCheck(0) is true and opens the first dialog.
			for (int i = 1; i < 3; i++)
			{
				WaitScene("Game");
				Assert.False(Find<SecondRateDialog>().RateCheck(0));
				ServerController.serverController.masterServerGUI.Training();
				Engine.Frame();
			}
			WaitScene("Game");
			SecondRateDialog dialog = Find<SecondRateDialog>();
			Assert.True(dialog.RateCheck(0));
			Assert.True(Field<GameObject>(dialog, "dialog1").activeSelf);

			// The negative answer leads to the feedback prompt, whose text is sent as the comment
			// of /FeedBack/Send.
			dialog.Dialognegative1();
			Session.Run("set SecondRateDialog.inputField.text Too hard");
			dialog.DialogPositive2();
			Until(() => Requested("/FeedBack/Send"));
			Assert.Equal("Too hard", OnServer(() => Server.Requests.Last(r => r.Key == "/FeedBack/Send").Value["comment"]));
		}

		[Fact]
		public void UpdatePromptShowsWhenTheServersVersionIsNewer()
		{
			// With the server's version equal to the app's, no prompt shows; an appVer of 1.1.0,
			// newer than the stub's default 1.0.0, makes the next start show it.
			Until(() => Requested("/General/GetSetting"));
			Engine.Frames(2);
			Assert.False(MarketInduction.ShowFlg);

			Server.Settings["appVer"] = "1.1.0";
			Restart();
			Until(() => MarketInduction.ShowFlg);
			Assert.Contains("MarketInduction/dialogObject/titleSubText: A new version is out\n", Show());
		}
	}
}
