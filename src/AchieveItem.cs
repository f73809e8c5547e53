using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One achievement: its condition and progress, its reward, and a claim button while it is reached
/// and not yet claimed.
/// </summary>
public class AchieveItem : MonoBehaviour
{
	[SerializeField]
	private Text conditionText;
	[SerializeField]
	private Text countText;
	[SerializeField]
	private Image itemImage;
	[SerializeField]
	private Text itemNumText;
	[SerializeField]
	private GameObject getButton;
	[SerializeField]
	private GameObject gotObject;

	private AchieveManager achieveManager;
	private AchieveManager.Achieve achieve;

	public void Init(AchieveManager achieveManager, AchieveManager.Achieve achieve)
	{
		this.achieveManager = achieveManager;
		this.achieve = achieve;

		int count = AchieveManager.GetAchieveConditionNum(achieve.achieveType);
		conditionText.text = AchieveManager.GetAchieveConditionText(achieve.achieveType) + " " + achieve.conditionNum;
		countText.text = Mathf.Min(count, achieve.conditionNum) + "/" + achieve.conditionNum;
		itemImage.sprite = achieveManager.GetItemSprite(achieve.itemType, achieve.itemId);
		itemNumText.text = "x" + achieve.itemNum;

		getButton.SetActive(IsAchieve() && !IsGet());
		gotObject.SetActive(IsGet());
	}

	private bool IsAchieve()
	{
		return AchieveManager.GetAchieveConditionNum(achieve.achieveType) >= achieve.conditionNum;
	}

	private bool IsGet()
	{
		return achieve.id < AchieveManager.GetAchieveSaveId(achieve.achieveType);
	}

	/// <summary>
	/// Gives the reward once, moves the saved id on to the next reward and rebuilds the list.
	/// </summary>
	public void Get()
	{
		if (!IsAchieve() || IsGet())
		{
			return;
		}

		achieveManager.GetItem(achieve);
		AchieveManager.SetAchieveSaveId(achieve.achieveType, achieve.id + 1);
		PlayerPrefs.Save();
		ButtonSound.DecisionStatic();
		achieveManager.Init();
	}
}
