/*
 * Shows an update prompt that links to the store listing. Server settings arrive through the
 * static DataSet, which raises ShowStart. The next Update on an instance clears that flag and runs
 * DialogCheck, which fills the texts by language, opens the dialog when the rules allow, and hides
 * the close button for forced updates. Nothing here resets ShowFlg, so the dialog opens only once
 * while these statics live.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;

public class MarketInduction : MonoBehaviour 
{
	static string ServerAppMessage = string.Empty;
	static string ServerAppMessageEn = string.Empty;
	static string ServerAppTitle = string.Empty;
	static string ServerAppTitleEn = string.Empty;
	static string ServerAppVer = "1.0.0";
	public static int AppVersion = 1;
	static int ServerAppShow = 0;
	static int ServerAppForce = 0;
	static int ServerAppVerLower = 0;

	[SerializeField] private GameObject dialogObject;
	[SerializeField] private GameObject closeButton;

	[SerializeField] private Text titleText;
	[SerializeField] private Text titleSubText;

	static public bool ShowFlg = false;
	static public bool MarketUpdateFlg = false;
	static public bool ShowStart = false;

	public static void DataSet(
		string serverAppVer,
		string serverAppMessage,
		string serverAppMessageEn,
		string serverAppTitle,
		string serverAppTitleEn,
		int serverAppShow,
		int serverAppVerLower,
		int serverAppForce
		)
	{
		ServerAppVer = serverAppVer;
		ServerAppMessage = serverAppMessage;
		ServerAppMessageEn = serverAppMessageEn;
		ServerAppTitle = serverAppTitle;
		ServerAppTitleEn = serverAppTitleEn;
		ServerAppShow = serverAppShow;
		ServerAppVerLower = serverAppVerLower;
		ServerAppForce = serverAppForce;
		ShowStart = true;
	}

	void Update()
	{
		if (ShowStart)
		{
			ShowStart = false;
			DialogCheck ();
		}
	}

	public void YesButton()
	{
		Application.OpenURL("market://details?id=com.obveza.poolmaster");
		MarketUpdateFlg = false;
	}

	public void NoButton()
	{
		gameObject.SetActive (false);
		MarketUpdateFlg = false;
	}

	void DialogCheck()
	{
		titleText.text = SaveData.Japanese ? ServerAppTitle : ServerAppTitleEn;
		titleSubText.text = SaveData.Japanese ? ServerAppMessage : ServerAppMessageEn;
		
		// Requires that the prompt has not been shown yet, that the server show switch is exactly
		// 1, and that CompareVersion of the server version against Application.version returns 1.
		if(ShowFlg == false && ServerAppShow == 1 && ServerAppVer.CompareVersion(Application.version) == 1)
		{
			dialogObject.gameObject.SetActive(true);
			ShowFlg = true;
			MarketUpdateFlg = true;
			Debug.Log("更新あり");
		}
		else
		{
			Debug.Log("更新なし");
		}

		// 強制ダイアログなら
		if (ServerAppForce == 0) {
			closeButton.gameObject.SetActive (true);
		} else {
			closeButton.gameObject.SetActive (false);
		}
	}
}
