using System;
using CF.Json;
using UnityEngine;

namespace CF
{
	/// <summary>
	/// Server reply to register and login.
	/// </summary>
	[Serializable]
	public class UserJson : JsonBase
	{
		[Serializable]
		public class UserDto
		{
			public string generateId;
			public string publicId;
		}

		public UserDto user;
		// 1 when this login is the first of the day.
		public int loginBonus;
	}

	/// <summary>
	/// The player's account on the server. GenerateId is kept in PlayerPrefs and is empty until the
	/// first register answers.
	/// </summary>
	public class User
	{
		private const string GenerateIdKey = "CF.User.GenerateIdKey";

		public string GenerateId
		{
			get { return PlayerPrefs.GetString(GenerateIdKey, string.Empty); }
			private set
			{
				PlayerPrefs.SetString(GenerateIdKey, value);
				PlayerPrefs.Save();
			}
		}

		public void Register(Action<UserJson> success)
		{
			new JsonController<UserJson>(JALNEDOR.Url.User("Register"), (UserJson json) =>
			{
				if (json.user == null || string.IsNullOrEmpty(json.user.generateId))
				{
					return;
				}
				GenerateId = json.user.generateId;
				success(json);
			}, null
			, "language", Application.systemLanguage.ToString()
			, "model", SystemInfo.deviceModel
			, "app_ver", Application.version);
		}

		public void Login(Action<UserJson> success)
		{
			new JsonController<UserJson>(JALNEDOR.Url.User("Login"), success, null
			, "generate_id", GenerateId
			, "app_ver", Application.version);
		}
	}

	/// <summary>
	/// Tells the server where a user came from.
	/// </summary>
	public class Referrer
	{
		public void SendReferrerTypeUser(string generateId)
		{
			new JsonController<JsonBase>(JALNEDOR.Url.User("Referrer"), null, null
			, "generate_id", generateId
			, "type", "user");
		}
	}
}
