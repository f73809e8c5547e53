// Stand-in for the engine's networking (UnityEngine.Networking, WWWForm): a form is posted with a real
// HTTP request, and the request is done at the start of the frame after its reply arrives.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get; internal set; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

		/// <summary>
		/// Every request times out after 10 seconds, while the engine's default timeout of 0 lets a
		/// request wait without limit.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static readonly List<UnityWebRequest> inFlight = new List<UnityWebRequest>();
		WWWForm form;
		Task<HttpResponseMessage> task;
		UnityWebRequestAsyncOperation operation;

		public string url { get; set; }
		public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
		public bool isDone { get; private set; }
		public Result result { get; private set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isNetworkError { get { return result == Result.ConnectionError; } }
		public bool isHttpError { get { return result == Result.ProtocolError; } }

		public static UnityWebRequest Post(string uri, WWWForm form) { return new UnityWebRequest { url = uri, form = form }; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			operation = new UnityWebRequestAsyncOperation();
			try
			{
				task = client.PostAsync(url, new FormUrlEncodedContent(form.fields));
			}
			catch (Exception e)
			{
				task = Task.FromException<HttpResponseMessage>(e);
			}
			lock (inFlight) inFlight.Add(this);
			return operation;
		}

		/// <summary>Waits for the replies of the requests in flight and marks them done; the engine calls it at the start of each frame.</summary>
		internal static void Deliver()
		{
			List<UnityWebRequest> requests;
			lock (inFlight) { requests = new List<UnityWebRequest>(inFlight); inFlight.Clear(); }
			// Finish blocks until each reply has arrived, so a slow server stalls the frame here,
			// while the engine never blocks the frame on a request.
			foreach (UnityWebRequest r in requests) r.Finish();
		}

		void Finish()
		{
			try
			{
				HttpResponseMessage response = task.GetAwaiter().GetResult();
				responseCode = (long)response.StatusCode;
				downloadHandler.text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
				if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode;
			}
			catch (Exception e)
			{
				result = Result.ConnectionError;
				error = e.GetBaseException().Message;
			}
			isDone = true;
			operation.Finish();
		}

		public void Dispose() { }
	}
}
