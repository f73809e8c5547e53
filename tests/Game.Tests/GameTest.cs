using System;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test starts the game as a fresh install does: empty PlayerPrefs, a new engine and the game's
	/// statics as loaded, then the host's session boots it.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected Session Session;
		readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

		protected GameTest()
		{
			Environment.SetEnvironmentVariable("PLAYER_PREFS_FILE", prefs);
			Start();
		}

		void Start()
		{
			Engine.Reset();
			foreach (Type type in typeof(SceneChange).Assembly.GetTypes())
			{
				if (type.IsGenericTypeDefinition) continue;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
			}
			Session = new Session();
		}

		/// <summary>Quits and starts the app again on the same device.</summary>
		protected void Restart()
		{
			Session.Dispose();
			Start();
		}

		public void Dispose()
		{
			Session.Dispose();
			File.Delete(prefs);
		}
	}
}
