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
		public static readonly string[] BuildList = { "Boot", "Title", "PracticeSelect", "StageSelect", "Playlog", "Setting", "Game", "GameSetting", "Customize", "Contact" };

		sealed class Entry
		{
			public Type[] roots;
			/// <summary>Joins what a field's type can't say, and sets what the scene keeps hidden at first.</summary>
			public Action<List<Component>> link;
		}

		static readonly Dictionary<string, Entry> table = new Dictionary<string, Entry>
		{
			{ "Boot", new Entry { roots = new Type[0] } },
			{ "Title", new Entry {
				roots = new[] { typeof(MainManager), typeof(ServerController), typeof(MyPoolManager), typeof(GeneralController), typeof(MarketInduction), typeof(TitleManager) },
				link = roots =>
				{
					Hide(Find<MarketInduction>(roots), "dialogObject", "titleText", "titleSubText", "closeButton");
					Hide(Get(Find<MainManager>(roots), "helpManager"), "helpDialog", "helpText", "skipButton");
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
					Into(stageSelect, "normalStage", "stageNoText", "star1", "star2", "star3");
					Into(stageSelect, "dailyStage", "dailyStageNoText", "dailyScoreText", "dailyPlayText", "dailyLifeParent", "dailyStageButton");
					Hide(stageSelect, "notComplete", "stageSelectItemLatest");
					StageSelectItem latest = (StageSelectItem)Get(stageSelect, "stageSelectItemLatest");
					List<StageSelectItem> items = new List<StageSelectItem>();
					for (int i = 0; i < 3; i++) items.Add(Object.Instantiate(latest, latest.transform.parent));
					Set(stageSelect, "stageSelectItemList", items);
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
				roots = new[] { typeof(MyPoolManager), typeof(StageResult), typeof(SecondRateDialog), typeof(RateDialog), typeof(AdLoading) },
				link = roots =>
				{
					Find<StageResult>(roots).gameObject.SetActive(false);
					SecondRateDialog second = Find<SecondRateDialog>(roots);
					RateDialog rate = Find<RateDialog>(roots);
					Set(second, "rateDialog", rate.gameObject);
					Set(rate, "rateDialog", rate.gameObject);
					rate.gameObject.SetActive(false);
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
			if (table.TryGetValue(name, out entry)) Engine.Build(entry.roots, entry.link);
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
			Engine.AddComponent(((Component)Get(scroll, "itemBase")).gameObject, typeof(DailyRankingItem), roots);
			scroll.onUpdateItem = update;
		}

		static T Find<T>(List<Component> roots) where T : Component { return (T)roots.Find(c => c is T); }

		static FieldInfo Field(object owner, string name)
		{
			return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		static object Get(object owner, string name) { return Field(owner, name).GetValue(owner); }
		static void Set(object owner, string name, object value) { Field(owner, name).SetValue(owner, value); }
		static Transform TransformOf(object owner, string name)
		{
			object o = Get(owner, name);
			return o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
		}

		/// <summary>Places the named parts inside the named object, as the scene nests them.</summary>
		static void Into(object owner, string parent, params string[] parts)
		{
			foreach (string part in parts) TransformOf(owner, part).SetParent(TransformOf(owner, parent), false);
		}

		/// <summary>Hides a dialog, which the scene shows later, with its parts inside it.</summary>
		static void Hide(object owner, string dialog, params string[] parts)
		{
			Into(owner, dialog, parts);
			TransformOf(owner, dialog).gameObject.SetActive(false);
		}
	}
}
