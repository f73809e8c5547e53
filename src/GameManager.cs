using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The 8-ball and 9-ball rules between shots: groups, the first ball hit, cushions, fouls and ball in
/// hand, whose turn comes next, and the end of a game when the 8 (or the 9) drops. The flags are
/// read and reset by CueController when the balls come to rest.
/// </summary>
public class GameManager : MonoBehaviour
{
	[SerializeField]
	private CueController cueController;
	[SerializeField]
	private GameObject gameInfo;
	[SerializeField]
	private Text gameInfoLabel;
	[SerializeField]
	private GameObject gameInfoError;
	[SerializeField]
	private Text gameInfoErrorLabel;

	/// <summary>
	/// This side's group: 1 the solids, -1 the stripes, 0 while the table is open. In 9-ball 1 is the
	/// side whose turn it is.
	/// </summary>
	public int ballType;
	public bool tableIsOpened = true;
	/// <summary>
	/// Only the black is left to this side (other: to the other side); the after flags hold it as at
	/// the start of the shot.
	/// </summary>
	public bool remainedBlackBall;
	public bool otherRemainedBlackBall;
	public bool afterRemainedBlackBall;
	public bool afterOtherRemainedBlackBall;
	public bool isFirstShot = true;
	/// <summary>
	/// Object balls driven to a cushion on the break; fewer than four is an illegal break.
	/// </summary>
	public int firstShotHitCount;
	[System.NonSerialized]
	public BallController firstHitBall;
	/// <summary>
	/// No ball reached a cushion or a pocket after the first contact.
	/// </summary>
	public bool noCushion = true;
	/// <summary>
	/// A foul: the other side gets the ball in hand. Cleared by a legal first contact.
	/// </summary>
	public bool setMoveInTable = true;
	/// <summary>
	/// The turn passes unless this side pockets a ball of its own.
	/// </summary>
	public bool needToChangeQueue = true;
	public bool needToForceChangeQueue;
	public bool blackBallInHolle;
	public bool otherBlackBallInHolle;
	public bool mainBallIsOut;
	public bool otherMainBallIsOut;
	public bool ballsInMove;
	public bool calculateShotTime;
	public string gameInfoErrorText = string.Empty;
	public bool gameOver;

	private bool blackBallLegal;

	/// <summary>
	/// A stage is played alone, without the session's turns, until the table is left.
	/// </summary>
	private void Awake()
	{
		ServerController.serverController = StageManager.ModeStage ? null : ServerController.Instance;
	}

	private void OnDestroy()
	{
		ServerController.serverController = ServerController.Instance;
	}

	/// <summary>
	/// With no remote side the table starts at once; against the CPU, the CPU breaks when it was drawn.
	/// </summary>
	private void Start()
	{
		if (!ServerController.serverController)
		{
			return;
		}
		cueController.enabled = true;
		if (MenuControllerGenerator.controller.playWithAI && !ServerController.serverController.isMyQueue)
		{
			ServerController.serverController.serverMessenger.ShotWithAI();
		}
	}

	private bool Ball9 { get { return cueController.gameMode == CueController.GameMode.Ball9; } }

	/// <summary>
	/// Whether the side may hit the ball first: the lowest ball in 9-ball; in 8-ball any but the black
	/// on an open table, else its own group, or the black once only the black is left.
	/// </summary>
	public bool IsLegalTarget(BallController ball, bool mine)
	{
		if (Ball9)
		{
			return ball.id == cueController.nowBallId;
		}
		if (tableIsOpened)
		{
			return !ball.isBlack;
		}
		if (mine ? afterRemainedBlackBall : afterOtherRemainedBlackBall)
		{
			return ball.isBlack;
		}
		return !ball.isBlack && ball.ballType == Group(mine);
	}

	private int Group(bool mine)
	{
		return mine ? ballType : -ballType;
	}

	public void OnFirstHit(BallController ball)
	{
		firstHitBall = ball;
		if (IsLegalTarget(ball, ServerController.serverController.isMyQueue))
		{
			setMoveInTable = false;
		}
		else if (Ball9)
		{
			gameInfoErrorText = "hit the wrong ball first";
			cueController.Set9BallFoul();
		}
		else if (!tableIsOpened)
		{
			gameInfoErrorText = "hit the wrong ball first";
			needToForceChangeQueue = true;
		}
	}

	public void OnCushion(BallController ball)
	{
		if (isFirstShot && !ball.isMain)
		{
			firstShotHitCount++;
		}
		if (firstHitBall != null)
		{
			noCushion = false;
		}
	}

	public void OnBallInPocket(BallController ball)
	{
		bool mine = ServerController.serverController.isMyQueue;
		if (ball.isMain)
		{
			if (mine) mainBallIsOut = true; else otherMainBallIsOut = true;
			needToChangeQueue = true;
			needToForceChangeQueue = true;
			setMoveInTable = true;
			gameInfoErrorText = "potted the cue ball";
			return;
		}

		noCushion = false;
		if (ball.isBlack)
		{
			if (mine) blackBallInHolle = true; else otherBlackBallInHolle = true;
			// The black wins on a legal shot: on the break or once only the black was left (any time
			// for the 9).
			blackBallLegal = !setMoveInTable && (Ball9 || isFirstShot || (mine ? afterRemainedBlackBall : afterOtherRemainedBlackBall));
			needToChangeQueue = !blackBallLegal;
			return;
		}

		if (Ball9)
		{
			needToChangeQueue = false;
			return;
		}

		// The first ball pocketed decides the groups.
		if (tableIsOpened)
		{
			tableIsOpened = false;
			ballType = mine ? ball.ballType : -ball.ballType;
		}
		if (ball.ballType == Group(mine))
		{
			needToChangeQueue = false;
		}
		remainedBlackBall = Cleared(ballType);
		otherRemainedBlackBall = Cleared(-ballType);
	}

	private bool Cleared(int group)
	{
		foreach (BallController ball in cueController.ballControllers)
		{
			if (ball != null && !ball.isMain && !ball.isBlack && !ball.ballIsOut && ball.ballType == group)
			{
				return false;
			}
		}
		return true;
	}

	public void ShowGameInfo(string text)
	{
		gameInfoLabel.text = text;
		gameInfo.SetActive(true);
	}

	public void HideGameInfo()
	{
		gameInfo.SetActive(false);
	}

	public void ShowGameInfoError(string text, float time, bool isMyQueue)
	{
		if (isMyQueue)
		{
			PlaylogManager.SetPlayLogSaveAdd(PlaylogManager.Type.FoulCount, 1);
		}
		gameInfoErrorLabel.text = text;
		gameInfoError.SetActive(true);
		StopCoroutine("WaitAndHideGameInfoError");
		StartCoroutine("WaitAndHideGameInfoError", time);
	}

	private IEnumerator WaitAndHideGameInfoError(float time)
	{
		yield return new WaitForSeconds(time);
		HideGameInfoError();
	}

	public void HideGameInfoError()
	{
		gameInfoError.SetActive(false);
	}

	public void StartCalculateShotTime()
	{
		calculateShotTime = true;
	}

	/// <summary>
	/// The black has dropped and the balls are at rest: the game ends. The side that pocketed it wins
	/// on a legal shot without a scratch, and loses otherwise.
	/// </summary>
	public void ActivateMenuButtons(bool active)
	{
		if (!active || gameOver)
		{
			return;
		}

		gameOver = true;
		bool legal = blackBallLegal && !mainBallIsOut && !otherMainBallIsOut;
		cueController.FreeResultShow(blackBallInHolle == legal, blackBallInHolle);
	}

	/// <summary>
	/// Leaves the table: after a stage to stage select (Next) or Customize, else to the menu.
	/// </summary>
	public static void GoHomePoolMaster()
	{
		string sceneName = "PracticeSelect";
		if (StageManager.ModeStage && StageManager.NextTap)
		{
			sceneName = "StageSelect";
		}
		if (StageManager.CustomizeTap)
		{
			EscapeManager.StageSelect = StageManager.ModeStage;
			sceneName = "Customize";
		}
		StageManager.NextTap = false;
		StageManager.CustomizeTap = false;

		SceneChange.FadeInOut(sceneName);
	}

	/// <summary>
	/// The same game again.
	/// </summary>
	public static void PlayAgainPoolMaster()
	{
		ServerController.Instance.masterServerGUI.Training();
	}
}
