/// <summary>
/// アプリ情報
/// </summary>
public static class GameData
{
	/// <summary>
	/// The app version number sent to the server with saves and history.
	/// </summary>
	public const int AppVer = 11;
}
