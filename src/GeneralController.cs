using System;
using UnityEngine;
using CF.Json;

/// <summary>
/// Fetches the app's settings from the server at start and hands them on: the update prompt, the
/// rate dialog's texts and when the rate dialog is offered.
/// </summary>
public class GeneralController : MonoBehaviour
{
	/// <summary>
	/// Results before the rate dialog is offered in 8/9-ball; -1 never offers it.
	/// </summary>
	public static int RateDialogShowCount = -1;
	/// <summary>
	/// 0 offers it after any result, else only after a win.
	/// </summary>
	public static int RateDialogShowWin = 1;
	public static int RateDialogShowCountStage = -1;
	public static int RateDialogShowWinStage = 1;

	[Serializable]
	public class GeneralJson : JsonBase
	{
		public string appVer;
		public string appMessage;
		public string appMessageEn;
		public string appTitle;
		public string appTitleEn;
		public int appShow;
		public int appVerLower;
		public int appForce;

		public int rateDialogShowCount;
		public int rateDialogShowWin;
		public int rateDialogShowCountStage;
		public int rateDialogShowWinStage;

		public string rateTitle;
		public string rateTitleEn;
		public string rateMessage;
		public string rateMessageEn;
		public string rateButton;
		public string rateButtonEn;
		public string laterButton;
		public string laterButtonEn;
		public string refuseButton;
		public string refuseButtonEn;
	}

	private void Start()
	{
		new JsonController<GeneralJson>(JALNEDOR.Url.General("GetSetting"), SetSetting, null
			, "app_ver", Application.version);
	}

	private void SetSetting(GeneralJson json)
	{
		MarketInduction.DataSet(json.appVer, json.appMessage, json.appMessageEn, json.appTitle, json.appTitleEn,
			json.appShow, json.appVerLower, json.appForce);

		RateDialogShowCount = json.rateDialogShowCount;
		RateDialogShowWin = json.rateDialogShowWin;
		RateDialogShowCountStage = json.rateDialogShowCountStage;
		RateDialogShowWinStage = json.rateDialogShowWinStage;

		RateDialog.titleStringJP = json.rateTitle;
		RateDialog.titleStringUS = json.rateTitleEn;
		RateDialog.messageStringJP = json.rateMessage;
		RateDialog.messageStringUS = json.rateMessageEn;
		RateDialog.rateButtonStringJP = json.rateButton;
		RateDialog.rateButtonStringUS = json.rateButtonEn;
		RateDialog.laterButtonStringJP = json.laterButton;
		RateDialog.laterButtonStringUS = json.laterButtonEn;
		RateDialog.refuseButtonStringJP = json.refuseButton;
		RateDialog.refuseButtonStringUS = json.refuseButtonEn;
	}
}
