// Stand-in for UnityEngine.Application and RuntimePlatform: scenes are the ones the host registered with Engine.RegisterScene.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Application
	{
		internal static readonly Dictionary<string, KeyValuePair<int, Action>> scenes = new Dictionary<string, KeyValuePair<int, Action>>();
		internal static Action pendingLoad;

		public static int loadedLevel { get; private set; } = -1;
		public static string loadedLevelName { get; private set; } = "";
		/// <summary>
		/// Always Android here; Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get; internal set; } = true;

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(DataPath).FullName; }
		}

		static string DataPath
		{
			get { return Path.Combine(Path.GetTempPath(), "BubbleFishes"); }
		}

		public static void LoadLevel(string name)
		{
			Load(name, false, false);
		}

		public static void LoadLevel(int index)
		{
			foreach (KeyValuePair<string, KeyValuePair<int, Action>> s in scenes)
			{
				if (s.Value.Key == index)
				{
					Load(s.Key, false, false);
					return;
				}
			}
			Console.WriteLine("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
		}

		public static void LoadLevelAdditive(string name)
		{
			Load(name, true, false);
		}

		public static void LoadLevelAsync(string name)
		{
			Load(name, false, true);
		}

		public static void LoadLevelAdditiveAsync(string name)
		{
			Load(name, true, true);
		}

		/// <summary>
		/// Only prints here; Unity closes the running player.
		/// </summary>
		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
		}

		/// <summary>
		/// Only prints here; Unity opens the link in the system's default browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("Application.OpenURL " + url);
		}

		static void Load(string name, bool additive, bool async)
		{
			KeyValuePair<int, Action> scene;
			if (!scenes.TryGetValue(name, out scene))
			{
				Console.WriteLine("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Action load = delegate
			{
				if (!additive)
				{
					World.Clear();
					loadedLevel = scene.Key;
					loadedLevelName = name;
				}
				scene.Value();
				World.LevelWasLoaded(scene.Key);
			};
			if (async)
			{
				Engine.Later(load);
			}
			else if (World.inFrame)
			{
				pendingLoad = load;
			}
			else
			{
				load();
			}
		}

		internal static void Reset()
		{
			scenes.Clear();
			pendingLoad = null;
			loadedLevel = -1;
			loadedLevelName = "";
			isPlaying = true;
			if (Directory.Exists(DataPath))
			{
				Directory.Delete(DataPath, true);
			}
		}
	}
}
