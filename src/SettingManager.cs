/*
 * Backs a settings screen: on Start it sets every toggle button's sprite from the current values
 * in SoundManager.Mute and SaveData, and each public toggle flips one value and then refreshes
 * only its own button. It also saves the player's name from the input field and opens help or the
 * contact scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingManager : MonoBehaviour 
{
	[SerializeField]
	private Image buttonBgm;

	[SerializeField]
    private Sprite spriteBgmOn;

	[SerializeField]
	private Sprite spriteBgmOff;

	[SerializeField]
	private Image buttonSe;

	[SerializeField]
	private Sprite spriteSeOn;

	[SerializeField]
	private Sprite spriteSeOff;

	[SerializeField]
	private Image buttonNotification;

	[SerializeField]
	private Sprite spriteNotificationOn;

	[SerializeField]
	private Sprite spriteNotificationOff;

	[SerializeField]
	private Image buttonJp;

	[SerializeField]
	private Sprite spriteJpOn;

	[SerializeField]
	private Sprite spriteJpOff;

	[SerializeField]
	private Image buttonGaugePosition;

	[SerializeField]
	private Sprite spriteGaugePositionLeft;

	[SerializeField]
	private Sprite spriteGaugePositionRight;

	[SerializeField]
	private InputField inputField;

	private void Start()
    {
		SetBGM ();
		SetSound ();
		SetNotification ();
		SetModeJP ();
		SetGaugePosition ();
		// The input field is optional, and an empty stored name leaves the field's own text in
		// place.
		if (inputField != null && string.IsNullOrEmpty (SaveData.Name) == false) 
		{
			inputField.text = SaveData.Name;
		}
	}
	public void ToggleBGM()
    {
		SoundManager.Mute.Bgm = !SoundManager.Mute.Bgm;
		SetBGM ();
	}
	private void SetBGM()
    {
		// The sprite follows the mute flag, so a muted BGM shows the off image.
		buttonBgm.sprite = (SoundManager.Mute.Bgm ? spriteBgmOff : spriteBgmOn);
	}
	public void ToggleSound()
    {
		SoundManager.Mute.Se = !SoundManager.Mute.Se;
		SetSound ();
	}
	private void SetSound()
    {
		buttonSe.sprite  = (SoundManager.Mute.Se ? spriteSeOff : spriteSeOn);
	}
	public void ToggleNotification()
    {
		SaveData.Notification = !SaveData.Notification;
		SetNotification();
	}
	private void SetNotification()
    {
		buttonNotification.sprite  = (SaveData.Notification ? spriteNotificationOn : spriteNotificationOff);
	}
	public void ToggleModeJP()
    {
		SaveData.Japanese = !SaveData.Japanese;
		// Applies the new language through Localization right after saving it.
		SaveData.SetLanguage ();
		SetModeJP ();
	}
	private void SetModeJP()
    {
		buttonJp.sprite = (SaveData.Japanese ? spriteJpOn : spriteJpOff);
	}
	public void ToggleGagePosition()
    {
		SaveData.GaugePositionLeft = !SaveData.GaugePositionLeft;
		SetGaugePosition ();
	}
	private void SetGaugePosition()
    {
		buttonGaugePosition.sprite = (SaveData.GaugePositionLeft ? spriteGaugePositionLeft : spriteGaugePositionRight);
	}
	public void SceneContact()
    {
		SceneChange.FadeInOut ("Contact");
	}
	public void SetName()
    {
		if (inputField == null) 
		{
			return;
		}
		string str = inputField.text;
		// Empty text, or a name equal to the stored one, returns before anything is written, so
		// Save is not called without a change.
		if (string.IsNullOrEmpty (str) || str == SaveData.Name) 
		{
			return;
		}
		SaveData.Name = str;
		MainManager.Instance.Save (true);
	}
	public void ShowHelp()
    {
		// While the Tutorial flag is set the tutorial help type is shown; otherwise the Show
		// overload taking true is used.
		if (SaveData.Tutorial) 
		{
			MainManager.Instance.helpManager.Show (HelpManager.Type.Tutorial, false, null);
		}
		else
        {
			MainManager.Instance.helpManager.Show (true);
		}
	}
}
