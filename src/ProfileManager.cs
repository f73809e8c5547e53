/*
 * Fills and shows a player's profile card: name, rank, score and stats text, a medal image, and a
 * progress meter toward a medal point threshold taken from the list RankingManager saves from its
 * last daily ranking response.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileManager : MonoBehaviour {

	[SerializeField]
	private Image medalImage;
	
	[SerializeField]
	private GameObject meterObject;
	[SerializeField]
	private Image meterImage;
	
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text rankText;
	[SerializeField]
	private Text scoreText;

	[SerializeField]
	private Text playCount;
	[SerializeField]
	private Text winCount;
	[SerializeField]
	private Text winRate;
	[SerializeField]
	private Text winStreakMax;
	
	public void Show(Sprite medalSprite, string name, string rank, string score, int point, string playCount, string winCount, string winRate, string winStreakMax)
	{
		medalImage.sprite = medalSprite;
		
		nameText.text = name;
		rankText.text = rank;
		scoreText.text = score;
		
		this.playCount.text = playCount;
		this.winCount.text = winCount;
		this.winRate.text = winRate;
		this.winStreakMax.text = winStreakMax;
		
		// The list is scanned from the end and the first entry above point becomes the target;
		// with entries {100, 300, 600} and point 250, 600 is checked first and chosen, so the fill
		// is 250/600, about 0.42. If no entry exceeds point, reach stays 0 and the meter hides.
		int reach = 0;
		if (RankingManager.MedalNeedPointList != null)
		{
			for (int i = RankingManager.MedalNeedPointList.Count - 1 ; i >= 0 ; --i)
			{
				if (RankingManager.MedalNeedPointList[i] > point)
				{
					reach = RankingManager.MedalNeedPointList[i];
					break;
				}
			}
		}
		
		meterObject.SetActive(reach > 0);
		
		// The meter is active here only when reach is above 0, so the division cannot be by zero.
		if (meterObject.activeSelf)
		{
			meterImage.fillAmount = (float)point / reach;
		}

		medalImage.gameObject.SetActive(medalSprite != null);
		// A missing medal hides the meter too.
		meterObject.SetActive(reach > 0 && medalSprite != null);
		
		gameObject.SetActive(true);
	}
}
