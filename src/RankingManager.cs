/*
 * Shows the daily and star rankings as two tabs fetched from the server through StageManager. One
 * isConnect flag lets only one request run at a time and is cleared by either callback. A success
 * stores the rows, fills the player's own row, switches the tab and feeds rows to an
 * InfiniteScroll that asks for items by index. Opening either ranking also prompts for a player
 * name if none is saved.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RankingManager : MonoBehaviour {
	public enum RankingType
	{
		None,
		Daily,
		Star,
	}

	[SerializeField]
	private RankingType rankingType = RankingType.None;

	[SerializeField]
	private GameObject rankingCanvas;

	private bool isConnect = false;

	[SerializeField]
	private Image starTab;
	[SerializeField]
	private Image dailyTab;

	[SerializeField]
	private Color tabOnColor = Color.white;
	[SerializeField]
	private Color tabOffColor = Color.white;

	[SerializeField]
	private DailyRankingItem dailyMyRankingItem;
	[SerializeField]
	private GameObject dailyRankingObject;
	[SerializeField]
	private InfiniteScroll dailyInfiniteScroll;
	[SerializeField]
	private RectTransform dailyInfiniteScrollRect;

	private const float DailyRankingOffsetY = -90f;

	private List<StageManager.DailyRankingJson.RankingDto> dailyRankingDtoList = new List<StageManager.DailyRankingJson.RankingDto>();

	private bool showDailyRanking = false;
	private int dailyEventId;

	[SerializeField]
	private DailyRankingItem starMyRankingItem;
	[SerializeField]
	private GameObject starRankingObject;
	[SerializeField]
	private InfiniteScroll starInfiniteScroll;
	[SerializeField]
	private RectTransform starInfiniteScrollRect;

	private const float StarRankingOffsetY = -90f;

	private List<StageManager.DailyRankingJson.RankingDto> starRankingDtoList = new List<StageManager.DailyRankingJson.RankingDto>();

	private bool showStarRanking = false;

	[SerializeField]
	private GameObject nameInputCanvas;
	[SerializeField]
	private InputField inputField;
	
	/// <summary>
	/// Static so ProfileManager can read the thresholds; it holds whatever the last daily ranking
	/// response carried.
	/// </summary>
	public static List<int> MedalNeedPointList = new List<int>();
	
	private void SetTabColor(RankingType rankingType)
	{
		this.rankingType = rankingType;
		rankingCanvas.SetActive(true);
		bool isStarRanking = rankingType == RankingType.Star;
		bool isDailyRanking = rankingType == RankingType.Daily;
		starTab.color = isStarRanking ? tabOnColor : tabOffColor;
		dailyTab.color = isDailyRanking ? tabOnColor : tabOffColor;

		starRankingObject.SetActive(isStarRanking);
		dailyRankingObject.SetActive(isDailyRanking);
	}

	/// <summary>
	/// Any type other than Daily, including the initial None, opens the star ranking.
	/// </summary>
	public void ShowRanking()
	{
		if (rankingType == RankingType.Daily)
		{
			ShowDailyRanking(true);
		}
		else
		{
			ShowStarRanking(true);
		}
	}

	/// <summary>
	/// Without force, asking for the tab already shown is ignored. If StageManager has no event id,
	/// the one remembered from the last star response is used; with neither, no request is sent,
	/// but the name prompt still runs.
	/// </summary>
	public void ShowDailyRanking(bool force)
	{
		if (isConnect || (!force && rankingType == RankingType.Daily))
		{
			return;
		}

		int eventId = StageManager.DailyEventId;
		if (eventId <= 0)
		{
			eventId = dailyEventId;
		}

		if (eventId > 0)
		{
			isConnect = true;
			StageManager.JsonGetDailyRanking(SuccessShowDailyRanking, ()=>{ isConnect = false; }, eventId);
		}
		
		InitName();
	}
	private void SuccessShowDailyRanking(StageManager.DailyRankingJson drj)
	{
		isConnect = false;

		if (drj == null || drj.rankingDtoList == null)
		{
			return;
		}

		dailyRankingDtoList = drj.rankingDtoList;

		dailyMyRankingItem.SetData(drj.myRankingDto);

		MedalNeedPointList = drj.medalNeedPointList;

		// On the first success the scroll may not have built its items yet, so filling waits for
		// its startEndAction; later successes reset the scroll and fill it at once.
		if (showDailyRanking)
		{
			dailyInfiniteScroll.Reset();
			SetDailyItemAll();
		}
		else
		{
			dailyInfiniteScroll.startEndAction = SetDailyItemAll;
		}
		showDailyRanking = true;

		MainManager.Instance.helpManager.Show(HelpManager.Type.DailyRanking, true);

		SetTabColor(RankingType.Daily);
	}
	public void OnUpdateDailyItem(int itemCount, GameObject obj)
	{
		SetDailyItem(obj, itemCount);
	}
	private void SetDailyItemAll()
	{
		int itemCount = 0;
		foreach (var item in dailyInfiniteScroll.itemList)
		{
			SetDailyItem(item.gameObject, itemCount);
			++itemCount;
		}
		
		// The content height is set to item size times row count so scrolling covers every row,
		// though only the pooled items exist.
		dailyInfiniteScrollRect.sizeDelta = new Vector2(dailyInfiniteScrollRect.sizeDelta.x,
		                                                dailyInfiniteScroll.itemScale * dailyRankingDtoList.Count);
	}
	/// <summary>
	/// Indexes outside the list and null rows hide the item, so pooled items past the end stay
	/// invisible.
	/// </summary>
	private void SetDailyItem(GameObject obj, int i)
	{
		DailyRankingItem rankingItem = obj.GetComponent<DailyRankingItem>();
		
		StageManager.DailyRankingJson.RankingDto rankingDto = null;
		if (dailyRankingDtoList.Count > i && i >= 0)
		{
			rankingDto = dailyRankingDtoList[i];
			if (rankingDto == null)
			{
				rankingItem.gameObject.SetActive(false);
				return;
			}
			
			rankingItem.SetData(rankingDto);
			rankingItem.gameObject.SetActive(true);
		}
		else
		{
			rankingItem.gameObject.SetActive(false);
		}
	}

	public void ShowStarRanking(bool force)
	{
		if (isConnect || (!force && rankingType == RankingType.Star))
		{
			return;
		}

		isConnect = true;
		StageManager.JsonGetStarRanking(SuccessShowStarRanking, ()=>{ isConnect = false; });
		
		InitName();
	}
	private void SuccessShowStarRanking(StageManager.DailyRankingJson drj)
	{
		isConnect = false;
		
		if (drj == null || drj.rankingDtoList == null)
		{
			return;
		}

		starRankingDtoList = drj.rankingDtoList;

		// A server score of 0 or less is replaced by the locally counted total of stage stars
		// before the player's own row is filled.
		if (drj.myRankingDto != null && drj.myRankingDto.score <= 0)
		{
			drj.myRankingDto.score = StageManager.GetStageStarAll();
		}

		starMyRankingItem.SetData(drj.myRankingDto);
		
		if (showStarRanking)
		{
			starInfiniteScroll.Reset();
			SetStarItemAll();
		}
		else
		{
			starInfiniteScroll.startEndAction = SetStarItemAll;
		}
		showStarRanking = true;

		SetTabColor(RankingType.Star);
		// Remembers a positive daily event id so a later daily request can go ahead when
		// StageManager has none.
		if (drj.dailyEventId > 0)
		{
			dailyEventId = drj.dailyEventId;
		}
	}
	public void OnUpdateStarItem(int itemCount, GameObject obj)
	{
		SetStarItem(obj, itemCount);
	}
	private void SetStarItemAll()
	{
		int itemCount = 0;
		foreach (var item in starInfiniteScroll.itemList)
		{
			SetStarItem(item.gameObject, itemCount);
			++itemCount;
		}

		starInfiniteScrollRect.sizeDelta = new Vector2(starInfiniteScrollRect.sizeDelta.x,
		                                                starInfiniteScroll.itemScale * starRankingDtoList.Count);
	}
	private void SetStarItem(GameObject obj, int i)
	{
		DailyRankingItem rankingItem = obj.GetComponent<DailyRankingItem>();
		
		StageManager.DailyRankingJson.RankingDto rankingDto = null;
		if (starRankingDtoList.Count > i && i >= 0)
		{
			rankingDto = starRankingDtoList[i];
			if (rankingDto == null)
			{
				rankingItem.gameObject.SetActive(false);
				return;
			}
			
			rankingItem.SetData(rankingDto);
			rankingItem.gameObject.SetActive(true);
		}
		else
		{
			rankingItem.gameObject.SetActive(false);
		}
	}

	private void InitName()
	{
		if (!string.IsNullOrEmpty(SaveData.Name))
		{
			return;
		}
		
		nameInputCanvas.SetActive(true);
	}
	/// <summary>
	/// An empty name is refused with a sound and the prompt stays open; otherwise the name is saved
	/// straight away and the prompt closes.
	/// </summary>
	public void SetName()
	{
		if (inputField == null)
		{
			return;
		}
		string name = inputField.text;
		if (string.IsNullOrEmpty(name))
		{
			ButtonSound.PlayStatic(true);
			return;
		}
		
		SaveData.Name = name;
		MainManager.Instance.Save(true);
		ButtonSound.DecisionStatic();

		nameInputCanvas.SetActive(false);
	}
}
