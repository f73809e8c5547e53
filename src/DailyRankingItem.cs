/*
 * Fills one ranking row from a RankingDto given to SetData, and keeps that DTO for Tap. A tap asks
 * the server for the tapped player's play log and passes it to ShowProfile. ShowProfile combines
 * the 8-ball and 9-ball figures and opens profileManager. SetData must run before Tap, or the tap
 * does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CF.Json;

/// <summary>
/// One ranking row; a tap opens that player's profile with their play log.
/// </summary>
public class DailyRankingItem : MonoBehaviour
{
	[Serializable]
	public class PlaylogJson : JsonBase
	{
		public string playlog;
	}

	[SerializeField]
	private Text rankText;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text scoreText;
	[SerializeField]
	private Image medalImage;
	[SerializeField]
	private List<Sprite> medalSpriteList = new List<Sprite>();
	[SerializeField]
	private ProfileManager profileManager;

	private StageManager.DailyRankingJson.RankingDto rankingDto;

	public void SetData(StageManager.DailyRankingJson.RankingDto rankingDto)
	{
		this.rankingDto = rankingDto;
		// A null DTO is still stored, so later taps do nothing, but the texts keep their previous
		// values.
		if (rankingDto == null)
		{
			return;
		}

		rankText.text = RankText();
		nameText.text = rankingDto.name;
		scoreText.text = rankingDto.score.ToString();
		medalImage.sprite = MedalSprite();
		medalImage.gameObject.SetActive(medalImage.sprite != null);
	}

	private string RankText()
	{
		// A rank of 0 or less shows "-" instead.
		return rankingDto.rank > 0 ? rankingDto.rank.ToString() : "-";
	}

	private Sprite MedalSprite()
	{
		// Medal 1 maps to the first sprite, so medal 3 gives index 2; a medal of 0 or one past the
		// list gives null, which hides the image.
		int index = rankingDto.medal - 1;
		return (index >= 0 && index < medalSpriteList.Count) ? medalSpriteList[index] : null;
	}

	public void Tap()
	{
		if (rankingDto == null || string.IsNullOrEmpty(rankingDto.publicId))
		{
			return;
		}

		ButtonSound.PlayStatic(false);
		// The lambda captures this local, so the reply is shown for the row that was tapped.
		StageManager.DailyRankingJson.RankingDto dto = rankingDto;
		// A missing play log is parsed as an empty string.
		new JsonController<PlaylogJson>(URL.GetUserPlaylog, (PlaylogJson json) => ShowProfile(dto, json.playlog ?? string.Empty), null
			, "generate_id", MainManager.User.GenerateId
			, "public_id", dto.publicId
			, "app_ver", GameData.AppVer);
	}

	/// <summary>
	/// The profile counts 8-ball and 9-ball games together.
	/// </summary>
	private void ShowProfile(StageManager.DailyRankingJson.RankingDto dto, string playlog)
	{
		int playCount = 0, winCount = 0, winStreakMax = 0;
		foreach (PlaylogManager.GameMode gameMode in new[] { PlaylogManager.GameMode.Ball8, PlaylogManager.GameMode.Ball9 })
		{
			playCount += PlaylogManager.GetPlayLogFromString(gameMode, PlaylogManager.Type.PlayCount, playlog);
			winCount += PlaylogManager.GetPlayLogFromString(gameMode, PlaylogManager.Type.WinCount, playlog);
			// The streak takes the larger value rather than a sum: 4 in 8-ball and 6 in 9-ball
			// gives 6.
			winStreakMax = Mathf.Max(winStreakMax, PlaylogManager.GetPlayLogFromString(gameMode, PlaylogManager.Type.WinStreakMax, playlog));
		}

		profileManager.Show(MedalSprite(), dto.name, RankText(), dto.score.ToString(), dto.point,
			playCount.ToString(), winCount.ToString(), PlaylogManager.CalcRate(playCount, winCount), winStreakMax.ToString());
	}
}
