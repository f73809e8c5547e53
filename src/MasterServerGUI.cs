using UnityEngine;

/// <summary>
/// Starts a table game on this device: a stage alone, or 8-ball or 9-ball against the CPU or between
/// two players on one device.
/// </summary>
public class MasterServerGUI : MonoBehaviour
{
	/// <summary>
	/// Whether this side breaks; sent with the play history as play_order.
	/// </summary>
	public static bool First = true;

	/// <summary>
	/// Set once a game on this device has started.
	/// </summary>
	public bool training;

	/// <summary>
	/// Starts a table game from the current settings and loads the Game scene.
	/// </summary>
	public void Training()
	{
		ServerController server = ServerController.Instance;
		bool stage = StageManager.ModeStage;

		MenuControllerGenerator.controller.playWithAI = !stage && SaveData.CPU;
		MenuControllerGenerator.controller.hotseat = !stage && !SaveData.CPU;

		// A stage is always broken by the player; otherwise who breaks is drawn.
		First = stage || Random.Range(0, 2) == 0;
		server.isMyQueue = First;
		server.myName = SaveData.CPU ? "You" : "Player 1";
		server.otherName = SaveData.CPU ? "CPU" : "Player 2";

		training = true;
		SceneChange.FadeInOut("Game");
	}
}
