/*
 * Entry point for scene loads. A null effect loads directly through SceneManager, while a given
 * effect hands the request to a single SceneLoaderThread component on a persistent GameObject
 * created on first use. ChangeScene and ChangeSceneAsync ignore calls made while a transition is
 * running; FirstScene does not check and restarts any transition in progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneLoader 
{
	private static SceneLoaderThread sceneLoaderThread;
	private static SceneLoaderThread SceneLoaderThread
    {
		get
        {
			// Created lazily and kept across scene loads, so every call shares the same loader;
			// reading IsActive also creates it if needed.
			if (sceneLoaderThread == null)
            {
				GameObject gameObject = new GameObject ("SceneLoaderThread");
				GameObject.DontDestroyOnLoad (gameObject);
				sceneLoaderThread = gameObject.AddComponent<SceneLoaderThread> ();
			}
			return sceneLoaderThread;
		}
	}

	public static bool IsActive
    {
		get 
		{
			return SceneLoaderThread.IsActive;
		}
	}

	public static void FirstScene (int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent = null)
    {
		if (iSceneLoadEvent == null) 
		{
			SceneManager.LoadScene (sceneBuildIndex, LoadSceneMode.Single);
		}
		else 
		{
			SceneLoaderThread.FirstScene (sceneBuildIndex, iSceneLoadEvent);
		}
	}

	public static void FirstScene (string sceneName, ISceneLoadEvent iSceneLoadEvent = null)
    {
		if (iSceneLoadEvent == null)
        {
			SceneManager.LoadScene (sceneName, LoadSceneMode.Single);
		}
		else
        {
			SceneLoaderThread.FirstScene (sceneName, iSceneLoadEvent);
		}
	}

	public static void ChangeScene (int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent = null)
    {
		// A request made during a transition is dropped without loading anything.
		if (SceneLoaderThread.IsActive) 
		{
			return;
		}
		if (iSceneLoadEvent == null)
        {
			SceneManager.LoadScene (sceneBuildIndex, LoadSceneMode.Single);
		} 
		else 
		{
			SceneLoaderThread.ChangeScene (sceneBuildIndex, iSceneLoadEvent);
		}
	}

	public static void ChangeScene (string sceneName, ISceneLoadEvent iSceneLoadEvent = null)
    {
		if (SceneLoaderThread.IsActive)
        {
			return;
		}
		if (iSceneLoadEvent == null)
        {
			SceneManager.LoadScene (sceneName, LoadSceneMode.Single);
		}
		else
        {
			SceneLoaderThread.ChangeScene (sceneName, iSceneLoadEvent);
		}
	}

	public static void ChangeSceneAsync (int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent = null)
    {
		if (SceneLoaderThread.IsActive) 
		{
			return;
		}
		if (iSceneLoadEvent == null)
        {
			// Without an effect the async load runs with activation allowed and nothing tracks it,
			// so IsActive stays false.
			SceneManager.LoadSceneAsync (sceneBuildIndex, LoadSceneMode.Single);
		}
		else
        {
			SceneLoaderThread.ChangeSceneAsync (sceneBuildIndex, iSceneLoadEvent);
		}
	}

	public static void ChangeSceneAsync (string sceneName, ISceneLoadEvent iSceneLoadEvent = null)
    {
		if (SceneLoaderThread.IsActive)
        {
			return;
		}
		if (iSceneLoadEvent == null) 
		{
			SceneManager.LoadSceneAsync (sceneName, LoadSceneMode.Single);
		}
		else
        {
			SceneLoaderThread.ChangeSceneAsync (sceneName, iSceneLoadEvent);
		}
	}
}
