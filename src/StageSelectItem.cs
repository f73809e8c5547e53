/*
 * One entry in the incomplete-stages popup. It shows a stage's number and stars read from
 * StageManager, and Tap makes StageSelect select that stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelectItem : MonoBehaviour
{
	[SerializeField]
	private StageSelect   stageSelect        = null;
	[SerializeField]
	private Text          stageNoText        = null;
	[SerializeField]
	private Image         star1              = null;
	[SerializeField]
	private Image         star2              = null;
	[SerializeField]
	private Image         star3              = null;
	[SerializeField]
	private Sprite        starOnSprite       = null;
	[SerializeField]
	private Sprite        starOffSprite      = null;
	/// <summary>
	/// Stays -1 until SetStageData runs, so a Tap before that passes -1.
	/// </summary>
	[SerializeField]
	private int           stageNo            = -1;
	[SerializeField]
	private int           starNum            = -1;

	public void SetStageData( int stageNo )
	{
		this.stageNo	= stageNo;
		stageNoText.text	= "Stage " + stageNo;
		starNum	= StageManager.GetStageStar( stageNo );
		// Zero stars turns all three off; three turns all on.
		star1.sprite	= ( starNum > 0 ) ? starOnSprite : starOffSprite;
		star2.sprite	= ( starNum > 1 ) ? starOnSprite : starOffSprite;
		star3.sprite	= ( starNum > 2 ) ? starOnSprite : starOffSprite;
	}   

	public void Tap()
	{
		stageSelect.SetStageData( stageNo );
	}
}
