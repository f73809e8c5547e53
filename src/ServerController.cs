using UnityEngine;

/// <summary>
/// Lives from the title on and holds the game's session: how a table game is started.
/// </summary>
public class ServerController : MonoBehaviour
{
	public static ServerController serverController;

	public MasterServerGUI masterServerGUI;

	private void Awake()
	{
		if (serverController != null && serverController != this)
		{
			Destroy(gameObject);
			return;
		}

		serverController = this;
		DontDestroyOnLoad(gameObject);
	}
}
