using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ヘルプ: each type's help opens by itself the first time it is met; Settings opens the general help
/// at any time.
/// </summary>
public class HelpManager : MonoBehaviour
{
	public enum Type
	{
		None,
		Ball8,
		Ball9,
		Tutorial,
		NormalStage,
		StageSelect,
		DailyRanking,
	}

	private const string HelpDispKey = "SaveData.HelpDispKey";

	/// <summary>
	/// One bit per Type, set once that type's help has been shown.
	/// </summary>
	public static int HelpDisp
	{
		get { return PlayerPrefs.GetInt(HelpDispKey, 0); }
		set { PlayerPrefs.SetInt(HelpDispKey, value); }
	}

	[SerializeField]
	private GameObject helpDialog;
	[SerializeField]
	private Text helpText;
	[SerializeField]
	private GameObject skipButton;

	private Action closeAction;

	/// <summary>
	/// Opens the type's help unless it was shown before; returns whether it opened. closeAction runs
	/// when the help closes.
	/// </summary>
	public bool Show(Type type, bool useSkip = true, Action closeAction = null)
	{
		int bit = 1 << (int)type;
		if (type == Type.None || (HelpDisp & bit) != 0)
		{
			return false;
		}

		HelpDisp |= bit;
		PlayerPrefs.Save();
		Open("help" + (int)type, useSkip, closeAction);
		return true;
	}

	/// <summary>
	/// 設定からヘルプを開く
	/// </summary>
	public void Show(bool useSkip)
	{
		Open("help0", useSkip, null);
	}

	private void Open(string key, bool useSkip, Action closeAction)
	{
		this.closeAction = closeAction;
		helpText.text = Localization.GetText(key);
		skipButton.SetActive(useSkip);
		helpDialog.SetActive(true);
	}

	public void Close()
	{
		helpDialog.SetActive(false);

		Action action = closeAction;
		closeAction = null;
		if (action != null)
		{
			action();
		}
	}
}
