// Stands in for Unity's API: audio, physics, navigation, particles and legacy animation components as plain holders of state.
using System;

namespace UnityEngine
{
	/// <summary>Sound data; only its identity matters here.</summary>
	public sealed class AudioClip : Object
	{
		internal AudioClip() { }
	}

	/// <summary>Plays clips (here: only records whether it plays).</summary>
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] bool m_Mute;
		[SerializeField] float m_Volume = 1f;
		[NonSerialized] bool m_Playing;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp(value, 0f, 1f); } }
		public bool isPlaying { get { return m_Playing && m_Clip != null; } }

		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
	}

	/// <summary>Physics body; only its velocity is kept (nothing is simulated).</summary>
	public sealed class Rigidbody : Component
	{
		[SerializeField] Vector3 m_Velocity;
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
	}

	public class Collider : Component { }

	public sealed class WheelCollider : Collider { }

	/// <summary>Navigation agent; keeps the destination it is given (nothing moves).</summary>
	public sealed class NavMeshAgent : Behaviour
	{
		[SerializeField] float m_Speed = 3.5f;
		[NonSerialized] Vector3 m_Destination;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public Vector3 destination { get { return m_Destination; } set { m_Destination = value; } }

		public bool SetDestination(Vector3 target) { m_Destination = target; return true; }
	}

	/// <summary>Particle emitter; holds its settings and whether it plays (nothing is emitted).</summary>
	public sealed class ParticleSystem : Component
	{
		[SerializeField] float m_EmissionRate = 10f;
		[SerializeField] float m_StartSize = 1f;
		[NonSerialized] bool m_Stopped;

		public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		/// <summary>Plays from the start (play on awake) until Stop.</summary>
		public bool isPlaying { get { return !m_Stopped; } }

		public void Play() { m_Stopped = false; }
		public void Stop() { m_Stopped = true; }
	}

	/// <summary>Legacy animation player; no clips are played here.</summary>
	public sealed class Animation : Behaviour { }
}
