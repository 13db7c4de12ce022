// Stand-in for the Unity engine's application, device, input, logging and resource calls. The
// device figures and held keys are set by the host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer,
		WindowsPlayer,
		IPhonePlayer,
		Android,
		LinuxPlayer
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		static string dataPath = Path.Combine(Path.GetTempPath(), "persistent-data");

		public static string loadedLevelName { get; internal set; }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static RuntimePlatform platform
		{
			get { return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer; }
		}

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(dataPath).FullName; }
			set { dataPath = value; }
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		/// <summary>
		/// Done on the next frame, which then has the level loaded.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation { level = name };
			Frames.loading.Add(operation);
			return operation;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public static class SystemInfo
	{
		public static int graphicsPixelFillrate { get; set; } = -1;
		public static int graphicsShaderLevel { get; set; } = 30;
		public static int graphicsMemorySize { get; set; } = 512;
		public static int processorCount { get; set; } = Environment.ProcessorCount;
	}

	public enum KeyCode
	{
		A,
		S
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		/// <summary>
		/// The user's part: holds or releases a key.
		/// </summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				held.Add(key);
			}
			else
			{
				held.Remove(key);
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Resources
	{
		/// <summary>
		/// There is no art: a blank asset of that type, named by the path.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
			asset.name = path;
			return asset;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}
}
