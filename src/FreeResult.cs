using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result of an 8-ball or 9-ball game: who won, logged in the play log, then home or the same
/// game again.
/// </summary>
public class FreeResult : MonoBehaviour
{
	[SerializeField]
	private Text resultText;
	[SerializeField]
	private SecondRateDialog secondRateDialog;

	/// <summary>
	/// Logs a play, the win or loss with its turns, and for a win a break run-out and a break ace.
	/// </summary>
	public void Show(bool player1Win, int moveNumTotal, bool breakRunOut, bool breakAce)
	{
		gameObject.SetActive(true);
		if (MenuControllerGenerator.controller.hotseat)
		{
			resultText.text = player1Win ? "PLAYER 1 WIN" : "PLAYER 2 WIN";
		}
		else
		{
			resultText.text = player1Win ? "YOU WIN" : "YOU LOSE";
		}

		PlaylogManager.SetPlayLogSaveAdd(PlaylogManager.Type.PlayCount, 1);
		PlaylogManager.SetPlayLogSaveAdd(player1Win ? PlaylogManager.Type.WinCount : PlaylogManager.Type.LoseCount, 1, moveNumTotal);
		if (player1Win && breakRunOut)
		{
			PlaylogManager.SetPlayLogSaveAdd(PlaylogManager.Type.BreakRunOut, 1);
		}
		if (player1Win && breakAce)
		{
			PlaylogManager.SetPlayLogSaveAdd(PlaylogManager.Type.BreakAce, 1);
		}
		SoundManager.PlaySe("result");

		secondRateDialog.RateCheck(player1Win ? 0 : 1);
	}

	public void GoHome()
	{
		GameManager.GoHomePoolMaster();
	}

	public void PlayAgain()
	{
		GameManager.PlayAgainPoolMaster();
	}
}
