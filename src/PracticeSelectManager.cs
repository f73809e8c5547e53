/*
 * Drives the main menu: each button method starts a scene change, the Escape key toggles the exit
 * dialog, and Start shows a badge with the number of achievement notices.
 */
using UnityEngine;
using UnityEngine.UI;

public class PracticeSelectManager : MonoBehaviour {

	[SerializeField]
	private GameObject centre;

	private const float Speed = 0f;
	Vector3 rot;

	[SerializeField]
	private GameObject noticeIcon;
	[SerializeField]
	private Text noticeText;

	[SerializeField]
	private GameObject exitDialog;

	private void Start () {
		InitNotice();
	}
	
	/// <summary>
	/// Turns the centre object about its y axis by Speed degrees per second, scaled by frame time.
	/// </summary>
	private void Update () {
		rot = centre.transform.localEulerAngles;
		rot.y += Time.deltaTime * Speed;
		centre.transform.localEulerAngles = rot;

		UpdateExit();
	}

	public void SceneGameSetting()
	{
		SceneChange.FadeInOut("GameSetting");
	}

	public void SceneStageSelect()
	{
		SceneChange.FadeInOut("StageSelect");
	}

	public void ScenePractice()
	{
		// Clearing stage mode first makes PlaylogManager.GetGameMode log the practice game as
		// Ball8 or Ball9 rather than as a stage.
		StageManager.ModeStage = false;
		ServerController.serverController.masterServerGUI.Training();
	}

	public void ScenePlaylog()
	{
		SceneChange.FadeInOut("Playlog");
	}

	public void SceneCustomize()
	{
		SceneChange.FadeInOut("Customize");
	}

	public void SceneSetting()
	{
		SceneChange.FadeInOut("Setting");
	}

	private void InitNotice()
	{
		int num = AchieveManager.GetAchieveNoticeNum();

		// The badge is hidden when there are no notices, but its text is still set, so it reads
		// "0".
		noticeIcon.SetActive(num > 0);
		noticeText.text = num.ToString();
	}

	private void UpdateExit()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			exitDialog.gameObject.SetActive(!exitDialog.gameObject.activeSelf);
		}
	}
	public void ExitButton()
	{
		Application.Quit();
	}
}
