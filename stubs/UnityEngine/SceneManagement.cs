// Stand-in for the engine's scene manager (UnityEngine.SceneManagement): the build list comes from the
// host; a load destroys what DontDestroyOnLoad does not keep and raises sceneLoaded, where the host
// builds the scene's objects.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal object target;
		public bool allowSceneActivation { get; set; } = true;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		internal void Finish() { progress = 1f; isDone = true; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public Scene(string name, int buildIndex, int handle) { this.name = name; this.buildIndex = buildIndex; this.handle = handle; }
		public string name { get; }
		public int buildIndex { get; }
		public int handle { get; }
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() { return Engine.ActiveScene; }
		public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex); }
		public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
		/// <summary>
		/// The mode is ignored in this stub, so an additive load acts as a single one; in Unity an
		/// additive load keeps the open scenes.
		/// </summary>
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Engine.RequestLoad(sceneBuildIndex); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(sceneName); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Engine.RequestLoadAsync(sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestLoadAsync(sceneName); }
		internal static void RaiseLoaded(Scene scene) { if (sceneLoaded != null) sceneLoaded(scene, LoadSceneMode.Single); }
		internal static void Reset() { sceneLoaded = null; }
	}
}
