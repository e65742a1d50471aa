// Stand-in for the Unity engine (UnityEngine): the plain value types, time, touch input, the screen,
// the console and the look of things (Sprite, Material, Renderer).
using System;
using System.IO;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public float magnitude => (float)Math.Sqrt (x * x + y * y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward => new Vector3 (0, 0, 1);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public override string ToString () => $"({x}, {y}, {z})";
	}

	public struct Quaternion
	{
		/// <summary>
		/// The struct has no components, so identity equals every other value; in Unity, identity
		/// is the quaternion (0, 0, 0, 1).
		/// </summary>
		public static Quaternion identity => new Quaternion ();
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color (1, 1, 1);
		public override string ToString () => $"RGBA({r}, {g}, {b}, {a})";
	}

	public static class Mathf
	{
		public static float Abs (float f) => Math.Abs (f);
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position, deltaPosition;
	}

	/// <summary>touches is set by the host.</summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
	}

	/// <summary>width is set by the host.</summary>
	public static class Screen
	{
		public static int width, sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
		public static void LogWarning (object message) => Console.WriteLine ("Warning: " + message);
	}

	public static class Application
	{
		/// <summary>
		/// Here this is a Game folder under the system temp path; in Unity, the platform chooses a
		/// folder for each application.
		/// </summary>
		public static string persistentDataPath => Path.Combine (Path.GetTempPath (), "Game");
	}

	public class Sprite : Object { }

	public class Material : Object { }

	public class Renderer : Component
	{
		public Material material;
	}
}
