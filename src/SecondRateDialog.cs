/*
 * Decides after a game whether to start the rating flow, and runs its three panels. RateCheck
 * counts plays per mode. When the count reaches the threshold with a result of 0, it opens the
 * first panel, once per mode because of a saved flag. Yes opens RateDialog; no opens a text panel
 * that sends feedback and then shows a third panel.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR.FeedBack;

public class SecondRateDialog : MonoBehaviour 
{
	public const string SecondAppRateFlgSave = "SecondAppRateFlgSave";
	public const string SecondAppRateStageFlgSave = "SecondAppRateStageFlgSave";

	/// <summary>
	/// Kept in PlayerPrefs, where 1 means the first panel has already opened in normal mode.
	/// </summary>
	public static int SecondAppRateFlg
	{
		get { return PlayerPrefs.GetInt(SecondAppRateFlgSave, 0); }
		set { PlayerPrefs.SetInt(SecondAppRateFlgSave, value); }
	}

	public static int SecondAppRateStageFlg
	{
		get { return PlayerPrefs.GetInt(SecondAppRateStageFlgSave, 0); }
		set { PlayerPrefs.SetInt(SecondAppRateStageFlgSave, value); }
	}

	public static string secondRateMeesageString = string.Empty;
	public static string secondRateButtonYString = string.Empty;
	public static string secondRateButtonNoString = string.Empty;

	[SerializeField] private GameObject dialog1;
	[SerializeField] private GameObject dialog2;
	[SerializeField] private GameObject dialog3;
	[SerializeField] private GameObject rateDialog;
	[SerializeField] private InputField inputField;

	private bool rateFlg = false;

	public bool RateCheck(int result)
	{
		// Only the first call on this instance counts a play.
		if (rateFlg) { return false; }
		rateFlg = true;

		bool modeStage = StageManager.ModeStage;
		int configRateShowCount = modeStage ? GeneralController.RateDialogShowCountStage :GeneralController.RateDialogShowCount;
		int appRateCount = modeStage ? SaveData.AppRateCountStage : SaveData.AppRateCount;

		// A threshold of -1 turns the prompt off without counting the play.
		if (configRateShowCount == -1) { return false; }

		appRateCount++;

		if (modeStage) {
			SaveData.AppRateCountStage = appRateCount;
		} else {
			SaveData.AppRateCount = appRateCount;
		}

		// Example: with a threshold of 3 and a stored count of 1, this sees 2 and returns; the
		// next call sees 3 and goes on.
		if (appRateCount < configRateShowCount) {return false;}

		int configRateShowWin = modeStage ? GeneralController.RateDialogShowWinStage :GeneralController.RateDialogShowWin;
		// A win setting of 0 forces the result to 0, so any result passes Initialize.
		if (configRateShowWin == 0) {
			result = 0;
		}
		
		return Initialize (result);
	}
	
	private bool Initialize(int win)
	{
		if (win != 0) { return false; }

		bool modeStage = StageManager.ModeStage;
		int flg = modeStage ? SecondAppRateStageFlg : SecondAppRateFlg;
		if (flg == 1) { return false; }

		if (modeStage) {
			SecondAppRateStageFlg = 1;
		} else {
			SecondAppRateFlg = 1;
		}

		dialog1.gameObject.SetActive (true);

		return true;
	}

	public void DialogPositive1()
	{
		dialog1.gameObject.SetActive (false);
		rateDialog.gameObject.SetActive (true);
	}

	public void Dialognegative1()
	{
		dialog1.gameObject.SetActive (false);
		dialog2.gameObject.SetActive (true);
	}
	public void DialogPositive2()
	{
		// Empty text keeps the panel open and sends nothing.
		if(string.IsNullOrEmpty(inputField.text)) return;
		dialog2.gameObject.SetActive (false);
		dialog3.gameObject.SetActive (true);
		FeedBackManager.Send(MainManager.User.GenerateId,0,inputField.text, Application.version);
	}
	public void Dialognegative2()
	{
		dialog2.gameObject.SetActive (false);
	}

	public void DialogPositive3()
	{
		dialog3.gameObject.SetActive (false);
	}

	public void DialogDebugButton()
	{
		dialog1.gameObject.SetActive (true);
	}
}
