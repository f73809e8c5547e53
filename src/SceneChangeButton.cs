/*
 * Lets a UI event switch to the named scene with a fade.
 */
using UnityEngine;

public class SceneChangeButton : MonoBehaviour 
{
	public void LoadScene(string scenename)
    {
		SceneChange.FadeInOut (scenename);
	}
}
