/*
 * End-to-end tests that drive the game through its scenes and check scores, moves, fouls, results,
 * saved progress, play-log counters and server requests. Each shot is scripted: Shot issues a shot
 * command, then Rest feeds the given hit and pocket events to the session, reports rest, and waits
 * until the shot has settled. ToTable goes from the menu to a practice table with the mode and CPU
 * settings chosen, after seeding the random generator so player 1 breaks. Assertions follow every
 * shot, so the order of shots and events within a test matters.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class TableTests : GameTest
	{
		/// <summary>
		/// Cue and Rules look the component up again on every access, so they follow the new scene
		/// after PlayAgain or a restart.
		/// </summary>
		CueController Cue { get { return Find<CueController>(); } }
		GameManager Rules { get { return Find<GameManager>(); } }
		bool MyTurn { get { return ServerController.serverController.isMyQueue; } }

		/// <summary>The player's shot; the physics delivers the events, then the balls come to rest.</summary>
		void Shot(params string[] events)
		{
			Session.Run("shot 100");
			Rest(events);
		}

		/// <summary>A break that strikes Ball_1 first and drives four object balls to a cushion, with the given events.</summary>
		void LegalBreak(params string[] events)
		{
			Shot(new[] { "hit Ball_0 Ball_1", "hit Ball_2 wall", "hit Ball_4 wall", "hit Ball_5 wall", "hit Ball_9 wall" }.Concat(events).ToArray());
		}

		void Rest(params string[] events)
		{
			// The cue must be hidden, so Rest only runs while a shot is in motion; the CPU test
			// calls it directly once the CPU has struck.
			Assert.False(Cue.cueDisp);
			foreach (string e in events) Session.Run(e);
			Session.Run("rest");
			// The shot is over when the cue shows again, or when the game has ended and the cue is hidden.
			Until(() => Cue.cueDisp || Field<bool>(Cue, "resultHide"));
		}

		/// <summary>Draws who breaks so that player 1 does.</summary>
		static void Player1Breaks()
		{
			// Tries seeds 1, 2, … until the first Range(0, 2) draw gives 0, then reseeds with that
			// seed so the game's next draw repeats the 0; if seed 1 gives 1 and seed 2 gives 0,
			// the state is left at seed 2.
			int seed = 0;
			do { Random.InitState(++seed); } while (Random.Range(0, 2) != 0);
			Random.InitState(seed);
		}

		void ToTable(bool mode8Ball, bool cpu)
		{
			ToMenu();
			SaveData.Mode8Ball = mode8Ball;
			SaveData.CPU = cpu;
			Player1Breaks();
			Find<PracticeSelectManager>().ScenePractice();
			WaitScene("Game");
			// Confirms the seeding produced a player 1 break before any shot is taken.
			Assert.True(MyTurn);
		}

		/// <summary>
		/// Reads the text of a Text component held in a private field of the given component.
		/// </summary>
		static string Label(Component owner, string field) { return Field<Text>(owner, field).text; }

		[Fact]
		public void AStageScoresCostsMovesAndOnClearSavesUnlocksAndLogs()
		{
			ToMenu();
			StageManager.StageStar = "3_3";
			SaveData.Coin = 20;
			Find<PracticeSelectManager>().SceneStageSelect();
			WaitScene("StageSelect");
			Find<StageSelect>().Play();
			WaitScene("Game");
			MainManager.Instance.helpManager.Close();
			Assert.Equal("Stage 3", Label(Cue, "dStageNo"));

			Shot("hit Ball_0 StageBall_0", "pocket StageBall_0 Hole1");
			Assert.Equal(450, Cue.score);
			Assert.Equal(3, Cue.moveNumCurrent);

			// Potting the cue ball with a stage ball counts two fouls and drops the score to 0.
			Shot("pocket StageBall_2 Hole2", "pocket Ball_0 Hole3");
			Assert.Equal(0, Cue.score);
			Assert.Equal(2, PlaylogManager.GetPlayLogSave(PlaylogManager.GameMode.Stage, PlaylogManager.Type.FoulCount));

			// These two shots use up the remaining moves, which brings up the continue screen.
			Shot();
			Shot();
			GameObject continueCanvas = Field<GameObject>(Cue, "continueCanvas");
			Assert.True(continueCanvas.activeSelf);
			// The continue takes 10 of the 20 coins and grants one more move.
			Cue.BuyContinue();
			Assert.Equal(10, SaveData.Coin);
			Assert.Equal(1, Cue.moveNumCurrent);
			Assert.False(continueCanvas.activeSelf);

			// Clearing the last stage ball ends the stage: the star string gains a third part,
			// life, an unlocked cue and a win are saved, and the play and star requests reach the
			// server.
			Shot("pocket StageBall_1 Hole4");
			Until(() => Find<StageResult>() != null);
			Assert.Equal("300", Label(Find<StageResult>(), "score"));
			Assert.Equal("3_3_1", StageManager.StageStar);
			Assert.Equal(10, SaveData.Life);
			Assert.Equal(MyPoolManager.HaveType.Have, MyPoolManager.Instance.GetMyPoolItemSave(MyPoolManager.ItemType.Cue, 2));
			Assert.Equal(1, PlaylogManager.GetPlayLogSave(PlaylogManager.GameMode.Stage, PlaylogManager.Type.WinCount));
			Until(() => Requested("/history/InsertHstPlay") && Requested("/Star/SetStar"));
			Assert.True(OnServer(() => Server.Requests.Any(r => r.Key == "/history/InsertHstItem" && r.Value["item_type"] == "1000")));
		}

		[Fact]
		public void ADailyClearKeepsTheBestScoreAndSendsItAndARedBallAddsAMove()
		{
			ToMenu();
			Find<PracticeSelectManager>().SceneStageSelect();
			WaitScene("StageSelect");
			Until(() => StageManager.DailyStageList.Count == 3);
			Find<StageSelect>().SetDaily(true);
			// Picks the third daily button, which opens stage 3.
			UnityEngine.Object.FindObjectsOfType<DailyStageButton>()[2].Tap();
			Find<StageSelect>().Play();
			WaitScene("Game");
			Assert.Equal("Stage 3", Label(Cue, "dStageNo"));

			Shot("hit Ball_0 StageBall_0", "pocket StageBall_0 Hole1", "pocket StageBall_3 Hole2");
			// After two stage balls are potted on one shot, four moves remain.
			Assert.Equal(4, Cue.moveNumCurrent);
			Shot("hit Ball_0 StageBall_1", "pocket StageBall_1 Hole1", "pocket StageBall_2 Hole3");
			Until(() => Find<StageResult>() != null);
			int best = Cue.score;
			Assert.Equal(best, StageManager.GetDailyScore());
			Until(() => Requested("/DailyStage/SetDailyStageScore"));

			// Feeding a lower score back in leaves the stored best unchanged, and a second score
			// request follows whose score is still the best.
			StageManager.JsonSetDailyStageScore(best - 100);
			Assert.Equal(best, StageManager.GetDailyScore());
			Assert.Equal(1, PlaylogManager.GetPlayLogSave(PlaylogManager.GameMode.Daily, PlaylogManager.Type.FirstClearCount));
			Until(() => OnServer(() => Server.Requests.Count(r => r.Key == "/DailyStage/SetDailyStageScore")) == 2);
			Assert.Equal(best.ToString(), OnServer(() => Server.Requests.Last(r => r.Key == "/DailyStage/SetDailyStageScore").Value["score"]));
			Assert.Equal(best, OnServer(() => Server.Users[MainManager.User.GenerateId].dailyScores[Server.DailyEventId][3]));
			// A daily clear leaves the regular stage stars untouched.
			Assert.Equal("", StageManager.StageStar);
		}

		[Fact]
		public void ElevationAndSpinTurnTheCueAndResetAfterTheShot()
		{
			ToTable(true, true);
			CueForce elevation = Cue.cueVerticalControll;
			elevation.OnSliderMove(30f);
			// A slider value of 30 tilts the elevation transform by 30 degrees, to three decimals.
			Assert.Equal(30f, Cue.verticalControl.localEulerAngles.x, 3);
			Cue.cueBallPivot.SetPivot(0f, 5f);
			Assert.Equal(new Vector2(0f, 1f), Cue.rotationDisplacement);
			Assert.True(Cue.cueRotation.localPosition.y > 0f);
			Vector3 apart = GameObject.Find("Ball_15").transform.position;

			Shot("hit Ball_0 Ball_1", "hit Ball_2 wall");
			// Ball_15 takes part in no event of the shot, so it stays where it was.
			Assert.Equal(apart, GameObject.Find("Ball_15").transform.position);
			// After the shot the elevation slider is back at its minimum and the spin pivot is
			// recentred.
			Assert.Equal(elevation.slider.minValue, elevation.slider.Value);
			Assert.Equal(Vector3.zero, Cue.cueBallPivot.transform.localPosition);
		}

		[Fact]
		public void TheCameraButtonSwitchesTheCamera()
		{
			ToTable(true, true);
			Button button = Find<Button>();
			// Each tap flips between the 3D and the flat camera and stores the choice as 1 or 0
			// under "Current Camera".
			button.Tap();
			Assert.True(Cue.is3D);
			Assert.Equal(1, PlayerPrefs.GetInt("Current Camera"));
			button.Tap();
			Assert.False(Cue.is3D);
			Assert.Equal(0, PlayerPrefs.GetInt("Current Camera"));
		}

		[Fact]
		public void TheTutorialStageEndsTheTutorial()
		{
			// With the tutorial flag set and not marked invalid, the restart goes straight into
			// the game scene.
			Restart(() => { SaveData.Tutorial = true; SaveData.TutorialInvalid = false; });
			WaitScene("Game");
			MainManager.Instance.helpManager.Close();
			Shot("hit Ball_0 StageBall_0", "pocket StageBall_0 Hole1");
			Assert.False(SaveData.Tutorial);
			WaitScene("PracticeSelect");
		}

		[Fact]
		public void EightBallAssignsGroupsGivesBallInHandAndTheCpuShoots()
		{
			ToTable(true, true);
			// The positions sent to the other player keep three numbers a ball on a device whose decimals take a comma.
			CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			comma.NumberFormat.NumberDecimalSeparator = ",";
			// Under a culture whose decimal point is a comma, each parenthesised ball entry must
			// still split on commas into exactly three parts.
			CultureInfo.CurrentCulture = comma;
			MatchCollection balls = Regex.Matches(Cue.GetAllBallsPositions(), @"\(([^)]*)\)");
			// The culture is restored before any assertion, so a failing check cannot leave the
			// comma culture in place for later tests.
			CultureInfo.CurrentCulture = culture;
			Assert.Equal(16, balls.Count);
			Assert.All(balls, b => Assert.Equal(3, b.Groups[1].Value.Split(',').Length));
			LegalBreak("pocket Ball_3 Hole1");
			// Potting Ball_3 on a legal break closes the table with group 1 assigned and keeps the
			// turn.
			Assert.False(Rules.tableIsOpened);
			Assert.Equal(1, Rules.ballType);
			Assert.True(MyTurn);

			Shot("hit Ball_0 Ball_1", "pocket Ball_0 Hole2");
			Assert.False(MyTurn);
			Assert.Equal("You potted the cue ball\nCPU has ball in hand", Label(Rules, "gameInfoErrorLabel"));
			// The potted cue ball is already back in play when the turn passes.
			Assert.False(Cue.ballController.ballIsOut);

			// Waits for the CPU to strike, which hides the cue and sets the cue ball moving; Rest
			// then feeds the CPU's own scratch.
			Until(() => !Cue.cueDisp);
			Assert.NotEqual(Vector3.zero, Cue.ballController.GetComponent<Rigidbody>().velocity);
			Rest("pocket Ball_0 Hole3");
			Assert.True(MyTurn);
			Assert.Equal("CPU  potted the cue ball\nYou have ball in hand", Label(Rules, "gameInfoErrorLabel"));
			// Ball in hand leaves the cue state machine idle so the cue ball can be placed.
			Assert.False(Cue.cueFSMController.inMove);

			Shot("hit Ball_0 Ball_1", "pocket Ball_1 Hole1");
			GameManager.GoHomePoolMaster();
			WaitScene("PracticeSelect");
			Find<PracticeSelectManager>().ScenePlaylog();
			WaitScene("Playlog");
			Dictionary<string, string> rows = PlaylogRows("playlogItemMode8");
			// The 8-ball play-log rows are compared as text with three decimals.
			Assert.Equal(new[] { "1.000", "0.500", "0.333" }, new[] { "Balls pocketed per break", "Balls pocketed per shot", "Foul rate" }.Select(k => rows[k]));
		}

		[Fact]
		public void EightBallTheEightLosesTooEarlyAndWinsLastOrOnALegalBreak()
		{
			ToTable(true, true);
			LegalBreak("pocket Ball_3 Hole1");
			// Potting the 8 while group balls remain loses the game.
			Shot("hit Ball_0 Ball_8", "pocket Ball_8 Hole1");
			Until(() => Find<FreeResult>() != null);
			Assert.Equal("YOU LOSE", Label(Find<FreeResult>(), "resultText"));
			Assert.Equal(1, PlaylogManager.GetPlayLogSave(PlaylogManager.GameMode.Ball8, PlaylogManager.Type.LoseCount));

			// Reseeding before PlayAgain makes player 1 break again in the fresh game.
			Player1Breaks();
			Find<FreeResult>().PlayAgain();
			WaitScene("Game");
			// The break pots Ball_1 to Ball_7 into holes i % 6 + 1, so Ball_6 goes to Hole1 and
			// Ball_7 to Hole2, leaving only the 8 in the group.
			Shot(new[] { "hit Ball_0 Ball_1", "hit Ball_9 wall", "hit Ball_10 wall", "hit Ball_11 wall", "hit Ball_12 wall" }
				.Concat(Enumerable.Range(1, 7).Select(i => "pocket Ball_" + i + " Hole" + (i % 6 + 1))).ToArray());
			Assert.True(Rules.remainedBlackBall);
			Shot("hit Ball_0 Ball_8", "pocket Ball_8 Hole2");
			Until(() => Find<FreeResult>() != null);
			Assert.Equal("YOU WIN", Label(Find<FreeResult>(), "resultText"));
			Assert.Equal(1, PlaylogManager.GetPlayLogSave(PlaylogManager.GameMode.Ball8, PlaylogManager.Type.WinCount));
			Assert.Equal(1, PlaylogManager.GetPlayLogSave(PlaylogManager.GameMode.Ball8, PlaylogManager.Type.BreakRunOut));
			Until(() => Requested("/history/InsertHstPlay"));

			Player1Breaks();
			Find<FreeResult>().PlayAgain();
			WaitScene("Game");
			// Potting the 8 on a legal break wins outright and counts as a break ace.
			LegalBreak("pocket Ball_8 Hole3");
			Until(() => Find<FreeResult>() != null);
			Assert.Equal("YOU WIN", Label(Find<FreeResult>(), "resultText"));
			Assert.Equal(1, PlaylogManager.GetPlayLogSave(PlaylogManager.GameMode.Ball8, PlaylogManager.Type.BreakAce));
		}

		[Fact]
		public void NineBallOnOneDeviceTheLowestFirstBallInHandAfterAFoulAndTheNineWins()
		{
			ToTable(false, false);
			// Nine-ball starts with Ball_1, the lowest ball, as the target.
			Assert.Equal(1, Cue.nowBallId);
			// Hitting Ball_2 first is a foul, and without a CPU the turn passes to player 2 on the
			// same device.
			Shot("hit Ball_0 Ball_2", "hit Ball_2 wall");
			Assert.False(MyTurn);
			Assert.Equal("You hit the wrong ball first\nPlayer 2 has ball in hand", Label(Rules, "gameInfoErrorLabel"));
			Assert.False(Cue.cueFSMController.inMove);

			// Player 2's legal shot pots nothing, so the turn returns to player 1.
			Shot("hit Ball_0 Ball_1", "hit Ball_1 wall");
			Assert.True(MyTurn);

			// A legal first hit on Ball_1 that pots the 9 wins for player 1.
			Shot("hit Ball_0 Ball_1", "pocket Ball_9 Hole1");
			Until(() => Find<FreeResult>() != null);
			Assert.Equal("PLAYER 1 WIN", Label(Find<FreeResult>(), "resultText"));
			Assert.Equal(1, PlaylogManager.GetPlayLogSave(PlaylogManager.GameMode.Ball9, PlaylogManager.Type.WinCount));
		}
	}
}
