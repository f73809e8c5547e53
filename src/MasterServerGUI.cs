using UnityEngine;

/// <summary>
/// Starts a table game against the CPU or on one device.
/// </summary>
public class MasterServerGUI : MonoBehaviour
{
	/// <summary>
	/// Set once a game on this device has started.
	/// </summary>
	public bool training;

	/// <summary>
	/// Starts a table game from the current settings and loads the Game scene.
	/// </summary>
	public void Training()
	{
		training = true;
		SceneChange.FadeInOut("Game");
	}
}
