using UnityEngine;

/// <summary>
/// URLを定義
/// </summary>
public static class URL
{
	/// <summary>
	/// Every endpoint is built from this base, so changing it moves all server calls. The setting
	/// GAME_SERVER_URL replaces it.
	/// </summary>
	public static string  AWSMain        { get { return System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://poolmaster.example/PoolMaster"; } }

	public static string  Save           { get { return AWSMain   + "/Save/Save"; } } //Serverにセーブ
	public static string  Restore        { get { return AWSMain   + "/Save/Restore"; } } //Serverからロード
	public static string  GetDailyStage  { get { return AWSMain   + "/DailyStage/GetDailyStage"; } } //Server
	public static string  SetDailyStageScore  { get { return AWSMain   + "/DailyStage/SetDailyStageScore"; } } //Server
	public static string  GetDailyRanking  { get { return AWSMain   + "/DailyStage/GetDailyRanking"; } } //Server
	public static string  GetUserPlaylog  { get { return AWSMain   + "/DailyStage/GetUserPlaylog"; } } //Server

	/// <summary>
	/// Playlog history endpoints; InsertHstItem records item grants such as stage unlocks.
	/// </summary>
	public static string  InsertHstPlay    { get { return AWSMain   + "/history/InsertHstPlay"; } } //Playlog
	public static string  InsertHstItem    { get { return AWSMain   + "/history/InsertHstItem"; } } //Playlog

	public static string  SetStar    { get { return AWSMain   + "/Star/SetStar"; } }
	public static string  GetStarRanking    { get { return AWSMain   + "/Star/GetStarRanking"; } }
}
