using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A long list shown with a few recycled items: as the content scrolls, an item leaving one end moves
/// to the other and onUpdateItem fills it with the entry at its new index.
/// </summary>
public class InfiniteScroll : MonoBehaviour
{
	[SerializeField]
	private RectTransform itemBase;
	[SerializeField]
	private RectTransform content;
	[SerializeField]
	private int instantiateItemCount = 9;

	/// <summary>
	/// Height of one item.
	/// </summary>
	public float itemScale = 90f;

	/// <summary>
	/// Fills the item object with the entry at the index.
	/// </summary>
	public Action<int, GameObject> onUpdateItem;

	/// <summary>
	/// Runs once the items exist.
	/// </summary>
	public Action startEndAction;

	public List<RectTransform> itemList = new List<RectTransform>();

	private int currentItemNo = 0;

	private void Start()
	{
		itemBase.gameObject.SetActive(false);
		for (int i = 0; i < instantiateItemCount; i++)
		{
			RectTransform item = Instantiate(itemBase);
			item.SetParent(content, false);
			item.gameObject.SetActive(true);
			itemList.Add(item);
		}
		Reset();
	}

	/// <summary>
	/// Back to the top, each item showing the entry at its place.
	/// </summary>
	public void Reset()
	{
		currentItemNo = 0;
		content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0f);
		for (int i = 0; i < itemList.Count; i++)
		{
			UpdateItem(itemList[i], i);
		}
	}

	private void Update()
	{
		if (itemList.Count == 0)
		{
			return;
		}

		if (startEndAction != null)
		{
			Action action = startEndAction;
			startEndAction = null;
			action();
		}

		// Scrolled down past the first item: it moves to the bottom.
		while (content.anchoredPosition.y > (currentItemNo + 1) * itemScale)
		{
			RectTransform item = itemList[0];
			itemList.RemoveAt(0);
			itemList.Add(item);
			currentItemNo++;
			UpdateItem(item, currentItemNo + itemList.Count - 1);
		}

		// Scrolled back up: the last item moves to the top.
		while (currentItemNo > 0 && content.anchoredPosition.y < currentItemNo * itemScale)
		{
			RectTransform item = itemList[itemList.Count - 1];
			itemList.RemoveAt(itemList.Count - 1);
			itemList.Insert(0, item);
			currentItemNo--;
			UpdateItem(item, currentItemNo);
		}
	}

	private void UpdateItem(RectTransform item, int index)
	{
		item.anchoredPosition = new Vector2(0f, -itemScale * index);
		if (onUpdateItem != null)
		{
			onUpdateItem(index, item.gameObject);
		}
	}
}
