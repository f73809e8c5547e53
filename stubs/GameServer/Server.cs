// Stand-in for the game's server: plain and in memory, an HttpListener on a free loopback port with one
// handler per endpoint that the game posts to; form fields in, JSON in the shape of the game's Json
// classes out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public sealed partial class Server : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, Func<Dictionary<string, string>, object>> handlers = new Dictionary<string, Func<Dictionary<string, string>, object>>();
		/// <summary>Held while a request is taken; read Requests and Users under it.</summary>
		public readonly object Gate = new object();

		/// <summary>The address the game's URLs start with; the host sets GAME_SERVER_URL to it.</summary>
		public string Url { get; private set; }

		/// <summary>Every request taken, oldest first: its path and form fields.</summary>
		public readonly List<KeyValuePair<string, Dictionary<string, string>>> Requests = new List<KeyValuePair<string, Dictionary<string, string>>>();

		public Server Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			new Thread(Listen) { IsBackground = true }.Start();
			return this;
		}

		void Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception e) { if (listener.IsListening) Console.Error.WriteLine("GameServer: " + e.Message); }
			}
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = pair.Split('=', 2);
				form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
			}
			Func<Dictionary<string, string>, object> handler;
			object reply = null;
			lock (Gate)
			{
				Requests.Add(new KeyValuePair<string, Dictionary<string, string>>(path, form));
				if (handlers.TryGetValue(path, out handler)) reply = handler(form);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply == null ? "" : JsonSerializer.Serialize(reply, new JsonSerializerOptions { IncludeFields = true }));
			context.Response.StatusCode = reply == null ? 404 : 200;
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			if (listener.IsListening) listener.Stop();
			listener.Close();
		}
	}
}
