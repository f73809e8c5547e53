/*
 * Handles one play-log tab button: the manager passes itself in through Init, the button's
 * SelectTab forwards this tab's TabType to the manager, and the manager then calls ChangeDisp on
 * every tab so only the matching one shows its on sprite and its dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaylogTab : MonoBehaviour {

	private PlaylogManager playlogManager;

	[SerializeField]
	private PlaylogManager.TabType tabType;
	[SerializeField]
	private Image image;
	[SerializeField]
	private Sprite onSprite;
	[SerializeField]
	private Sprite offSprite;
	[SerializeField]
	private GameObject dialog;

	public void Init(PlaylogManager playlogManager)
	{
		this.playlogManager = playlogManager;
	}

	public void ChangeDisp(PlaylogManager.TabType tabType)
	{
		bool isSelect = this.tabType == tabType;
		image.sprite = isSelect ? onSprite : offSprite;
		dialog.SetActive(isSelect);
	}

	/// <summary>
	/// Relies on Init having run first, which the manager's Start does through InitTab.
	/// </summary>
	public void SelectTab()
	{
		playlogManager.SelectTab(tabType);
	}
}
