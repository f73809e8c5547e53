/*
 * Plays the button, cancel and decision sound effects.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour {
	/// <summary>
	/// Set on the first frame, so the instance methods stay silent until the component has updated
	/// once, while the static ones always play.
	/// </summary>
	private bool update;
	private void Update()
	{
		update = true;
	}
	public void Play(bool cancel){
		if(!update) return;
		PlayStatic(cancel);
	}
	public static void PlayStatic(bool cancel){
		if (cancel) {
			SoundManager.PlaySe ("cancel2", false);
		} else {
			SoundManager.PlaySe ("button2", false);
		}
	}

	public void Decision(){
		if(!update) return;
		DecisionStatic();
	}
	public static void DecisionStatic(){
		SoundManager.PlaySe ("decision3", false);
	}
}
