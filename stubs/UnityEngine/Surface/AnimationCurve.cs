// Stands in for Unity's API: UnityEngine.AnimationCurve and Keyframe, evaluated with straight lines between keys.
using System;

namespace UnityEngine
{
	/// <summary>One key of an AnimationCurve.</summary>
	[Serializable]
	public struct Keyframe
	{
		[SerializeField] float m_Time;
		[SerializeField] float m_Value;

		public Keyframe(float time, float value) { m_Time = time; m_Value = value; }

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
	}

	/// <summary>
	/// A curve through keys; Evaluate interpolates linearly between neighbouring keys and holds the
	/// first / last value outside them. No keys gives 0.
	/// </summary>
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Keys = new Keyframe[0];

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// <summary>A copy of the keys, sorted by time; setting stores a sorted copy.</summary>
		public Keyframe[] keys
		{
			get { return (Keyframe[])(m_Keys ?? new Keyframe[0]).Clone(); }
			set
			{
				m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(m_Keys, (p, q) => p.time.CompareTo(q.time));
			}
		}

		public int length { get { return m_Keys == null ? 0 : m_Keys.Length; } }

		public float Evaluate(float time)
		{
			Keyframe[] k = m_Keys;
			if (k == null || k.Length == 0) return 0f;
			if (time <= k[0].time) return k[0].value;
			for (int i = 1; i < k.Length; i++) {
				if (time <= k[i].time) {
					float span = k[i].time - k[i - 1].time;
					float t = span > 0f ? (time - k[i - 1].time) / span : 1f;
					return k[i - 1].value + (k[i].value - k[i - 1].value) * t;
				}
			}
			return k[k.Length - 1].value;
		}
	}
}
