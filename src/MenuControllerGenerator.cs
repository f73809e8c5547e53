using UnityEngine;

/// <summary>
/// Lives from the title on and holds how the table is played: against the CPU, by two players on
/// one device, and whether the cue can be turned and controlled now.
/// </summary>
public class MenuControllerGenerator : MonoBehaviour
{
	public static MenuControllerGenerator controller;

	public bool playWithAI;
	public bool hotseat;
	public bool canControlCue;
	public bool canRotateCue;
	public bool isTouchScreen;

	private void Awake()
	{
		if (controller != null && controller != this)
		{
			Destroy(gameObject);
			return;
		}

		controller = this;
		DontDestroyOnLoad(gameObject);
	}
}
