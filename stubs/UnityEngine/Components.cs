// Stand-in for the engine's own components: Camera, Animation, AudioSource/AudioListener, ParticleSystem, colliders, Renderer, MeshFilter.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public bool orthographic = true;
		public float depth;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera[] allCameras
		{
			get
			{
				var list = new List<Camera>();
				foreach (Object o in Engine.LiveObjectsOfType(typeof(Camera))) if (((Camera)o).isActiveAndEnabled) list.Add((Camera)o);
				return list.ToArray();
			}
		}
		// No screen here: screen and world coordinates are the same.
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
		public Vector3 WorldToScreenPoint(Vector3 position) => position;
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	/// <summary>A named clip's playing state; its time runs with Time.time while it plays, and its clip's events fire as that time
	/// passes them (each frame after Update, while its object is active), the ones left at the clip's end (a once clip).</summary>
	public class AnimationState : Object
	{
		internal Animation m_Owner;
		internal bool m_Playing;
		float m_StartTime;
		int m_NextEvent;
		public AnimationClip clip;
		public float speed = 1f;
		public int layer;
		public float weight = 1f;
		public WrapMode wrapMode;
		public bool enabled { get => m_Playing; set { if (value) Start(); else m_Playing = false; } }
		public float length => clip != null ? clip.length : 0f;
		public float time
		{
			get => m_Playing ? (Time.time - m_StartTime) * speed : 0f;
			set
			{
				m_StartTime = speed != 0f ? Time.time - value / speed : Time.time;
				// a jump skips the events before the new time
				m_NextEvent = 0;
				while (m_NextEvent < Events.Length && Events[m_NextEvent].time < value) m_NextEvent++;
			}
		}
		AnimationEvent[] Events => clip != null ? clip.events : new AnimationEvent[0];
		internal void Start()
		{
			m_Playing = true; m_StartTime = Time.time; m_NextEvent = 0;
			if (Events.Length > 0 && !Animation.s_WithEvents.Contains(this)) Animation.s_WithEvents.Add(this);
		}
		internal bool Running
		{
			get
			{
				if (!m_Playing) return false;
				WrapMode w = wrapMode != WrapMode.Default ? wrapMode : (clip != null ? clip.wrapMode : WrapMode.Default);
				if ((w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) && length > 0f) return true;
				if (time < length || m_NextEvent < Events.Length) return true;
				m_Playing = false;
				return false;
			}
		}
		/// <summary>Sends the events whose time has come, in time order, to the object's MonoBehaviours; a handler may stop, hide or move the clip.</summary>
		internal void FireEvents()
		{
			while (m_Playing && m_Owner.isActiveAndEnabled && m_NextEvent < Events.Length && (Events[m_NextEvent].time <= time || time >= length))
			{
				AnimationEvent e = Events[m_NextEvent++];
				m_Owner.gameObject.SendMessage(e.functionName, e.stringParameter);
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		readonly List<AnimationState> m_States = new List<AnimationState>();
		internal static readonly List<AnimationState> s_WithEvents = new List<AnimationState>();

		/// <summary>Each frame after Update: the events due of every playing clip that has events.</summary>
		internal static void FireEvents()
		{
			s_WithEvents.RemoveAll(s => !s.m_Playing || s.m_Owner.m_Destroyed);
			foreach (AnimationState s in s_WithEvents.ToArray()) s.FireEvents();
		}

		void Awake() { if (playAutomatically && clip != null) Play(); }

		/// <summary>The state of a clip by name; an unknown name gets a blank clip of that name (art is not loaded here).</summary>
		public AnimationState this[string name]
		{
			get
			{
				if (name == null) return null;
				foreach (AnimationState s in m_States) if (s.name == name) return s;
				AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
				return AddState(c, name);
			}
		}
		AnimationState AddState(AnimationClip c, string name)
		{
			var s = new AnimationState { name = name, clip = c, m_Owner = this };
			m_States.Add(s);
			return s;
		}
		public void AddClip(AnimationClip c, string newName)
		{
			foreach (AnimationState s in m_States) if (s.name == newName) { s.clip = c; return; }
			AddState(c, newName);
		}
		public IEnumerator GetEnumerator()
		{
			if (clip != null) { AnimationState unused = this[clip.name]; }
			return m_States.ToArray().GetEnumerator();
		}

		public bool isPlaying { get { foreach (AnimationState s in m_States) if (s.Running) return true; return false; } }
		public bool IsPlaying(string name) { foreach (AnimationState s in m_States) if (s.name == name) return s.Running; return false; }

		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string name) => Play(name, PlayMode.StopSameLayer);
		public bool Play(string name, PlayMode mode)
		{
			AnimationState st = this[name];
			foreach (AnimationState s in m_States) if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) s.m_Playing = false;
			st.Start();
			return true;
		}
		public AnimationState PlayQueued(string name)
		{
			// Queued after the clips playing now: with no frames of art to wait on, it starts when asked.
			AnimationState st = this[name];
			st.Start();
			return st;
		}
		public void Blend(string name) => this[name].Start();
		public void Blend(string name, float targetWeight) => Blend(name);
		public void Stop() { foreach (AnimationState s in m_States) s.m_Playing = false; }
		public void Stop(string name) { foreach (AnimationState s in m_States) if (s.name == name) s.m_Playing = false; }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }
		public void Rewind(string name) => this[name].time = 0f;
		public void Sample() { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	/// <summary>A sound source: nothing is heard; a clip plays for its length (a blank clip is 0 s long).</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public int priority = 128;
		public float spatialBlend;
		bool m_Playing;
		float m_StartTime, m_PausedAt = -1f;

		void Awake() { if (playOnAwake && clip != null) Play(); }

		public float time
		{
			get => !m_Playing ? 0f : (m_PausedAt >= 0f ? m_PausedAt : Time.time - m_StartTime);
			set => m_StartTime = Time.time - value;
		}
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_PausedAt >= 0f || clip == null) return false;
				if (loop && clip.length > 0f) return true;
				if (Time.time - m_StartTime < clip.length) return true;
				m_Playing = false;
				return false;
			}
		}
		public void Play() { m_Playing = true; m_PausedAt = -1f; m_StartTime = Time.time; }
		public void Stop() { m_Playing = false; m_PausedAt = -1f; }
		public void Pause() { if (m_Playing && m_PausedAt < 0f) m_PausedAt = Time.time - m_StartTime; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}

	/// <summary>A particle effect: nothing is drawn; it is alive while playing, for its duration or for good when it loops.</summary>
	public class ParticleSystem : Component
	{
		public bool loop = true;
		public bool playOnAwake = true;
		public float duration = 5f;
		bool m_Playing, m_Paused;
		float m_StartTime;

		void Awake() { if (playOnAwake) Play(); }

		public bool isPlaying => m_Playing && !m_Paused && (loop || Time.time - m_StartTime < duration);
		public void Play() => Play(true);
		public void Play(bool withChildren) { if (!m_Paused) m_StartTime = Time.time; m_Playing = true; m_Paused = false; Children(withChildren, p => p.Play(false)); }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { m_Playing = false; m_Paused = false; Children(withChildren, p => p.Stop(false)); }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { if (m_Playing) m_Paused = true; Children(withChildren, p => p.Pause(false)); }
		public void Clear() => Clear(true);
		public void Clear(bool withChildren) { }
		public bool IsAlive() => IsAlive(true);
		public bool IsAlive(bool withChildren)
		{
			if (m_Playing && (m_Paused || loop || Time.time - m_StartTime < duration)) return true;
			if (withChildren)
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
					if (p != this && p.IsAlive(false)) return true;
			return false;
		}
		void Children(bool withChildren, Action<ParticleSystem> act)
		{
			if (!withChildren || gameObject == null) return;
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) act(p);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
	}

	public class Collider2D : Component
	{
		public bool enabled = true;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		Material m_Instance;
		/// <summary>This renderer's own copy of its shared material, made on first use.</summary>
		public Material material
		{
			get { if (m_Instance == null && sharedMaterial != null) m_Instance = new Material(sharedMaterial); return m_Instance ?? sharedMaterial; }
			set { m_Instance = value; sharedMaterial = value; }
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}
}
