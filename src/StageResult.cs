/*
 * Shows the end-of-stage result panel and records the outcome: the clear or failure image, stars,
 * score, saved progress, play logs, sound and the rate prompt. Show acts once per instance. A
 * clear in normal mode also checks whether the stage unlocks a pool item. CheckRetry spends a life
 * or opens the life recovery dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageResult : MonoBehaviour
{
	[SerializeField]
	private SecondRateDialog      secondRateDialog      = null;

	[SerializeField]
	private GameObject            headerParent          = null;
	[SerializeField]
	private HeaderManager         headerManager         = null;
	[SerializeField]
	private Image                 clearFailure          = null;
	[SerializeField]
	private Image                 star1                 = null;
	[SerializeField]
	private Image                 star2                 = null;
	[SerializeField]
	private Image                 star3                 = null;
	[SerializeField]
	private Text                  score                 = null;
	[SerializeField]
	private Sprite                clearSprite           = null;
	[SerializeField]
	private Sprite                failureSprite         = null;
	/// <summary>
	/// Set by the first Show; later calls return at once.
	/// </summary>
	private bool                  isShow                = false;

	[SerializeField]
	private GameObject            unlockFrame           = null;
	[SerializeField]
	private Image                 unlockItemImage       = null;

	public void Show( bool clear, int starNum, int scoreNum, int moveNumTotal )
	{
		if ( isShow )
		{
			return;
		}

		isShow = true;

		gameObject.SetActive( true );
		headerParent.SetActive( true );

		clearFailure.sprite	= ( clear ) ? clearSprite : failureSprite;

		// A failure forces zero stars, so no star image is shown; on a clear with starNum 2, star1
		// and star2 show.
		if ( ! clear )
		{
			starNum	= 0;
		}

		star1.gameObject.SetActive( ( starNum >  0 ) );
		star2.gameObject.SetActive( ( starNum >  1 ) );
		star3.gameObject.SetActive( ( starNum >  2 ) );
		score.text	= scoreNum.ToString();

		// Daily mode saves only the score. Normal mode saves stars for StageNo, adds a life, then
		// checks for an unlock.
		if ( clear )
		{
			if ( StageManager.ModeDaily )
			{
				//JSON保存
				StageManager.JsonSetDailyStageScore( scoreNum );
			}
			else
			{
				StageManager.SaveStageStar( StageManager.StageNo, starNum );
				SaveData.StageClearAddLife();
				
				//アイテム解放チェック
				CheckUnlockItem();
			}
		}

		PlaylogManager.SetPlayLogSaveAdd( PlaylogManager.Type.PlayCount, 1, 0 );
		// Play count always rises by one; the win or lose counter gets one plus the total move
		// count as the extra value.
		PlaylogManager.SetPlayLogSaveAdd( (clear)?PlaylogManager.Type.WinCount:PlaylogManager.Type.LoseCount, 1, moveNumTotal );
		SoundManager.PlaySe( "result" ); 
		SoundManager.Volume.Bgm = 0.2f;

		// Passes 0 on a clear and 1 on a failure.
		secondRateDialog.RateCheck(clear ? 0 : 1);//クリア時:0| 
	}

	public bool CheckRetry()
	{
		// A retry costs one life; with none left, only the recovery dialog opens and false is
		// returned.
		if ( SaveData.Life > 0 )
		{
			SaveData.Life	--;
			StageManager.AddDailyPlayCount();

			return true;
		}
		else
		{
			headerManager.OpenLifeRecoveryDialog();

			return false;
		}
	}

	public void SetHeaderParent( bool disp )
	{
		headerParent.SetActive( disp );
	}

	public void OpenCoinShop()
	{
		headerManager.OpenCoinShopDialog();
	}

	//アイテム解放チェック
	private void CheckUnlockItem()
	{
		unlockFrame.gameObject.SetActive( false );

		// For stage-priced items, money holds the stage number. The first item matching the
		// current StageNo shows its icon in the unlock frame.
		List<MyPoolManager.MstMyPoolItem> list	= MyPoolManager.Instance.GetMstPoolItemList( MyPoolManager.MoneyType.Stage );
		MyPoolManager.MstMyPoolItem       mmpi	= new MyPoolManager.MstMyPoolItem();

		for ( int i = 0, imax = list.Count; i < imax; i ++ )
		{
			mmpi	= list[i];

			if ( mmpi.money == StageManager.StageNo )
			{
				unlockFrame.gameObject.SetActive( true );
				unlockItemImage.sprite	= MyPoolManager.Instance.GetMyPoolItemShopIconSprite( mmpi.itemType, mmpi.itemId );

				// A history row is inserted only when AddMyPoolItemWithHaveCheck returns true and
				// the item's id is positive.
				if ( MyPoolManager.Instance.AddMyPoolItemWithHaveCheck( mmpi.itemType, mmpi.itemId ) )
				{
					//アイテム解放
					if ( mmpi.id > 0 )
					{
						MainManager.InsertHstItem (MainManager.ItemType.Cue + (int)mmpi.itemType, MainManager.GetPlace.GetStage, SaveData.Coin, SaveData.Coin, mmpi.itemId, StageManager.StageNo, 2);
					}
				}

				break;
			}
		}
	}
}
