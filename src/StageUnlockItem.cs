/*
 * Preview tile for a stage-unlocked pool item, showing its icon and "Stage" followed by the item's
 * money value; Init also activates the tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageUnlockItem : MonoBehaviour
{
	[SerializeField]
	private Image	itemImage	= null;
	[SerializeField]
	private	Text	stageNo		= null;

	public void Init( MyPoolManager.MstMyPoolItem mmpi )
	{
		gameObject.SetActive( true );
		itemImage .sprite	= MyPoolManager.Instance.GetMyPoolItemShopIconSprite( mmpi.itemType, mmpi.itemId );
		stageNo.text		= "Stage " + mmpi.money;
	}
}
