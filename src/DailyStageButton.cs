using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One daily stage in stage select; a daily stage not yet played in this event plays free.
/// </summary>
public class DailyStageButton : MonoBehaviour
{
	[SerializeField]
	private Text noText;
	[SerializeField]
	private Text scoreText;
	[SerializeField]
	private GameObject freeObject;
	[SerializeField]
	private Image buttonImage;
	[SerializeField]
	private Color onColor = Color.white;
	[SerializeField]
	private Color offColor = Color.gray;

	private StageSelect stageSelect;
	private int no;

	public bool free;

	public void Init(StageSelect stageSelect, int no, int score, int playCount)
	{
		this.stageSelect = stageSelect;
		this.no = no;
		free = playCount <= 0;

		noText.text = no.ToString();
		scoreText.text = score.ToString();
		freeObject.SetActive(free);
	}

	public void SetButtonColor(int selectNo)
	{
		buttonImage.color = (selectNo == no) ? onColor : offColor;
	}

	public void Tap()
	{
		ButtonSound.PlayStatic(false);
		stageSelect.SetDailyStage(no, free);
	}
}
