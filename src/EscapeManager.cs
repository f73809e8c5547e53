using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Android's back key goes back a scene: to stage select when Customize was opened from there, else to
/// the menu.
/// </summary>
public class EscapeManager : MonoBehaviour
{
	/// <summary>
	/// Set when Customize is opened from stage select.
	/// </summary>
	public static bool StageSelect = false;

	/// <summary>
	/// Set while a stage starts, so back does nothing.
	/// </summary>
	public bool stop = false;

	private void Update()
	{
		if (stop || !Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}

		string sceneName = "PracticeSelect";
		if (StageSelect && SceneManager.GetActiveScene().name != "StageSelect")
		{
			sceneName = "StageSelect";
		}
		StageSelect = false;

		ButtonSound.PlayStatic(true);
		SceneChange.FadeInOut(sceneName);
	}
}
