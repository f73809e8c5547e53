using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class EngineScriptsTests : GameTest
	{
		[Fact]
		public void FadeInOutReachesTheNewSceneAndDestroysItsFade()
		{
			SceneChange.FadeInOut("Contact");
			SceneChangeEffect.FadeInOut fade = Object.FindObjectOfType<SceneChangeEffect.FadeInOut>();
			Assert.NotNull(fade);

			// The fade object outlives the load: it is still there once the new scene is active
			// and goes only after SceneLoader stops being active, so these waits must run in this
			// order.
			Assert.True(Engine.FramesUntil(() => SceneManager.GetActiveScene().name == "Contact"));
			Assert.True(fade != null);
			Assert.True(Engine.FramesUntil(() => !SceneLoader.IsActive));
			Assert.True(fade == null);
		}

		[Fact]
		public void StageDataParsesAGoodStageAndRejectsABadOne()
		{
			StageData good = new StageData("3_5_900_300_600_12_0&10&20_21&1&2~x~22&3&4");
			Assert.True(good.success);
			Assert.Equal(new[] { 1, 2 }, good.ngList);
			Assert.Equal(new[] { 21, 22 }, good.ballList.Select(b => b.type));

			// This string differs from the good one in its second and sixth fields and lacks the
			// part after the tilde, and the next has only three fields; both must fail.
			Assert.False(new StageData("3_0_900_300_600_0_0&10&20_21&1&2").success);
			Assert.False(new StageData("3_5_900").success);
		}

		[Fact]
		public void LocalizationGivesTheCurrentLanguageAndSwitches()
		{
			// The label's key is set through Build's callback; after each Initialize the label's
			// shown text, not only GetText, must follow the language.
			LocalizationUGUI label = (LocalizationUGUI)Engine.Build(new[] { typeof(LocalizationUGUI) }, roots => ((LocalizationUGUI)roots[0]).key = "t78")[0];
			Localization.Initialize("English");
			Assert.Equal("8-Ball", label.text.text);

			Localization.Initialize("Japanese");
			Assert.Equal("8ボール", Localization.GetText("t78"));
			Assert.Equal("8ボール", label.text.text);
		}

		[Fact]
		public void SoundManagerPlaysASoundAndRemembersMute()
		{
			SoundManager.PlaySe("shot");
			Assert.True(SoundManager.SeSources.Single(s => s.name == "shot").isPlaying);
			Assert.False(SoundManager.SeSources.Single(s => s.name == "result").isPlaying);

			SoundManager.Mute.Se = true;
			// Restart keeps the PlayerPrefs file, so the mute flag must come back from it, and
			// Initialize then applies it to every SE source.
			Restart();
			Assert.True(SoundManager.Mute.Se);
			SoundManager.Initialize();
			Assert.All(SoundManager.SeSources, s => Assert.True(s.mute));

			// A manager placed in a scene gets its serialized SE array from the engine's loader as an empty array.
			Object.Destroy(Find<SoundManager>().gameObject);
			Engine.Frame();
			// Emptying the field by reflection reproduces that case; PlaySe must still find and
			// play the shot source.
			Engine.Build(new[] { typeof(SoundManager) },
				roots => typeof(SoundManager).GetField("_seSources", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(roots[0], new AudioSource[0]));
			SoundManager.PlaySe("shot");
			Assert.True(SoundManager.SeSources.Single(s => s.name == "shot").isPlaying);
		}

		[Fact]
		public void MyPoolManagerMarksTheItemInUseAndRestoresItsSave()
		{
			Engine.Frame();
			MyPoolManager pool = MyPoolManager.Instance;
			Assert.Equal(1, pool.GetUseMyPoolItemNo(MyPoolManager.ItemType.Cue));

			pool.AddMyPoolItem(MyPoolManager.ItemType.Cue, 3, true);
			Assert.Equal(3, pool.GetUseMyPoolItemNo(MyPoolManager.ItemType.Cue));
			Assert.Equal(MyPoolManager.HaveType.Have, pool.GetMyPoolItemSave(MyPoolManager.ItemType.Cue, 1));
			string save = MyPoolManager.GetMyPoolItemSaveAll();

			pool.AddMyPoolItem(MyPoolManager.ItemType.Cue, 2, true);
			Assert.Equal(2, pool.GetUseMyPoolItemNo(MyPoolManager.ItemType.Cue));
			// Restoring the string taken before cue 2 was added makes cue 3 the cue in use again
			// and drops ownership of cue 2.
			MyPoolManager.RestoreMyPoolItemSaveAll(save);
			Assert.Equal(3, pool.GetUseMyPoolItemNo(MyPoolManager.ItemType.Cue));
			Assert.Equal(MyPoolManager.HaveType.NotHave, pool.GetMyPoolItemSave(MyPoolManager.ItemType.Cue, 2));
		}
	}
}
