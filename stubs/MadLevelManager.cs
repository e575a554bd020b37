// Replaces the Mad Level Manager plug-in (not the plug-in): the level configuration, read from
// MadLevelConfiguration.txt that ships with the game, and a profile kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace MadLevelManager
{
	public static class MadLevel
	{
		public enum Type { Other, Level, Extra }

		static List<KeyValuePair<string, Type>> configuration;

		/// <summary>Each line of the file: a scene name, a comma, its type.</summary>
		static List<KeyValuePair<string, Type>> Configuration()
		{
			if (configuration == null) {
				configuration = new List<KeyValuePair<string, Type>>();
				foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "MadLevelConfiguration.txt"))) {
					string[] p = line.Split(',');
					configuration.Add(new KeyValuePair<string, Type>(p[0], (Type)Enum.Parse(typeof(Type), p[1])));
				}
			}
			return configuration;
		}

		public static string currentLevelName
		{
			get { return Configuration().Exists(l => l.Key == Application.loadedLevelName) ? Application.loadedLevelName : null; }
		}

		public static void LoadLevelByName(string name) { Application.LoadLevel(name); }

		/// <summary>Whether a level of that type comes after the current one in the configuration.</summary>
		public static bool HasNext(Type type)
		{
			int i = Configuration().FindIndex(l => l.Key == currentLevelName);
			return i >= 0 && Configuration().FindIndex(i + 1, l => l.Value == type) >= 0;
		}
	}

	public static class MadLevelProfile
	{
		public static void SetLevelBoolean(string level, string property, bool value) { PlayerPrefs.SetInt(level + "_" + property, value ? 1 : 0); }
		public static bool GetLevelBoolean(string level, string property) { return PlayerPrefs.GetInt(level + "_" + property) == 1; }
		public static void SetCompleted(string level, bool completed) { SetLevelBoolean(level, "completed", completed); }
		public static bool IsCompleted(string level) { return GetLevelBoolean(level, "completed"); }
	}
}
