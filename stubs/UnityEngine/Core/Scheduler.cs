// Stand-in for Unity 4.6's yield instructions and Time.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>Yielding it waits until that coroutine has finished.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal object m_Wait;
		internal double m_Until;
		internal bool m_Done;
		internal int m_Frame;

		internal Coroutine() { }
	}

	/// <summary>Waits this many game (scaled) seconds.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public static class Time
	{
		/// <summary>Host.FrameTime times timeScale.</summary>
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float time { get { return (float)Engine.time; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = Math.Max(0, value); } }
	}
}
