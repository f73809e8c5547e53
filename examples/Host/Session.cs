using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Host
{
	/// <summary>
	/// One run of the game: points GAME_SERVER_URL at the game server's stand-in, boots the engine as the
	/// device does, and carries out typed commands.
	/// </summary>
	public sealed class Session : IDisposable
	{
		public readonly GameServer.Server Server;
		static readonly Assembly game = typeof(SceneChange).Assembly;
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public Session(GameServer.Server server)
		{
			Server = server;
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
			Application.version = "1.0.0";
			SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
			Engine.Boot(Scenes.BuildList, game);
		}

		/// <summary>Carries out one command line and returns what it prints.</summary>
		public string Run(string line)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return "";
			string[] args = words.Skip(1).ToArray();
			switch (words[0])
			{
				case "frames": Engine.Frames(int.Parse(args[0])); return "";
				case "call": return Call(args[0], args.Skip(1).ToArray());
				case "set": Set(args[0], string.Join(" ", args.Skip(1))); return "";
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[0])); return "";
				case "rest": foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Sleep(); return "";
				case "pocket": GameObject.Find(args[0]).SendMessage("OnTriggerEnter", GameObject.Find(args[1]).GetComponent<Collider>()); return "";
				case "hit": Hit(args[0], args[1]); return "";
				case "shot": Shot(float.Parse(args[0], CultureInfo.InvariantCulture)); return "";
				case "show": return Show();
				case "notifications": return string.Concat(CF.LocalNotification.Scheduled.Values.Select(n => n.id + " in " + n.delaySeconds + " s: " + n.title + " / " + n.message + "\n"));
				case "restore": lock (Server.Gate) Server.Users[MainManager.User.GenerateId].restore = true; return "";
				case "quit": Application.Quit(); return "";
				default: return "unknown command: " + words[0];
			}
		}

		/// <summary>
		/// A contact as the physics engine reports it: both get OnCollisionEnter, and the struck ball
		/// starts moving; "wall" is a cushion.
		/// </summary>
		static void Hit(string ball, string other)
		{
			Collider a = GameObject.Find(ball).GetComponent<Collider>();
			Collider b = GameObject.Find(other == "wall" ? "Cushion1" : other).GetComponent<Collider>();
			a.SendMessage("OnCollisionEnter", new Collision(b, new ContactPoint[0]));
			if (b.attachedRigidbody == null) return;
			b.SendMessage("OnCollisionEnter", new Collision(a, new ContactPoint[0]));
			b.attachedRigidbody.WakeUp();
		}

		/// <summary>
		/// A shot as the player takes it: a press on the power meter, a drag down of the given pixels,
		/// and the release, a frame each, then a frame for the cue to strike.
		/// </summary>
		static void Shot(float pixels)
		{
			Vector3 press = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
			Input.SetMouse(press, 0, true);
			((CueController)Find("CueController")).TouchPowerMeter();
			Engine.Frame();
			Input.SetMouse(press + pixels * Vector3.down, 0, true);
			Engine.Frame();
			Input.SetMouse(press + pixels * Vector3.down, 0, false);
			Engine.Frame();
			Engine.Frame();
		}

		/// <summary>The active scene, then each active Text with its object path.</summary>
		public static string Show()
		{
			StringBuilder text = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
			foreach (UnityEngine.UI.Text t in Object.FindObjectsOfType<UnityEngine.UI.Text>())
				if (t.enabled && !string.IsNullOrEmpty(t.text)) text.Append(Engine.PathOf(t.gameObject) + ": " + t.text + "\n");
			return text.ToString();
		}

		/// <summary>The scene's active component of the named type, as a button or SendMessage reaches it.</summary>
		public static Component Find(string typeName)
		{
			Type type = game.GetTypes().FirstOrDefault(t => t.Name == typeName || t.FullName == typeName);
			if (type == null) throw new ArgumentException("no type " + typeName);
			Component found = (Component)Object.FindObjectOfType(type);
			if (found == null) throw new ArgumentException("no active " + typeName);
			return found;
		}

		string Call(string target, string[] args)
		{
			int dot = target.LastIndexOf('.');
			Component c = Find(target.Substring(0, dot));
			MethodInfo m = c.GetType().GetMethods(Members).First(x => x.Name == target.Substring(dot + 1) && x.GetParameters().Length == args.Length);
			object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
			object result = m.Invoke(m.IsStatic ? null : c, values);
			if (result is IEnumerator) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			return m.ReturnType == typeof(void) || result is IEnumerator ? "" : result + "\n";
		}

		static void Set(string path, string value)
		{
			string[] parts = path.Split('.');
			object owner = Find(parts[0]);
			for (int i = 1; i < parts.Length; i++)
			{
				Type type = owner.GetType();
				FieldInfo f = null;
				for (Type t = type; t != null && f == null; t = t.BaseType) f = t.GetField(parts[i], Members);
				PropertyInfo p = f == null ? type.GetProperty(parts[i], Members) : null;
				if (i == parts.Length - 1)
				{
					if (f != null) f.SetValue(owner, Convert(value, f.FieldType));
					else p.SetValue(owner, Convert(value, p.PropertyType));
				}
				else owner = f != null ? f.GetValue(owner) : p.GetValue(owner);
			}
		}

		static object Convert(string text, Type type)
		{
			if (type == typeof(string)) return text;
			if (type.IsEnum) return Enum.Parse(type, text);
			return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		/// <summary>Quits as the device does: the app pauses, then quits.</summary>
		public void Dispose()
		{
			Engine.Pause(true);
			Engine.Quit();
		}
	}
}
