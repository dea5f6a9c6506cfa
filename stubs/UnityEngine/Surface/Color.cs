// Stands in for Unity's API: UnityEngine.Color and Color32 (plain value structs).
using System;

namespace UnityEngine
{
	/// <summary>RGBA colour with float channels, usually 0..1.</summary>
	[Serializable]
	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public float this[int index]
		{
			get
			{
				switch (index) { case 0: return r; case 1: return g; case 2: return b; case 3: return a; }
				throw new IndexOutOfRangeException("Invalid Color index!");
			}
			set
			{
				switch (index) {
				case 0: r = value; break;
				case 1: g = value; break;
				case 2: b = value; break;
				case 3: a = value; break;
				default: throw new IndexOutOfRangeException("Invalid Color index!");
				}
			}
		}

		public static Color Lerp(Color a, Color b, float t)
		{
			t = t < 0f ? 0f : (t > 1f ? 1f : t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
		public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
		public static Color operator *(Color x, Color y) { return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
		public static Color operator *(Color x, float f) { return new Color(x.r * f, x.g * f, x.b * f, x.a * f); }
		public static Color operator *(float f, Color x) { return x * f; }

		/// <summary>Approximate equality, as Unity compares colours through Vector4.</summary>
		public static bool operator ==(Color x, Color y)
		{
			Color d = x - y;
			return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 9.99999944E-11f;
		}
		public static bool operator !=(Color x, Color y) { return !(x == y); }

		public override bool Equals(object other) { return other is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a); }
		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	/// <summary>RGBA colour with byte channels 0..255.</summary>
	[Serializable]
	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
		public static implicit operator Color32(Color c) { return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a)); }

		/// <summary>
		/// Each channel is clamped to 0..1 and then truncated, unlike Unity, which rounds. For
		/// example, 0.999 × 255 = 254.745 gives 254 here but 255 in Unity.
		/// </summary>
		static byte ToByte(float f) { return (byte)(f <= 0f ? 0 : (f >= 1f ? 255 : (int)(f * 255f))); }

		public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
	}
}
