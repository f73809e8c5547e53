using UnityEngine;

/// <summary>
/// The cue's state: balls in motion, the cue ball in hand, or the cue ball being moved; each frame it
/// runs CueController's step for the state.
/// </summary>
public class CueFSMController : MonoBehaviour
{
	private enum State
	{
		None,
		InMove,
		MoveInTable,
		MoveBall,
	}

	[SerializeField]
	private CueController cueController;

	private State state = State.None;

	public bool inMove { get { return state == State.InMove; } }

	public void setInMove() { state = State.InMove; }
	public void setMoveInTable() { state = State.MoveInTable; }
	public void setMoveBall() { state = State.MoveBall; }

	private void Update()
	{
		if (!cueController.enabled)
		{
			return;
		}

		switch (state)
		{
		case State.InMove:
			cueController.InMove();
			break;
		case State.MoveInTable:
			cueController.MoveInTable();
			break;
		case State.MoveBall:
			cueController.MoveBall();
			break;
		}
	}
}
