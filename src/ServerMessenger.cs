using System.Collections;
using UnityEngine;

/// <summary>
/// Carries the game's turns: the CPU's shots, and the start of play on the other side's device.
/// </summary>
public class ServerMessenger : MonoBehaviour
{
	private bool aiShot;

	/// <summary>
	/// The CPU takes its shot once the table has come to rest; outside its turn it does nothing.
	/// </summary>
	public void ShotWithAI()
	{
		if (aiShot || ServerController.serverController.isMyQueue)
		{
			return;
		}

		StartCoroutine(WaitAndShotWithAI());
	}

	private IEnumerator WaitAndShotWithAI()
	{
		aiShot = true;
		CueController cueController = FindObjectOfType<CueController>();
		while (cueController != null && (!cueController.enabled || !cueController.allIsSleeping || cueController.ballIsOut || cueController.shotingInProgress))
		{
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		aiShot = false;

		GameManager gameManager = FindObjectOfType<GameManager>();
		if (cueController != null && !gameManager.gameOver && !ServerController.serverController.isMyQueue)
		{
			ServerController.logicAI.Shot(cueController);
		}
	}

	/// <summary>
	/// Tells the other side's device that play starts once this side is ready.
	/// </summary>
	public IEnumerator WaitAndSendOnClientStartPlay(bool myTurn)
	{
		yield return new WaitForSeconds(0.5f);
		ServerController.serverController.SendRPCToServer("OnClientStartPlay", ServerController.serverController.otherNetworkPlayer, myTurn);
	}
}
