/*
 * Leaves the title screen about two seconds after start, or sooner through NextScene, with
 * nextScene preventing a second transition. If the tutorial is pending and not disabled, training
 * starts with stage -1. Otherwise the tutorial flag is cleared and the scene fades to
 * PracticeSelect.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleManager : MonoBehaviour
{
	public	static bool					GameStart                   = false;

	private bool						nextScene                   = false;
	private float autoSceneChangeTimer = 2.0f;
	
	void Update()
	{
		if ( autoSceneChangeTimer > 0f )
		{
			autoSceneChangeTimer -= Time.deltaTime;

			if ( autoSceneChangeTimer <= 0f )
			{
				NextScene ();
			}
		}
	}

	public void NextScene()
	{
		if ( nextScene )
		{
			return;
		}

		nextScene	= true;

		GameStart					= true;

		if ( SaveData.Tutorial && ! SaveData.TutorialInvalid )
		{
			StageManager.StageNo		= -1;
			StageManager.ModeStage	    = true;
			ServerController.serverController .masterServerGUI .Training ();
		}
		else
		{
			SaveData.Tutorial	= false;
			SceneChange.FadeInOut( "PracticeSelect" );
		}
	}
}
