// Stand-in for the AppLovin ad SDK, an ad service: initializing does nothing more than remember it.
public static class AppLovin
{
	public static bool Initialized { get; private set; }
	public static void InitializeSdk() { Initialized = true; }
}
