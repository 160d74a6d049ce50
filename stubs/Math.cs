// Stand-in for the Unity engine, not the engine: its vectors, rotations about z, colours and random
// numbers, written from what the game's scripts and the host call.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2(v.x, v.y); }
		public static float Distance (Vector2 a, Vector2 b) { return Vector3.Distance(a, b); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp(t, 0, 1); }
		public override string ToString () { return $"({x:F1}, {y:F1}, {z:F1})"; }
	}

	/// <summary>
	/// The game is 2D: a rotation is its angle about z, in degrees.
	/// </summary>
	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion Euler (float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
	}

	public static class Mathf {
		public const float Deg2Rad = (float)Math.PI / 180;
		public static float Sin (float f) { return (float)Math.Sin(f); }
		public static float Clamp (float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static void InitState (int seed) { random = new System.Random(seed); }
		/// <summary>
		/// Leaves out max.
		/// </summary>
		public static int Range (int min, int max) { return random.Next(min, max); }
		public static float Range (float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
	}

	public static class ColorUtility {
		public static string ToHtmlStringRGBA (Color c) {
			return string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => ((int)Math.Round(Mathf.Clamp(v, 0, 1) * 255)).ToString("X2")));
		}

		/// <summary>
		/// Reads "#RRGGBBAA".
		/// </summary>
		public static bool TryParseHtmlString (string html, out Color color) {
			color = default;
			if (html.Length != 9 || html[0] != '#' || !uint.TryParse(html.Substring(1), NumberStyles.HexNumber, null, out uint v))
				return false;
			color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
			return true;
		}
	}
}
