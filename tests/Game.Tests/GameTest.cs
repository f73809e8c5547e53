using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test starts the game as a fresh install does: empty PlayerPrefs, a new engine and the game's
	/// statics as loaded, then the host's session boots it against a new server stand-in.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly GameServer.Server Server = new GameServer.Server().Start();
		protected Session Session;
		readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

		protected GameTest()
		{
			Environment.SetEnvironmentVariable("PLAYER_PREFS_FILE", prefs);
			Start(null);
		}

		void Start(Action beforeBoot)
		{
			Engine.Reset();
			Engine.Step = 0.02f;
			UnityEngine.Purchasing.UnityPurchasing.Paying = false;
			AppLovin.Shown.Clear();
			Firebase.Analytics.FirebaseAnalytics.Events.Clear();
			if (initial == null)
			{
				initial = new Dictionary<FieldInfo, object>();
				foreach (Type type in typeof(SceneChange).Assembly.GetTypes())
				{
					if (type.IsGenericTypeDefinition) continue;
					RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) initial[f] = f.GetValue(null);
				}
			}
			foreach (KeyValuePair<FieldInfo, object> field in initial) field.Key.SetValue(null, Copy(field.Value));
			if (beforeBoot != null) beforeBoot();
			Session = new Session(Server);
		}

		/// <summary>The game's statics as the app's start left them, copied afresh for each start.</summary>
		static Dictionary<FieldInfo, object> initial;

		static object Copy(object value)
		{
			if (value is Array) return ((Array)value).Clone();
			if (value is ICollection && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), value);
			return value;
		}

		/// <summary>Quits and starts the app again on the same device; beforeBoot runs in between.</summary>
		protected void Restart(Action beforeBoot = null)
		{
			Session.Dispose();
			Start(beforeBoot);
		}

		protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

		/// <summary>Runs frames until the scene is loaded and its fade has ended.</summary>
		protected static void WaitScene(string name)
		{
			Assert.True(Engine.FramesUntil(() => Scene == name && !SceneLoader.IsActive, 5000), "no scene " + name + ", at " + Scene);
		}

		protected static void Until(Func<bool> condition)
		{
			Assert.True(Engine.FramesUntil(condition));
		}

		/// <summary>The new install registers and the title moves on to the menu.</summary>
		protected void ToMenu()
		{
			WaitScene("PracticeSelect");
			Until(() => SaveData.PublicId != "");
		}

		protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

		/// <summary>A private serialized field, as the inspector shows it.</summary>
		protected static T Field<T>(object owner, string name)
		{
			for (Type t = owner.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) return (T)f.GetValue(owner);
			}
			throw new ArgumentException(name);
		}

		protected string Show() { return Session.Run("show"); }

		/// <summary>Reads what the server keeps under its own lock, as its listener writes it under that lock.</summary>
		protected T OnServer<T>(Func<T> read) { lock (Server.Gate) return read(); }

		protected bool Requested(string path) { return OnServer(() => Server.Requests.Any(r => r.Key == path)); }

		/// <summary>The play log scene's rows of one mode's item, by title.</summary>
		protected static Dictionary<string, string> PlaylogRows(string item)
		{
			return UnityEngine.Object.FindObjectsOfType<PlaylogItem>().Where(i => i.name == item + "(Clone)")
				.ToDictionary(i => Field<Text>(i, "titleText").text, i => Field<Text>(i, "numText").text);
		}

		public void Dispose()
		{
			Assert.Empty(Engine.Exceptions);
			Session.Dispose();
			Server.Dispose();
			File.Delete(prefs);
		}
	}
}
