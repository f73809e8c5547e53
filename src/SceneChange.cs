/*
 * Static shortcuts that start a scene transition through SceneLoader with a new fade overlay. The
 * FadeIn variants call FirstScene, which loads at once behind an opaque screen and then fades it
 * away, while the FadeInOut variants fade to opaque before loading, either synchronously or
 * asynchronously.
 */
using UnityEngine;

public class SceneChange 
{
	public static void FadeIn (int sceneBuildIndex)
    {
		SceneLoader.FirstScene (sceneBuildIndex, CreateSceneChangeFadeInOut());
	}

	public static void FadeIn (string sceneName)
    {
		SceneLoader.FirstScene (sceneName, CreateSceneChangeFadeInOut());
	}

	public static void FadeInAsync (int sceneBuildIndex)
    {
		SceneLoader.FirstScene (sceneBuildIndex, CreateSceneChangeFadeInOut());
	}

	public static void FadeInAsync (string sceneName)
    {
		SceneLoader.FirstScene (sceneName, CreateSceneChangeFadeInOut());
	}

	public static void FadeInOut (int sceneBuildIndex)
    {
		SceneLoader.ChangeScene (sceneBuildIndex, CreateSceneChangeFadeInOut());
	}

	public static void FadeInOut (string sceneName)
    {
		SceneLoader.ChangeScene (sceneName, CreateSceneChangeFadeInOut());
	}

	public static void FadeInOutAsync (int sceneBuildIndex)
    {
		SceneLoader.ChangeSceneAsync (sceneBuildIndex, CreateSceneChangeFadeInOut());
	}

	public static void FadeInOutAsync (string sceneName)
    {
		SceneLoader.ChangeSceneAsync (sceneName, CreateSceneChangeFadeInOut());
	}

	private static global::SceneChangeEffect.FadeInOut CreateSceneChangeFadeInOut()
    {
		// Each call instantiates a new overlay from the Resources prefab and deactivates it, so it
		// stays hidden until the loader calls LoadFirst or LoadStart.
		Object obj = Resources.Load ("SceneChangeEffect/FadeInOut");
		GameObject gameObject = GameObject.Instantiate (obj) as GameObject;

		gameObject.SetActive (false);
		return gameObject.GetComponent<global::SceneChangeEffect.FadeInOut> ();
	}
}
