/*
 * Builds each loaded scene's root components and joins what their serialized fields would hold in
 * an editor-made scene. Session hooks Build to the engine's sceneLoaded event, and Build hands the
 * matching entry's types and link callback to Engine.Build. Link callbacks reach private fields by
 * name through Get, Set and TransformOf, nest objects with Into, hide dialogs with Hide and make
 * hidden child lists with Children. For Game, Table lays out cameras, pockets, cushions and balls.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using JALNEDOR.Ad;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
	/// <summary>
	/// The scene table: the build list and each scene's root components, built as the engine loads a
	/// scene. A scene with no entry loads empty.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// Session passes this list to Engine.Boot; a name here with no key in table, such as
		/// Customize or Contact, gets no roots.
		/// </summary>
		public static readonly string[] BuildList = { "Boot", "Title", "PracticeSelect", "StageSelect", "Playlog", "Setting", "Game", "GameSetting", "Customize", "Contact" };

		/// <summary>
		/// Boot and Setting leave link null, and Playlog's link only nests two notice parts.
		/// </summary>
		sealed class Entry
		{
			/// <summary>
			/// Component types for Engine.Build; link finds the built components in its list by
			/// type through Find.
			/// </summary>
			public Type[] roots;
			/// <summary>Joins what a field's type can't say, and sets what the scene keeps hidden at first.</summary>
			public Action<List<Component>> link;
		}

		static readonly Dictionary<string, Entry> table = new Dictionary<string, Entry>
		{
			{ "Boot", new Entry { roots = new Type[0] } },
			{ "Title", new Entry {
				roots = new[] { typeof(MainManager), typeof(MenuControllerGenerator), typeof(ServerController), typeof(MyPoolManager), typeof(GeneralController), typeof(MarketInduction), typeof(TitleManager) },
				link = roots =>
				{
					// The three parts are moved into dialogObject first, so deactivating
					// dialogObject hides them with it.
					Hide(Find<MarketInduction>(roots), "dialogObject", "titleText", "titleSubText", "closeButton");
					Hide(Get(Find<MainManager>(roots), "helpManager"), "helpDialog", "helpText", "skipButton");
					// Walks MainManager.adVideo, then its adLancher, by field name; a renamed
					// field makes Field return null and the call throws.
					Set(Get(Get(Find<MainManager>(roots), "adVideo"), "adLancher"), "adType", AdLauncher.AdType.Rewarded);
				} } },
			{ "PracticeSelect", new Entry {
				roots = new[] { typeof(MyPoolManager), typeof(PracticeSelectManager), typeof(HeaderManager), typeof(AdBanner) },
				link = roots =>
				{
					Hide(Find<PracticeSelectManager>(roots), "exitDialog");
					Into(Find<PracticeSelectManager>(roots), "noticeIcon", "noticeText");
					Header(Find<HeaderManager>(roots));
				} } },
			{ "StageSelect", new Entry {
				roots = new[] { typeof(MyPoolManager), typeof(StageSelect), typeof(HeaderManager), typeof(RankingManager), typeof(ProfileManager) },
				link = roots =>
				{
					StageSelect stageSelect = Find<StageSelect>(roots);
					// Into only reparents, so these parts stay visible unless a later Hide covers
					// their parent.
					Into(stageSelect, "normalStage", "stageNoText", "star1", "star2", "star3");
					Into(stageSelect, "dailyStage", "dailyStageNoText", "dailyScoreText", "dailyPlayText", "dailyLifeParent", "dailyStageButton");
					Hide(stageSelect, "notComplete", "stageSelectItemLatest");
					StageSelectItem latest = (StageSelectItem)Get(stageSelect, "stageSelectItemLatest");
					List<StageSelectItem> items = new List<StageSelectItem>();
					for (int i = 0; i < 3; i++) items.Add(Object.Instantiate(latest, latest.transform.parent));
					Set(stageSelect, "stageSelectItemList", items);
					// Three hidden children named StageUnlockItem0 to StageUnlockItem2 under
					// stageSelect.
					Set(stageSelect, "stageUnlockItemList", Children<StageUnlockItem>(stageSelect, "StageUnlockItem", 3, roots));
					Header(Find<HeaderManager>(roots));
					RankingManager ranking = Find<RankingManager>(roots);
					Into(ranking, "dailyRankingObject", "dailyMyRankingItem", "dailyInfiniteScroll");
					Into(ranking, "starRankingObject", "starMyRankingItem", "starInfiniteScroll");
					Hide(ranking, "rankingCanvas", "dailyRankingObject", "starRankingObject");
					Hide(ranking, "nameInputCanvas", "inputField");
					Scroll(ranking, "dailyInfiniteScroll", ranking.OnUpdateDailyItem, roots);
					Scroll(ranking, "starInfiniteScroll", ranking.OnUpdateStarItem, roots);
					Find<ProfileManager>(roots).gameObject.SetActive(false);
				} } },
			{ "Game", new Entry {
				roots = new[] { typeof(GameManager), typeof(MyPoolManager), typeof(CueController), typeof(CueFSMController), typeof(Menu), typeof(TargetsAI),
					typeof(StageResult), typeof(FreeResult), typeof(SecondRateDialog), typeof(RateDialog), typeof(AdLoading), typeof(Button) },
				link = roots =>
				{
					// Table runs first and builds the pockets, cushions and balls; the dialog
					// wiring below does not depend on its order.
					Table(roots);
					StageResult result = Find<StageResult>(roots);
					Into(result, "headerParent", "headerManager");
					TransformOf(result, "headerParent").SetParent(null, false);
					Hide(result, "headerParent");
					Header((HeaderManager)Get(result, "headerManager"));
					result.gameObject.SetActive(false);
					Find<FreeResult>(roots).gameObject.SetActive(false);
					// Button.Tap sends this message name to its cue, so a tap calls SetCamera with
					// the button as argument.
					Set(Find<Button>(roots), "message", "SetCamera");
					SecondRateDialog second = Find<SecondRateDialog>(roots);
					RateDialog rate = Find<RateDialog>(roots);
					Set(second, "rateDialog", rate.gameObject);
					// Both dialogs point at RateDialog's own GameObject, which is then hidden
					// until shown.
					Set(rate, "rateDialog", rate.gameObject);
					rate.gameObject.SetActive(false);
					// Hide with no parts only deactivates the named object.
					Hide(second, "dialog1");
					Hide(second, "dialog2", "inputField");
					Hide(second, "dialog3");
					AdLoading adLoading = Find<AdLoading>(roots);
					Hide(adLoading, "adloadingObject");
					Set(Get(adLoading, "adLancherResultIntersitital"), "adType", AdLauncher.AdType.Interstitial);
				} } },
			{ "Playlog", new Entry {
				roots = new[] { typeof(MyPoolManager), typeof(PlaylogManager), typeof(AchieveManager), typeof(EscapeManager) },
				link = roots => Into(Find<AchieveManager>(roots), "noticeIcon", "noticeText") } },
			{ "Setting", new Entry { roots = new[] { typeof(SettingManager), typeof(EscapeManager) } } },
		};

		public static void Build(string name)
		{
			Entry entry;
			// TryGetValue leaves unknown names with nothing built.
			if (table.TryGetValue(name, out entry)) Engine.Build(entry.roots, entry.link);
		}

		/// <summary>
		/// The table as the editor laid it out: a ball prefab, the balls made from it by
		/// CueController.CreateAndSortBalls on a rack of positions, the canvas a touch meets, six numbered
		/// pockets, the cushions, the camera above, and the lists the inspector fills.
		/// </summary>
		static void Table(List<Component> roots)
		{
			CueController cue = Find<CueController>(roots);
			cue.gameObject.AddComponent<AudioSource>();
			cue.collisionSphere.gameObject.AddComponent<Renderer>();
			foreach (string camera in new[] { "camera3D", "camera2D" })
			{
				Transform t = TransformOf(cue, camera);
				// Both cameras sit 30 units above the origin, pitched 90 degrees to look straight
				// down.
				t.position = new Vector3(0f, 30f, 0f);
				t.rotation = Quaternion.Euler(90f, 0f, 0f);
			}

			GameObject canvas = new GameObject("Canvas");
			canvas.layer = LayerMask.NameToLayer("Canvas");
			// The canvas carries a BoxCollider on the Canvas layer, which is handed to
			// Physics.SetHostPlane.
			Physics.SetHostPlane(canvas.AddComponent<BoxCollider>());
			Target[] pockets = new Target[6];
			for (int i = 0; i < 6; i++)
			{
				GameObject hole = new GameObject("Hole" + (i + 1));
				// i%3 picks x and i<3 picks the side: Hole1 is at (-20,0,10), Hole3 at (20,0,10),
				// Hole4 at (-20,0,-10) and Hole6 at (20,0,-10). BallController parses the digit
				// after "Hole", so Hole4 reports pocket 4.
				hole.transform.position = new Vector3(-20f + 20f * (i % 3), 0f, i < 3 ? 10f : -10f);
				SphereCollider trigger = hole.AddComponent<SphereCollider>();
				// A trigger, as BallController's OnTriggerEnter expects a pocket collider whose
				// name starts with Hole.
				trigger.isTrigger = true;
				pockets[i] = hole.AddComponent<Target>();
				pockets[i].targetCollider = trigger;
			}
			Find<TargetsAI>(roots).targets = pockets;
			for (int i = 0; i < 4; i++)
			{
				GameObject cushion = new GameObject("Cushion" + (i + 1));
				// The Wall layer is what BallController checks to report a cushion; Session's hit
				// wall command uses Cushion1. The cushions get no position.
				cushion.layer = LayerMask.NameToLayer("Wall");
				cushion.AddComponent<BoxCollider>();
			}

			Texture2D[] textures = new Texture2D[16];
			// Sixteen textures named ball0 to ball15.
			for (int i = 0; i < 16; i++) textures[i] = new Texture2D { name = "ball" + i };
			cue.ballTextures = textures;
			// Rows of the triangle; the 8 sits in the middle of the third row, and the 9-ball diamond
			// takes balls 1 to 6, 9 and 13 with the 8's place.
			Set(cue, "deltaPositions", new[] { new Vector2(0, 0), new Vector2(0, 0), new Vector2(1, -1), new Vector2(1, 1), new Vector2(2, -2), new Vector2(2, 2),
				new Vector2(3, -1), new Vector2(3, -3), new Vector2(2, 0), new Vector2(3, 1), new Vector2(3, 3), new Vector2(4, -4), new Vector2(4, -2),
				new Vector2(4, 0), new Vector2(4, 2), new Vector2(4, 4) });
			// The cue ball's spot is at x -10 and the rack's first ball at x 8.
			TransformOf(cue, "mainBallPoint").position = new Vector3(-10f, 0f, 0f);
			TransformOf(cue, "firstBallPoint").position = new Vector3(8f, 0f, 0f);
			// The existing prefab object is destroyed and replaced by a built Ball prefab carrying
			// the five listed components.
			Object.DestroyImmediate(TransformOf(cue, "ballControllerPrefab").gameObject);
			GameObject ball = Engine.BuildPrefab("Ball", new[] { typeof(BallController), typeof(Rigidbody), typeof(SphereCollider), typeof(Renderer), typeof(AudioSource) });
			ball.GetComponent<BallController>().ballReflaction.gameObject.AddComponent<Renderer>();
			Set(cue, "ballControllerPrefab", ball.GetComponent<BallController>());
			// The balls and their reflections sit at the scene's root, apart from the cue, which moves.
			foreach (string parent in new[] { "ballsParent", "ballsReflactionParent" }) TransformOf(cue, parent).SetParent(null, false);
			// Called once the prefab field, rack offsets and root-level parents above are set.
			cue.CreateAndSortBalls();

			// Six hidden NgBoard children and eight hidden ScoreEffect children under the cue.
			Set(cue, "ngBoardList", Children<NgBoard>(cue, "NgBoard", 6, roots));
			Set(cue, "baseScoreEffectList", Children<ScoreEffect>(cue, "ScoreEffect", 8, roots));
			foreach (string dialog in new[] { "continueCanvas", "pauseCanvas", "foulObject", "resultTapFilter", "filterCollider" }) Hide(cue, dialog);
			Hide(cue, "nameInputCanvas", "inputField");
			GameManager game = Find<GameManager>(roots);
			Hide(game, "gameInfo", "gameInfoLabel");
			Hide(game, "gameInfoError", "gameInfoErrorLabel");
		}

		/// <summary>Hidden children carrying the component, filled as the scene fills them.</summary>
		static List<T> Children<T>(Component parent, string name, int count, List<Component> roots) where T : Component
		{
			// Each child is named name plus index, such as NgBoard0, gets its component through
			// Engine.AddComponent while still active, and is then deactivated.
			List<T> list = new List<T>();
			for (int i = 0; i < count; i++)
			{
				GameObject go = new GameObject(name + i);
				go.transform.SetParent(parent.transform, false);
				list.Add((T)Engine.AddComponent(go, typeof(T), roots));
				go.SetActive(false);
			}
			return list;
		}

		static void Header(HeaderManager header)
		{
			Hide(header, "lifeAnimation");
			Hide(header, "lifeRecoveryDialog", "videoButton");
			Hide(header, "coinShopDialog", "coinShopItem");
			((Component)Get(header, "coinShopItem")).gameObject.SetActive(false);
		}

		/// <summary>The scroll's item is a ranking row, and each item it places is filled by the manager.</summary>
		static void Scroll(RankingManager ranking, string field, Action<int, GameObject> update, List<Component> roots)
		{
			InfiniteScroll scroll = (InfiniteScroll)Get(ranking, field);
			// Both the daily and the star scroll get a DailyRankingItem added to their itemBase.
			Engine.AddComponent(((Component)Get(scroll, "itemBase")).gameObject, typeof(DailyRankingItem), roots);
			scroll.onUpdateItem = update;
		}

		/// <summary>
		/// Returns the first component that is T or derives from it, or null when none is present,
		/// which makes the caller's next access throw.
		/// </summary>
		static T Find<T>(List<Component> roots) where T : Component { return (T)roots.Find(c => c is T); }

		static FieldInfo Field(object owner, string name)
		{
			// GetField with these flags finds private fields declared on the runtime type only,
			// not private fields of a base class.
			return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		static object Get(object owner, string name) { return Field(owner, name).GetValue(owner); }
		static void Set(object owner, string name, object value) { Field(owner, name).SetValue(owner, value); }
		static Transform TransformOf(object owner, string name)
		{
			object o = Get(owner, name);
			// Takes a field holding either a GameObject or a Component; any other type throws
			// InvalidCastException.
			return o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
		}

		/// <summary>Places the named parts inside the named object, as the scene nests them.</summary>
		static void Into(object owner, string parent, params string[] parts)
		{
			// SetParent with false keeps each part's local position, so its world position moves
			// with the new parent.
			foreach (string part in parts) TransformOf(owner, part).SetParent(TransformOf(owner, parent), false);
		}

		/// <summary>Hides a dialog, which the scene shows later, with its parts inside it.</summary>
		static void Hide(object owner, string dialog, params string[] parts)
		{
			// Nesting comes first so the parts are hidden along with the dialog.
			Into(owner, dialog, parts);
			TransformOf(owner, dialog).gameObject.SetActive(false);
		}
	}
}
