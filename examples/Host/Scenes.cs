using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scene table: the build list and each scene's root components, built as the engine loads a
	/// scene. A scene with no entry loads empty.
	/// </summary>
	public static class Scenes
	{
		public static readonly string[] BuildList = { "Boot", "Title", "PracticeSelect", "StageSelect", "Playlog", "Setting", "Game", "GameSetting", "Customize", "Contact" };

		sealed class Entry
		{
			public Type[] roots;
			/// <summary>Joins what a field's type can't say, such as a GameObject field that is a dialog with its own script.</summary>
			public Action<List<Component>> link;
		}

		static readonly Dictionary<string, Entry> table = new Dictionary<string, Entry>
		{
			{ "Boot", new Entry { roots = new Type[0] } },
		};

		public static void Build(string name)
		{
			Entry entry;
			if (table.TryGetValue(name, out entry)) Engine.Build(entry.roots, entry.link);
		}

		static T Find<T>(List<Component> roots) where T : Component { return (T)roots.Find(c => c is T); }
	}
}
