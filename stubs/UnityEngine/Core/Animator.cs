// Stand-in for Unity 4.6's Animator with the one controller every menu uses (states "Closed" and "Open").
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds parameters. Built-in controller: the frame after the bool "IsOpen" changes, the state
	/// becomes "Open" or "Closed" and the object's scripts get AnimationFirstFrame; three frames
	/// later, AnimationLastFrame. It starts "Closed", with no events, and pauses while inactive.
	/// As in Unity 4.6, going inactive discards the parameters and the state: it starts over "Closed".
	/// </summary>
	public sealed class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		[NonSerialized] readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		[NonSerialized] readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		[NonSerialized] readonly HashSet<string> m_Triggers = new HashSet<string>();
		[NonSerialized] string m_State = "Closed";
		[NonSerialized] int m_FramesInState = -1;

		public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
		public void SetBool(string name, bool value) { m_Bools[name] = value; }
		public void SetInteger(string name, int value) { m_Ints[name] = value; }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public void SetTrigger(string name) { m_Triggers.Add(name); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_State); }

		/// <summary>A stable hash of the name (FNV-1a).</summary>
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		internal override void Refresh()
		{
			if (!isActiveAndEnabled)
			{
				m_Bools.Clear();
				m_Ints.Clear();
				m_Floats.Clear();
				m_Triggers.Clear();
				m_State = "Closed";
				m_FramesInState = -1;
			}
		}

		internal void Step()
		{
			string state = GetBool("IsOpen") ? "Open" : "Closed";
			if (state != m_State)
			{
				m_State = state;
				m_FramesInState = 0;
				m_GameObject.SendMessage("AnimationFirstFrame");
			}
			else if (m_FramesInState >= 0 && ++m_FramesInState == 3)
			{
				m_FramesInState = -1;
				m_GameObject.SendMessage("AnimationLastFrame");
			}
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string m_Name;

		internal AnimatorStateInfo(string name) { m_Name = name; }

		/// <summary>The state's name, alone or after its layer ("Base Layer.Open").</summary>
		public bool IsName(string name) { return name == m_Name || name == "Base Layer." + m_Name || name == "Base." + m_Name; }
	}
}
