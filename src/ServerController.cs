using System;
using UnityEngine;

/// <summary>
/// Lives from the title on and holds the game's session: whose turn it is and the players' names.
/// serverController is the session of a game between two sides (the CPU, or two players on one
/// device) and of the menus; GameManager clears it while a stage is played alone, so the table plays
/// without turns.
/// </summary>
public class ServerController : MonoBehaviour
{
	public static ServerController serverController;
	public static LogicAI logicAI = new LogicAI();

	/// <summary>
	/// The controller itself, also while a stage is played.
	/// </summary>
	public static ServerController Instance { get; private set; }

	public MasterServerGUI masterServerGUI;
	public ServerMessenger serverMessenger;

	public bool isMyQueue = true;
	public int myNetworkPlayer;
	public int otherNetworkPlayer;
	public string myName = string.Empty;
	public string otherName = string.Empty;
	public bool isServerClientArchitecture;

	public event Action<bool> OnChangeQueueEvent;

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		Instance = serverController = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Gives the turn to this side (true) or the other; against the CPU, its turn starts its shot.
	/// </summary>
	public void ChangeQueue(bool myTurn)
	{
		isMyQueue = myTurn;
		if (OnChangeQueueEvent != null)
		{
			OnChangeQueueEvent(myTurn);
		}
		if (MenuControllerGenerator.controller.playWithAI && !myTurn)
		{
			serverMessenger.ShotWithAI();
		}
	}

	/// <summary>
	/// Sends a call to the other side's device. Against the CPU or on one device there is no remote
	/// peer, so nothing is sent.
	/// </summary>
	public void SendRPCToServer(string method, int target, params object[] args)
	{
	}
}
