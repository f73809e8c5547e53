/*
 * Shows the localised app-rating dialog, using static strings that Start picks once by
 * SaveData.Japanese. Rating saves prefs, closes the dialog, sets RateSelectFlg and opens the store
 * page. Refusing only saves and closes. "Later" resets the play counter and the second dialog's
 * shown flag for the current mode, either stage or normal, so the prompt can return.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateDialog : MonoBehaviour 
{
	public static string titleStringJP = string.Empty;
	public static string titleStringUS = string.Empty;

	public static string messageStringJP = string.Empty;
	public static string messageStringUS = string.Empty;

	public static string rateButtonStringJP = string.Empty;
	public static string rateButtonStringUS = string.Empty;

	public static string laterButtonStringJP = string.Empty;
	public static string laterButtonStringUS = string.Empty;

	public static string refuseButtonStringJP = string.Empty;
	public static string refuseButtonStringUS = string.Empty;

	[SerializeField] private Text titleText;
	[SerializeField] private Text messageText;
	[SerializeField] private Text rateButtonText;
	[SerializeField] private Text laterButtonText;
	[SerializeField] private Text refuseButtonText;
	[SerializeField] private GameObject rateDialog;

	public static bool RateSelectFlg = false;

	void Start()
	{
		if (SaveData.Japanese) 
		{
			titleText.text = titleStringJP;
			messageText.text = messageStringJP;
			rateButtonText.text = rateButtonStringJP;
			laterButtonText.text = laterButtonStringJP;
			refuseButtonText.text = refuseButtonStringJP;
		} 
		else 
		{
			titleText.text = titleStringUS;
			messageText.text = messageStringUS;
			rateButtonText.text = rateButtonStringUS;
			laterButtonText.text = laterButtonStringUS;
			refuseButtonText.text = refuseButtonStringUS;
		}
	}

	public void RatePositive()
	{
		// Saving first writes pending preference changes, such as the counters set by
		// SecondRateDialog, before the app leaves for the store.
		PlayerPrefs.Save ();
		rateDialog.SetActive (false);
		RateSelectFlg = true;
		Application.OpenURL("market://details?id=com.obveza.poolmaster");
	}

	public void RateNegative()
	{
		
		PlayerPrefs.Save ();
		rateDialog.SetActive (false);		
	}

	public void RateNeutral()
	{
		// With the count back at 0, RateCheck has to count up to the threshold again, and the
		// cleared flag lets its first panel open once more.
		if (StageManager.ModeStage) {
			SaveData.AppRateCountStage = 0;
			SecondRateDialog.SecondAppRateStageFlg = 0;
		} else {
			SaveData.AppRateCount = 0;
			SecondRateDialog.SecondAppRateFlg = 0;
		}
		PlayerPrefs.Save ();
		rateDialog.SetActive (false);
	}
}
