using UnityEngine;

/// <summary>
/// The CPU player: picks a ball it may hit first and the pocket nearest it, aims the cue through the
/// ghost ball, and shoots through CueController as a player's shot goes.
/// </summary>
public class LogicAI
{
	/// <summary>
	/// Power of the CPU's shots, as a share of the longest draw.
	/// </summary>
	private const float Power = 0.6f;

	public TargetsAI targetsAI;

	public void Shot(CueController cueController)
	{
		BallController target = ChooseBall(cueController);
		if (target != null)
		{
			Vector3 ballPos = target.transform.position;
			Vector3 pocket = ChoosePocket(ballPos);
			// The cue ball must meet the target one ball's width behind it on the line to the pocket.
			Vector3 ghost = ballPos + (ballPos - pocket).normalized * (2f * cueController.ballRadius);
			ghost.y = ballPos.y;
			cueController.cuePivot.LookAt(ghost + cueController.ballRadius * Vector3.up);
		}

		cueController.cueDisplacement = Power * cueController.cueMaxDisplacement;
		cueController.CheckShotCue();
		// Takes the shot's velocity from the aim and power just set, as the player's release does.
		cueController.OnDrawLinesAndSphere();
	}

	private BallController ChooseBall(CueController cueController)
	{
		BallController any = null;
		foreach (BallController ball in cueController.ballControllers)
		{
			if (ball == null || ball.isMain || ball.ballIsOut)
			{
				continue;
			}
			if (cueController.gameManager.IsLegalTarget(ball, false))
			{
				return ball;
			}
			any = any ?? ball;
		}
		return any;
	}

	private Vector3 ChoosePocket(Vector3 ballPos)
	{
		Vector3 best = ballPos;
		float distance = float.MaxValue;
		if (targetsAI != null)
		{
			foreach (Target target in targetsAI.targets)
			{
				if (target == null)
				{
					continue;
				}
				float d = Vector3.Distance(target.transform.position, ballPos);
				if (d < distance)
				{
					distance = d;
					best = target.transform.position;
				}
			}
		}
		return best;
	}
}
