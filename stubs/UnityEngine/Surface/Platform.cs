// Stands in for Unity's API: UnityEngine.Screen, Input, SystemInfo and UnityException (plain holders of values).
using System;

namespace UnityEngine
{
	/// <summary>Screen size in pixels. The setters are the host's (not Unity's): nothing is drawn.</summary>
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	/// <summary>Pointer state. The setter is the host's (not Unity's), to move the pointer.</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
	}

	/// <summary>Fixed device facts.</summary>
	public static class SystemInfo
	{
		public static int graphicsMemorySize { get { return 512; } }
	}

	/// <summary>Raised by engine calls that cannot be done (for example GetPixel on an unreadable texture).</summary>
	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
		public UnityException(string message, Exception innerException) : base(message, innerException) { }
	}
}
