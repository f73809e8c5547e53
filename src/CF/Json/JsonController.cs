using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace CF.Json
{
	/// <summary>
	/// Base of every server reply.
	/// </summary>
	[Serializable]
	public class JsonBase
	{
	}

	/// <summary>
	/// Posts name/value pairs as a form to url and parses the reply as T. Success gets the reply;
	/// failure runs when the request fails or the reply can't be read. Either may be null.
	/// </summary>
	public class JsonController<T> where T : JsonBase
	{
		private readonly Action<T> _success;
		private readonly Action _failure;

		public JsonController(string url, Action<T> success, Action failure, params object[] nameValuePairs)
		{
			_success = success;
			_failure = failure;

			WWWForm form = new WWWForm();
			for (int i = 0; i + 1 < nameValuePairs.Length; i += 2)
			{
				object value = nameValuePairs[i + 1];
				form.AddField(nameValuePairs[i].ToString(), value == null ? string.Empty : value.ToString());
			}

			JsonRunner.Instance.StartCoroutine(Send(url, form));
		}

		private IEnumerator Send(string url, WWWForm form)
		{
			UnityWebRequest request = UnityWebRequest.Post(url, form);
			yield return request.SendWebRequest();

			T json = null;
			if (!request.isNetworkError && !request.isHttpError && !string.IsNullOrEmpty(request.downloadHandler.text))
			{
				try
				{
					json = JsonUtility.FromJson<T>(request.downloadHandler.text);
				}
				catch (Exception e)
				{
					Debug.LogError("JsonController " + url + " : " + e.Message);
				}
			}
			else
			{
				Debug.LogError("JsonController " + url + " : " + request.error);
			}
			request.Dispose();

			if (json == null)
			{
				if (_failure != null) _failure();
			}
			else if (_success != null)
			{
				_success(json);
			}
		}
	}

	/// <summary>
	/// Runs the requests' coroutines; made on first use and kept across scene loads.
	/// </summary>
	public class JsonRunner : MonoBehaviour
	{
		private static JsonRunner _instance;

		public static JsonRunner Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject gameObject = new GameObject("JsonRunner");
					DontDestroyOnLoad(gameObject);
					_instance = gameObject.AddComponent<JsonRunner>();
				}
				return _instance;
			}
		}
	}
}
