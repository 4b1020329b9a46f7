// Stand-in for the Unity engine: Input, Time, Screen, Camera, Application, SystemInfo and Debug.
using System;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Tab = 9
	}

	public static class Input
	{
		internal static bool s_Down, s_Up, s_NextDown, s_NextUp;
		internal static KeyCode s_Key, s_NextKey;

		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only button 0 ever reports down or up here, whereas Unity tracks every mouse button.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
		public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && s_Key == key;

		internal static void NextFrame()
		{
			s_Down = s_NextDown;
			s_Up = s_NextUp;
			s_Key = s_NextKey;
			s_NextDown = s_NextUp = false;
			s_NextKey = KeyCode.None;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Equal to the simulated game time here, whereas Unity's value is wall-clock time since
		/// start.
		/// </summary>
		public static float realtimeSinceStartup => time;
	}

	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
		public static float dpi => 420;
	}

	// Orthographic camera at (0,0,-10): world = (pixel - screen/2) / 100, so the screen spans 10.8 x 19.2 world units.
	public sealed class Camera : Behaviour
	{
		const float PixelsPerUnit = 100;
		static Camera s_Main;

		/// <summary>
		/// Built on first use at (0,0,-10), so it is never null here, unlike Unity, which gives
		/// null when no enabled camera is tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				if (s_Main == null)
				{
					s_Main = new GameObject("[Main Camera]").AddComponent<Camera>();
					s_Main.transform.position = new Vector3(0, 0, -10);
				}
				return s_Main;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Application
	{
		public static bool isEditor => false;
		public static RuntimePlatform platform => RuntimePlatform.Android;

		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p))
					p = Path.Combine(Path.GetTempPath(), "unity-standin");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		/// <summary>
		/// Only logs here, whereas Unity opens the URL outside the app.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}

	public static class SystemInfo
	{
		public static string deviceModel => "StandIn Phone";
		public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("UNITY_DEVICE_ID") ?? "device-" + Environment.MachineName.ToLowerInvariant();
		public static string operatingSystem => "Android OS 13 / API-33";
	}

	public static class Debug
	{
		public static bool isDebugBuild => false;
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);

		public static void Break()
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
		{
		}
	}
}
