// Stand-in for the Unity engine's Animator, Animation, AudioSource and ParticleSystem: state timed by the frame loop, and
// the animation events of an Animator's described clips.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		[SerializeField] float m_Length = 1;
		public WrapMode wrapMode;
		public float length { get { return m_Length; } set { m_Length = value; } }
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public int fullPathHash { get; internal set; }
		public int shortNameHash { get; internal set; }
		public int nameHash { get { return fullPathHash; } }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public float speed { get; internal set; }
		public bool IsName(string name) { return name == this.name || name == "Base Layer." + this.name; }
	}

	// No animator controller asset: each state lasts stateLength seconds (normalizedTime goes from 0 up past 1), and
	// a trigger enters the state that `transitions` names for it ("Trigger>State"), or else a state of its own name.
	// `clips` describe states' clips as "State Seconds Method@Time ...": the state's length, and the animation events
	// that Unity sends the animator's object (SendMessage) when the clip, played while the object is active, passes them.
	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		static readonly HashSet<Animator> playingEvents = new HashSet<Animator>();
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		readonly HashSet<int> triggers = new HashSet<int>();
		readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
		string state;
		float enteredAt;
		public string defaultState = "Idle";
		public float stateLength = 1;
		public List<string> transitions = new List<string>();
		public List<string> clips = new List<string>();
		public float speed = 1;
		public bool logWarnings = true;

		// A stable hash (FNV-1a); Unity's own numbers differ, but only equality matters to callers.
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name ?? "") h = (h ^ c) * 16777619;
			lock (names) names[(int)h] = name;
			return (int)h;
		}

		static string NameOf(int hash) { string n; lock (names) return names.TryGetValue(hash, out n) ? n : hash.ToString(); }

		string currentStateName { get { return state ?? defaultState; } }

		string[] Clip(string stateName)
		{
			return clips.Select(c => c.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).FirstOrDefault(c => c.Length > 1 && c[0] == stateName);
		}

		float Length(string stateName)
		{
			string[] clip = Clip(stateName);
			return clip == null ? stateLength : float.Parse(clip[1], System.Globalization.CultureInfo.InvariantCulture);
		}

		void Enter(string stateName)
		{
			state = stateName.StartsWith("Base Layer.") ? stateName.Substring(11) : stateName;
			enteredAt = Time.time;
			events.Clear();
			string[] clip = Clip(state);
			foreach (string e in clip == null ? new string[0] : clip.Skip(2))
				events.Add(new KeyValuePair<float, string>(float.Parse(e.Substring(e.IndexOf('@') + 1), System.Globalization.CultureInfo.InvariantCulture), e.Substring(0, e.IndexOf('@'))));
			events.Sort((a, b) => a.Key.CompareTo(b.Key));
			if (events.Count > 0) playingEvents.Add(this);
		}

		// Each frame, after the scripts' Update and coroutines: the events the playing clips have passed.
		internal static void SendEvents()
		{
			foreach (Animator a in playingEvents.ToArray())
			{
				if (!a || !a.isActiveAndEnabled) a.events.Clear();
				while (a.events.Count > 0 && a.events[0].Key <= (Time.time - a.enteredAt) * a.speed)
				{
					string method = a.events[0].Value;
					a.events.RemoveAt(0);
					a.gameObject.SendMessage(method);
				}
				if (a.events.Count == 0) playingEvents.Remove(a);
			}
		}

		internal static void Reset() { playingEvents.Clear(); }

		public void Play(string stateName) { Play(stateName, -1, 0); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			Enter(stateName);
			enteredAt -= normalizedTime * Length(state) / Math.Max(speed, 1e-4f);
			events.RemoveAll(e => e.Key < normalizedTime * Length(state));
		}
		public void CrossFade(int stateNameHash, float transitionDuration) { Enter(NameOf(stateNameHash)); }

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id)
		{
			string trigger = NameOf(id);
			string rule = transitions.FirstOrDefault(t => t.Split('>')[0].Trim() == trigger);
			if (rule != null && rule.Contains(">")) Enter(rule.Split('>')[1].Trim());
			else if (rule == null) Enter(trigger);
			triggers.Add(id);
		}

		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			string s = currentStateName;
			float length = Length(s);
			return new AnimatorStateInfo
			{
				name = s,
				fullPathHash = StringToHash("Base Layer." + s),
				shortNameHash = StringToHash(s),
				length = length,
				speed = speed,
				normalizedTime = length <= 0 ? 1 : (Time.time - enteredAt) * speed / length
			};
		}
	}

	public sealed class AnimationState
	{
		internal float startTime;
		internal WrapMode ownerWrapMode;
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled;
		public float speed = 1;
		public float weight;
		public WrapMode wrapMode;
		public float length { get { return clip == null ? 0 : clip.length; } }

		public float time
		{
			get { return enabled ? (Time.time - startTime) * speed : 0; }
			set { startTime = Time.time - value / (speed == 0 ? 1 : speed); }
		}

		WrapMode Mode { get { return wrapMode != WrapMode.Default ? wrapMode : clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : ownerWrapMode; } }
		internal bool Playing { get { return enabled && (Mode == WrapMode.Loop || Mode == WrapMode.PingPong || Mode == WrapMode.ClampForever || time < length); } }
	}

	// Legacy animation: playing a named clip reports it as playing for its length (forever when it loops).
	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] AnimationClip m_Animation;
		[SerializeField] List<AnimationClip> m_Animations = new List<AnimationClip>();
		[SerializeField] List<string> m_Names = new List<string>();
		readonly List<AnimationState> states = new List<AnimationState>();
		public WrapMode wrapMode;

		public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }

		// The states, built from the serialized clips (so that copies made by Instantiate have them too).
		List<AnimationState> States
		{
			get
			{
				if (m_Animation != null && !m_Animations.Contains(m_Animation)) Append(m_Animation, m_Animation.name);
				for (int i = states.Count; i < m_Animations.Count; i++)
				{
					string n = i < m_Names.Count && !string.IsNullOrEmpty(m_Names[i]) ? m_Names[i] : m_Animations[i] == null ? "" : m_Animations[i].name;
					states.Add(new AnimationState { name = n, clip = m_Animations[i] });
				}
				foreach (AnimationState s in states) s.ownerWrapMode = wrapMode;
				return states;
			}
		}

		void Append(AnimationClip clip, string clipName)
		{
			while (m_Names.Count < m_Animations.Count) m_Names.Add("");
			m_Animations.Add(clip);
			m_Names.Add(clipName);
		}

		public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			RemoveClip(newName);
			Append(clip, newName);
		}

		public void RemoveClip(string clipName)
		{
			int i = States.FindIndex(s => s.name == clipName);
			if (i < 0) return;
			states.RemoveAt(i);
			m_Animations.RemoveAt(i);
			if (i < m_Names.Count) m_Names.RemoveAt(i);
		}

		public bool isPlaying { get { return States.Any(s => s.Playing); } }

		public bool Play() { return m_Animation != null && Play(States.First(s => s.clip == m_Animation).name); }
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states) s.enabled = false;
			state.enabled = true;
			state.weight = 1;
			state.startTime = Time.time;
			return true;
		}

		public void Stop() { foreach (AnimationState s in States) s.enabled = false; }
	}

	public class AudioClip : Object
	{
		[SerializeField] float m_Length = 1;
		public AudioClip() { name = ""; }
		public float length { get { return m_Length; } set { m_Length = value; } }
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	// Plays nothing: a source is "playing" from Play until its clip's length has passed (or Stop), forever if it loops.
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_audioClip;
		float startTime = -1, pausedAt = -1;
		public float volume = 1, pitch = 1;
		public bool loop, playOnAwake = true, ignoreListenerVolume;

		public AudioClip clip { get { return m_audioClip; } set { m_audioClip = value; } }

		public float time
		{
			get { return startTime < 0 ? 0 : (pausedAt >= 0 ? pausedAt : Time.time) - startTime; }
			set { startTime = (pausedAt >= 0 ? pausedAt : Time.time) - value; }
		}

		public bool isPlaying
		{
			get { return startTime >= 0 && pausedAt < 0 && Time.time >= startTime && m_audioClip != null && (loop || time * Math.Abs(pitch) < m_audioClip.length); }
		}

		public void Play() { PlayDelayed(0); }
		public void PlayDelayed(float delay) { startTime = Time.time + delay; pausedAt = -1; }
		public void Stop() { startTime = pausedAt = -1; }
		public void Pause() { if (isPlaying) pausedAt = Time.time; }
	}

	public enum ParticleSystemSimulationSpace { World }

	// Emits nothing: playing from Play until Stop, or until duration + startLifetime have passed when it does not loop.
	public class ParticleSystem : Component
	{
		float startTime = -1;
		public float duration = 5, startLifetime = 5;
		public bool loop = true, enableEmission = true;
		public ParticleSystemSimulationSpace simulationSpace;
		public int particleCount { get; private set; }

		public bool isPlaying { get { return startTime >= 0 && (loop || Time.time - startTime < duration + startLifetime); } }

		IEnumerable<ParticleSystem> Tree(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.startTime = Time.time; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.startTime = -1; }
		public void Pause() { }
		public void Emit(int count) { particleCount += count; }
	}
}
