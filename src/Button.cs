using UnityEngine;

/// <summary>
/// A toggle on the table: a tap flips its state and sends its message, with itself, to the cue.
/// </summary>
public class Button : MonoBehaviour
{
	public bool state;

	[SerializeField]
	private string message = string.Empty;
	[SerializeField]
	private CueController cueController;

	public void Tap()
	{
		state = !state;
		cueController.SendMessage(message, this);
	}
}
